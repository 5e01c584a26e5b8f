// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, GUIStyle, Event) — plain, draws nothing.
using System;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
	}

	public class Event
	{
		public EventType type { get; set; }

		// The event being processed by OnGUI; whoever calls OnGUI sets it (a repaint by default).
		public static Event current { get; set; } = new Event { type = EventType.Repaint };
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void Label(string text) { }
		public static void Label(string text, GUIStyle style) { }
		// Nothing is ever clicked.
		public static bool Button(string text) { return false; }
	}
}
