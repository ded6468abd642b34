// The scenes that the scripts expect, built from code with the real classes from src/ and
// registered as levels in Unity's build order: 0 intro, 1 menu, 2 reachstacker, 3 crane, 4 port,
// 5 ship. Art is blank placeholders; templates ("prefabs") sit under an inactive root.
using System;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Host.ClearLevels();
		Host.RegisterLevel("intro", Intro);
		Host.RegisterLevel("menu", Menu);
		Host.RegisterLevel("reachstacker", ReachStacker);
		Host.RegisterLevel("crane", Crane);
		Host.RegisterLevel("port", Port);
		Host.RegisterLevel("ship", Ship);
	}

	/// <summary>Starts afresh on a scene (its name or level number), as the example does; false if
	/// there is no such scene.</summary>
	public static bool Load(string scene)
	{
		Register();
		int level = Host.LevelIndex(scene);
		if (level < 0) return false;
		Host.Reset();
		Host.LoadLevel(level);
		return true;
	}

	// ---- placeholders and small parts ----
	public static Texture2D Blank(string name) { Texture2D t = new Texture2D(1, 1); t.name = name; return t; }
	public static AudioClip Sound(string name) { AudioClip c = new AudioClip(); c.name = name; return c; }
	/// <summary>A data file that ships with the scripts in src/ (copied beside the program).</summary>
	public static TextAsset Data(string file) { TextAsset t = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file))); t.name = Path.GetFileNameWithoutExtension(file); return t; }

	public static GameObject Obj(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A camera at x, y, z, pitched and turned.</summary>
	public static GameObject Cam(string name, Transform parent, float x, float y, float z, float pitch, float yaw)
	{
		GameObject cam = Obj(name, parent, x, y, z);
		cam.transform.rotation = Quaternion.Euler(pitch, yaw, 0);
		cam.AddComponent<Camera>();
		return cam;
	}

	/// <summary>A wheel collider at (x, 0.5, z) from the parent's position.</summary>
	public static WheelCollider WheelColl(Transform parent, string name, float x, float z)
	{
		return Obj(name, parent, x, parent.position.y + 0.5f, z).AddComponent<WheelCollider>();
	}

	/// <summary>A network node on the ground (y 32).</summary>
	public static NetworkNodeScript Node(Transform network, string name, float x, float z, bool entry)
	{
		NetworkNodeScript node = Obj(name, network, x, 32, z).AddComponent<NetworkNodeScript>();
		node.isEntry = entry;
		return node;
	}

	/// <summary>The inactive root that holds a scene's templates, so they never run.</summary>
	public static Transform Templates()
	{
		GameObject root = new GameObject("Templates");
		root.active = false;
		return root.transform;
	}

	// ---- level 0: the intro slideshow ----
	static void Intro()
	{
		GameObject screen = new GameObject("Intro");
		screen.AddComponent<MeshRenderer>();
		screen.AddComponent<Intro>().tlist = new Texture2D[] { Blank("Intro1"), Blank("Intro2") };
	}

	// ---- level 1: the main menu ----
	static void Menu()
	{
		MainMenu menu = new GameObject("Menu").AddComponent<MainMenu>();
		menu.RSIcon = Blank("ReachStackerIcon");
		menu.CraneIcon = Blank("CraneIcon");
	}
}
