/*
 * Enumerates high-level states; Park is six, YardPickup is zero.
 */
using UnityEngine;

[System.Serializable]
public enum HighLevelStates
{
	YardPickup,

	CraneDrop,

	MoveToTruck,

	CrankPickup,

	YardDrop,

	PickUpFromTruck,

	Park,
}
