/*
 * DriveOnShipSide stages: DriveOnSide picks offsets, DriveOnSide1 hands over within 20 units.
 */
using UnityEngine;

[System.Serializable]
public enum TugState
{
	DriveOnSide,

	DriveOnSide1,

	DriveOnSide2,
}
