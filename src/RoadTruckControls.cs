/*
 * Serializable record of road truck driving commands: throttle, steering, brake and travel
 * direction.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RoadTruckControls
{
	public float gas;
	public float steer;
	public float brake;
	public int direction;
}
