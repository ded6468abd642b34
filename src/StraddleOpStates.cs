using UnityEngine;

/// <summary>
/// Enumerates straddle operation states; an unset field defaults to Load_FindCont, value zero.
/// </summary>
[System.Serializable]
public enum StraddleOpStates
{
	Load_FindCont,

	MoveToPoint,

	PickUpContainer,

	Drop_On_Truck,

	Load_MoveToDest,

	Load_DropContainer,

	AlignAtPoint,

	MoveToExit,

	NetworkMove,

	MoveToCrane,

	Transition,

	Idle,

	AlignAtTruck,
}
