/*
 * Serializable group of the four WheelCollider references for a road truck's wheels.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RoadTruckWheelColliders
{
	public WheelCollider frontRightColl;
	public WheelCollider frontLeftColl;
	public WheelCollider rearRightColl;
	public WheelCollider rearLeftColl;
}
