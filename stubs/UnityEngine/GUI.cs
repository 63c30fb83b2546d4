// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Nothing is drawn: each
// call adds a line to the frame's display list (Host.Display), which the host reads as the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public float fixedWidth, fixedHeight;
		/// <summary>A string names a style of the current skin.</summary>
		public static implicit operator GUIStyle(string str)
		{
			// An unknown name, or no skin at all, silently gives a new style of that name here; in
			// Unity GUI.skin is never null, and an unknown name logs an error and gives the skin's
			// error style.
			return (GUI.skin != null ? GUI.skin.FindStyle(str) : null) ?? new GUIStyle { name = str };
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle FindStyle(string styleName) { return customStyles.FirstOrDefault(s => s.name == styleName); }
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null) Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return s ?? new GUIStyle { name = styleName };
		}
	}

	/// <summary>One line of the display list: what kind, where on the screen, its text and style.</summary>
	public class GUIItem
	{
		public string kind, text, style;
		public Rect rect;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;
		public static bool enabled = true;
		public static int depth;
		internal static readonly Stack<Vector2> groups = new Stack<Vector2>();

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			skin = null;
			enabled = true;
			depth = 0;
			groups.Clear();
			GUILayout.areas.Clear();
		}

		internal static Rect Add(string kind, Rect r, string text, GUIStyle style)
		{
			Vector2 o = groups.Count > 0 ? groups.Peek() : new Vector2(0, 0);
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x, r.y + o.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0));
			var screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
			Host.Display.Add(new GUIItem { kind = kind, rect = screen, text = text, style = style != null ? style.name : "" });
			return screen;
		}

		static bool Clicked(Rect screen)
		{
			// A release of the left button over the control counts as a click wherever the press
			// began, whereas Unity's button also needs the press to have been on it.
			return enabled && Input.GetMouseButtonUp(0) && screen.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		public static void Box(Rect position, string text, GUIStyle style) { Add("Box", position, text, style); }
		public static void Label(Rect position, string text, GUIStyle style) { Add("Label", position, text, style); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Add("Button", position, text, style)); }
		public static bool Button(Rect position, Texture image) { return Clicked(Add("Button", position, image ? image.name : "", null)); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			return Clicked(Add("Toggle" + (value ? " on" : " off"), position, text, style)) ? !value : value;
		}
		public static void DrawTexture(Rect position, Texture image) { Add("DrawTexture", position, image ? image.name : "", null); }
		/// <summary>
		/// Later controls are offset by the group but not clipped to it, unlike Unity, which clips
		/// them.
		/// </summary>
		public static void BeginGroup(Rect position)
		{
			Vector2 o = groups.Count > 0 ? groups.Peek() : new Vector2(0, 0);
			Add("BeginGroup", position, "", null);
			groups.Push(new Vector2(o.x + position.x, o.y + position.y));
		}
		public static void EndGroup() { groups.Pop(); }
	}

	/// <summary>No layout is worked out: each line gets its area's rectangle.</summary>
	public static class GUILayout
	{
		internal static readonly Stack<Rect> areas = new Stack<Rect>();
		static Rect Area { get { return areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height); } }

		public static void BeginArea(Rect screenRect) { areas.Push(screenRect); }
		public static void EndArea() { areas.Pop(); }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Label(string text) { GUI.Add("Label", Area, text, null); }
		public static void Label(string text, GUIStyle style) { GUI.Add("Label", Area, text, style); }
	}
}
