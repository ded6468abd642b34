using UnityEngine;

public static partial class Scenes
{
	// ---- the ship scene ----
	static void Ship()
	{
	}
}
