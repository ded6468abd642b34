/*
 * Names the steps of a crane operation. Members take implicit values counting from zero in
 * declaration order, so inserting or reordering them renumbers any values already stored.
 */
using UnityEngine;

[System.Serializable]
public enum CraneOpStates
{
	Start,

	Shift,

	WaitForNoVehicles,

	Load_FindCont,

	Load_PickCont,

	Load_RaiseAfterPickup,

	Load_MoveOntoShip,

	Load_MoveOntopOfTarget,

	Load_LowerOntoShip,

	Load_RaiseAfterDropping,

	Load_MoveBackToLand,

	Unload_HomePos,

	Unload_MoveOntoShip,

	Unload_MoveOntopOfTarget,

	Unload_LowerOntoShip,

	Unload_RaiseAfterPickup,

	Unload_MoveBackToLand,

	Unload_MoveOverEmptyRow,

	Unload_LowerToGround,

	Unload_RaiseAfterDropof,
}
