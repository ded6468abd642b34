/*
 * Holds one spline key: position, rotation, its time on the path and an ease-in/out pair. The
 * second constructor copies another node field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class SplineNode
{
	public SplineNode (Vector3 p, Quaternion q, float t, Vector2 io)
	{
		Point = p;
		Rot = q;
		Time = t;
		EaseIO = io;
	}

	public SplineNode (SplineNode o)
	{
		Point = o.Point;
		Rot = o.Rot;
		Time = o.Time;
		EaseIO = o.EaseIO;
	}

	public Vector3 Point;
	public Quaternion Rot;
	public float Time;
	public Vector2 EaseIO;
}
