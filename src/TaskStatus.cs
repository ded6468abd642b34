/*
 * Three task states; an unset field defaults to NoTask, value zero.
 */
using UnityEngine;

[System.Serializable]
public enum TaskStatus
{
	NoTask,

	InProgress,

	Done,
}
