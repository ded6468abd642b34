/*
 * Holds per-object flags, display text and the time of the last click, which GlobalCameraControl
 * reads and writes by field name. Awake clears the flags and builds ObjectText from the object's
 * name.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GlobalInterface : MonoBehaviour
{
	public bool isCameraActive;

	public bool isControlled;

	public bool isSelected;

	public string ObjectText;

	public double SelectedTime;

	public string VehicleType;

	public GlobalInterface()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Awake()
	{
		ObjectText = RuntimeServices.op_Addition("Default Object Text ", base.name);
		VehicleType = "Unknown";
		isCameraActive = false;
		isControlled = false;
		isSelected = false;
	}

	public virtual void Update()
	{
	}

	public virtual void OnMouseEnter()
	{
	}

	public virtual void OnMouseUp()
	{
		// Uses the same clock that FindSelected compares against.
		SelectedTime = Time.realtimeSinceStartup;
	}

	public virtual void Main()
	{
	}
}
