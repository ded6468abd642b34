// Stand-in for Unity's Input, driven by the host: keys (KeyCode or name), axes, virtual buttons
// and mouse buttons; the Down and Up edges last one frame. Picking an object sends OnMouseUp to its
// scripts and raises mouse button 0 up in that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Escape, A, D, L, N, R, S, V, W,
		Keypad2, Keypad3, Keypad4, Keypad6, Keypad8, Keypad9, KeypadPlus, KeypadMinus,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftControl
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly HashSet<string> pendingDown = new HashSet<string>(), pendingUp = new HashSet<string>(), releaseNext = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<GameObject> picks = new List<GameObject>();

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear(); releaseNext.Clear(); axes.Clear(); picks.Clear();
		}

		/// <summary>Unity's key names: "a", "escape", "left ctrl", "[+]" ...; KeyCode and name map to one
		/// key.</summary>
		static string Key(KeyCode k)
		{
			string s = k.ToString();
			if (s.Length == 1) return s.ToLowerInvariant();
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadMinus: return "[-]";
			}
			if (s.StartsWith("Keypad") && s.Length == 7) return "[" + s.Substring(6) + "]";
			return s.ToLowerInvariant();
		}
		static string Button(string name) { return "button:" + name; }
		static string Mouse(int b) { return "mouse:" + b; }

		// ---- host side ----
		public static void KeyDown(KeyCode k) { Press(Key(k)); }
		public static void KeyUp(KeyCode k) { Release(Key(k)); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		/// <summary>Presses a virtual button for one frame: down in the next frame, up in the one after.</summary>
		public static void PressButton(string name) { Press(Button(name)); releaseNext.Add(Button(name)); }
		public static void MouseDown(int button) { Press(Mouse(button)); }
		public static void MouseUp(int button) { Release(Mouse(button)); }
		/// <summary>Clicks the object in the next frame.</summary>
		public static void Pick(GameObject go) { picks.Add(go); }
		static void Press(string id) { pendingDown.Add(id); }
		static void Release(string id) { pendingUp.Add(id); }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (string id in releaseNext) if (held.Contains(id) && !pendingDown.Contains(id)) pendingUp.Add(id);
			releaseNext.RemoveWhere(id => !pendingDown.Contains(id));
			foreach (string id in pendingDown) { held.Add(id); down.Add(id); }
			foreach (string id in pendingUp) { held.Remove(id); up.Add(id); }
			pendingDown.Clear(); pendingUp.Clear();
			if (picks.Count > 0) up.Add(Mouse(0));
		}

		internal static void SendPicks()
		{
			GameObject[] list = picks.ToArray();
			picks.Clear();
			foreach (GameObject go in list)
				if (go != null) Host.SendToObject(go, "OnMouseUp");
		}

		// ---- script side ----
		public static bool GetKey(KeyCode k) { return held.Contains(Key(k)); }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(Key(k)); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(Key(k)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetButton(string name) { return held.Contains(Button(name)); }
		public static bool GetButtonUp(string name) { return up.Contains(Button(name)); }
		public static bool GetMouseButton(int button) { return held.Contains(Mouse(button)); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(Mouse(button)); }
	}
}
