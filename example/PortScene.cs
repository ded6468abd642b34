using UnityEngine;

public static partial class Scenes
{
	// ---- the port scene ----
	static void Port()
	{
	}
}
