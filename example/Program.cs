// The example host: loads a scene and runs the steps given on the command line.
//   dotnet run --project example -- SCENE [STEP ...]
// Steps: N (run N frames), click=TEXT, key=NAME, keyup=NAME, axis=NAME:V, button=NAME,
// mouse=B, mouseup=B (hold and release mouse button B), pick=OBJECT, move=OBJECT:x,y,z[,heading]
// (OBJECT#N for the Nth object of that name), slider=V, seed=N, show.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0) return Fail("usage: SCENE [STEP ...]");
		if (!Scenes.Load(args[0])) return Fail("unknown scene: " + args[0]);
		for (int i = 1; i < args.Length && !Host.QuitRequested; i++)
		{
			string error = Step(args[i]);
			if (error != null) return Fail("step " + args[i] + ": " + error);
		}
		return 0;
	}

	static int Fail(string why)
	{
		Console.Error.WriteLine(why);
		return 1;
	}

	/// <summary>Runs one step; gives back why it is wrong, or null.</summary>
	public static string Step(string step)
	{
		int frames;
		if (int.TryParse(step, out frames) && frames >= 0) { Host.RunFrames(frames); return null; }
		int eq = step.IndexOf('=');
		string verb = eq < 0 ? step : step.Substring(0, eq), arg = eq < 0 ? null : step.Substring(eq + 1);
		if (verb == "show" && arg == null)
		{
			foreach (GUIElement e in GUI.Drawn)
				Console.WriteLine(e.kind + " \"" + e.text + "\" " + e.rect.x + "," + e.rect.y + "," + e.rect.width + "," + e.rect.height);
			return null;
		}
		if (string.IsNullOrEmpty(arg)) return "malformed step";
		KeyCode key;
		switch (verb)
		{
			case "click": GUI.Click(arg); return null;
			case "button": Input.PressButton(arg); return null;
			case "seed":
				int seed;
				if (!int.TryParse(arg, out seed)) return "malformed seed";
				UnityEngine.Random.seed = seed;
				return null;
			case "key":
			case "keyup":
				if (!Enum.TryParse(arg, out key)) return "unknown key " + arg;
				if (verb == "key") Input.KeyDown(key); else Input.KeyUp(key);
				return null;
			case "mouse":
			case "mouseup":
				int b;
				if (!int.TryParse(arg, out b)) return "unknown mouse button " + arg;
				if (verb == "mouse") Input.MouseDown(b); else Input.MouseUp(b);
				return null;
			case "axis":
				string[] axis = arg.Split(':');
				float v;
				if (axis.Length != 2 || !float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return "malformed axis";
				Input.SetAxis(axis[0], v);
				return null;
			case "slider":
				float value;
				if (!Number(arg, out value)) return "malformed value";
				GUI.Slide(value);
				return null;
			case "pick":
				GameObject picked = Find(arg);
				if (picked == null) return "no object " + arg;
				Input.Pick(picked);
				return null;
			case "move":
				int colon = arg.LastIndexOf(':');
				string[] xyz = colon < 0 ? new string[0] : arg.Substring(colon + 1).Split(',');
				float x = 0, y = 0, z = 0, heading = 0;
				if (xyz.Length < 3 || xyz.Length > 4 || !Number(xyz[0], out x) || !Number(xyz[1], out y) || !Number(xyz[2], out z)) return "malformed position";
				if (xyz.Length == 4 && !Number(xyz[3], out heading)) return "malformed heading";
				GameObject moved = Find(arg.Substring(0, colon));
				if (moved == null) return "no object " + arg.Substring(0, colon);
				moved.transform.position = new Vector3(x, y, z);
				if (xyz.Length == 4) moved.transform.rotation = Quaternion.Euler(0, heading, 0);
				return null;
		}
		return "unknown step";
	}

	/// <summary>The object of that name, or with OBJECT#N the Nth of them.</summary>
	static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), n;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) return Host.Find(name.Substring(0, hash), n - 1);
		return GameObject.Find(name);
	}

	static bool Number(string s, out float v) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); }
}
