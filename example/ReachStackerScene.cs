using UnityEngine;

public static partial class Scenes
{
	// ---- the reachstacker scene ----
	static void ReachStacker()
	{
	}
}
