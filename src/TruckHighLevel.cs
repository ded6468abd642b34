/*
 * Enumerates truck high-level states; MoveToLoad is zero, the default.
 */
using UnityEngine;

[System.Serializable]
public enum TruckHighLevel
{
	MoveToLoad,

	WaitForContainer,

	MoveToExit,

	MoveToCrane,

	Idle,
}
