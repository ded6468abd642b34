/*
 * Serializable group of road truck wheel transforms: steering and rolling pieces for each front
 * wheel, plus one rear transform.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RoadTruckWheelTransforms
{
	public Transform frontRightWheel_steer;
	public Transform frontRightWheel_rot;
	public Transform frontLeftWheel_steer;
	public Transform frontLeftWheel_rot;
	public Transform rear;
}
