/*
 * Enumerates ship driving states; Prompt is zero, so an unset field holds Prompt.
 */
using UnityEngine;

[System.Serializable]
public enum ShipDriveState
{
	Prompt,

	Start,

	DriveToOuterRing,

	WaitForHarborPilot,

	PulledStraightPre,

	WaitForTugToPull,

	PulledStraight1,

	PulledStraight2,

	RotateToDock1,

	RotateToDock2,

	RotateToDock3,

	RotateToDock4,

	RotateToDock5,

	Tugboat,
}
