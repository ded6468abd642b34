using UnityEngine;

public static partial class Scenes
{
	// ---- the crane scene ----
	static void Crane()
	{
	}
}
