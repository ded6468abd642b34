/*
 * Plain holder for six float crane control inputs.
 */
using System;

[Serializable]
public class CraneControls
{
	public float shift;
	
	public float fold;
	
	public float foldDrive;
	
	public float cartMovement;
	
	public float hookMovement;
	
	public float hookShift;
	
}
