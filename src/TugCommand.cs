/*
 * TugboatBehavior.Update branches on these each frame; Idle zeroes thrust and steer.
 */
using UnityEngine;

[System.Serializable]
public enum TugCommand
{
	Idle,

	DriveOnRightSide,

	DriveOnLeftSide,

	MoveTo,

	StayFixedRel,

	Kinematic,

	Nothing,
}
