/*
 * Three mode enums; AUTO, NODE and ONCE are each zero.
 */
using UnityEngine;

[System.Serializable]
public enum eEndPointsMode
{
	AUTO,

	AUTOCLOSED,

	EXPLICIT,
}

[System.Serializable]
public enum eOrientationMode
{
	NODE,

	TANGENT,
}

[System.Serializable]
public enum eWrapMode
{
	ONCE,

	LOOP,
}
