/*
 * Holds one serializable target stack record: a block/row/col address, the stack height, four
 * positions that start at zero, a container transform and two more vectors.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class TargetStack
{
	public int block;

	public int row;

	public int col;

	public float StackHeight;

	public Vector3 StartPoint = new Vector3(0f,0f,0f);

	public Vector3 AlignmentPoint = new Vector3(0f,0f,0f);

	public Vector3 ExitPoint = new Vector3(0f,0f,0f);

	public Vector3 BackUpPoint = new Vector3(0f,0f,0f);

	public Transform Container;/*Unity3dRemover*/

	public Vector3 rep1 = new Vector3(0f,0f,0f);
	public Vector3 rep2 = new Vector3(0f,0f,0f);
}
