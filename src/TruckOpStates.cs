/*
 * Three truck operation states; NetworkMove is zero, the default.
 */
using UnityEngine;

[System.Serializable]
public enum TruckOpStates
{
	NetworkMove,

	Transition,

	Idle,
}
