// Stand-in for the Unity engine: Input, Touch, TouchPhase (no device; the host feeds touches and mouse state through the Host* fields).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		// Host hooks: the current frame's touches and mouse state (buttons 0 left, 1 right, 2 middle).
		public static readonly List<Touch> HostTouches = new List<Touch>();
		public static readonly bool[] HostMouseButton = new bool[3];
		public static readonly bool[] HostMouseButtonDown = new bool[3];
		public static readonly bool[] HostMouseButtonUp = new bool[3];

		public static Vector3 mousePosition { get; set; }

		public static int touchCount { get { return HostTouches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= HostTouches.Count) throw new ArgumentException("Index out of bounds.");
			return HostTouches[index];
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && HostMouseButton[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && HostMouseButtonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && HostMouseButtonUp[button]; }
	}
}
