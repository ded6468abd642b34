/*
 * Serializable pair of a target velocity and a target position for a road truck.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RoadTruckVehCmd
{
	public float targVel;
	public Vector3 targPos;
}
