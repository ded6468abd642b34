// Stand-in for Unity's immediate-mode GUI and Screen: each OnGUI pass records what it draws (kind,
// rect, text or texture name) for the host to print; a Button or RepeatButton answers true in the
// pass where the host clicks its text or texture name; a Toggle flips when clicked; sliders give
// back their value, or the value the host drags them to.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public struct GUIElement
	{
		public string kind, text;
		public Rect rect;
		public override string ToString() { return kind + " \"" + text + "\" " + rect; }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static readonly List<GUIElement> drawing = new List<GUIElement>();
		static List<GUIElement> drawn = new List<GUIElement>();
		static string click;
		static int clickSkip;
		static float? slide;

		// ---- host side ----
		/// <summary>What the OnGUI passes of the last frame drew.</summary>
		public static IList<GUIElement> Drawn { get { return drawn.AsReadOnly(); } }
		/// <summary>Clicks the button (or toggle) showing this text or texture in the next frame;
		/// "TEXT#N" clicks the Nth of the buttons that show the same text.</summary>
		public static void Click(string text)
		{
			int hash = text.LastIndexOf('#'), n;
			bool nth = hash > 0 && int.TryParse(text.Substring(hash + 1), out n) && n > 0;
			click = nth ? text.Substring(0, hash) : text;
			clickSkip = nth ? int.Parse(text.Substring(hash + 1)) - 1 : 0;
			ClickHit = false;
		}
		/// <summary>Drags the sliders drawn in the next frame to this value (within their ends).</summary>
		public static void Slide(float value) { slide = value; }
		/// <summary>Whether the last click found its button.</summary>
		public static bool ClickHit;

		internal static void Reset() { skin = null; matrix = Matrix4x4.identity; drawing.Clear(); drawn.Clear(); click = null; slide = null; }
		internal static void BeginFrame() { drawing.Clear(); matrix = Matrix4x4.identity; }
		internal static void EndFrame() { drawn = new List<GUIElement>(drawing); click = null; slide = null; }

		static void Draw(string kind, Rect rect, string text) { drawing.Add(new GUIElement { kind = kind, rect = rect, text = text }); }
		static string Name(Texture t) { return t == null ? "" : t.name; }
		static float Slid(float value, float a, float b) { return slide == null ? value : Mathf.Clamp(slide.Value, Math.Min(a, b), Math.Max(a, b)); }
		static bool Clicked(string text)
		{
			if (click == null || text != click || clickSkip-- > 0) return false;
			click = null;
			ClickHit = true;
			return true;
		}

		// ---- script side ----
		public static void Label(Rect position, string text) { Draw("Label", position, text); }
		public static void Box(Rect position, string text) { Draw("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Draw("DrawTexture", position, Name(image)); }
		public static string TextArea(Rect position, string text) { Draw("TextArea", position, text); return text; }
		public static bool Button(Rect position, string text) { Draw("Button", position, text); return Clicked(text); }
		public static bool Button(Rect position, Texture image) { Draw("Button", position, Name(image)); return Clicked(Name(image)); }
		public static bool RepeatButton(Rect position, string text) { Draw("RepeatButton", position, text); return Clicked(text); }
		public static bool Toggle(Rect position, bool value, string text)
		{
			Draw("Toggle", position, text + (value ? " [x]" : " [ ]"));
			return Clicked(text) ? !value : value;
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			value = Slid(value, leftValue, rightValue);
			Draw("HorizontalSlider", position, value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			value = Slid(value, topValue, bottomValue);
			Draw("VerticalSlider", position, value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}
		public static void BeginGroup(Rect position) { Draw("BeginGroup", position, ""); }
		public static void EndGroup() { Draw("EndGroup", new Rect(0, 0, 0, 0), ""); }
	}

	public static class GUIUtility
	{
		/// <summary>Rotates the GUI matrix by angle degrees around the pivot (screen points).</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	[Serializable]
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		public static Resolution[] resolutions;
		public static Resolution currentResolution;

		static Screen() { Reset(); }
		internal static void Reset()
		{
			width = 1024; height = 768; fullScreen = false;
			resolutions = new Resolution[] { Res(640, 480), Res(800, 600), Res(1024, 768), Res(1280, 1024), Res(1920, 1080) };
			currentResolution = Res(1024, 768);
		}
		static Resolution Res(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }
		public static void SetResolution(int w, int h, bool full)
		{
			width = w; height = h; fullScreen = full;
			currentResolution = Res(w, h);
		}
	}
}
