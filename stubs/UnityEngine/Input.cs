// Stands in for Unity's Input and KeyCode, fed by the console: keys, one mouse button (the finger) and the tilt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly Queue<Action> s_Steps = new Queue<Action>();	// what each coming frame brings
		static bool s_Down, s_Up;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; internal set; }

		// A key goes down and up within one frame.
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;

		internal static int PendingFrames => s_Steps.Count;
		internal static void PressKey(KeyCode key) => s_Keys.Add(key);

		// At the start of each frame: last frame's presses are over; the next step comes.
		internal static void NewFrame()
		{
			s_Keys.Clear();
			s_Down = s_Up = false;
			if (s_Steps.Count > 0)
				s_Steps.Dequeue()();
		}

		// This frame the finger goes down at (x1, y1); each next frame it moves at most 30 px on the
		// straight line to (x2, y2) (at least one frame); the frame after it gets there it lifts.
		internal static void Drag(float x1, float y1, float x2, float y2)
		{
			mousePosition = new Vector3(x1, y1, 0f);
			s_Down = true;
			int steps = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)) / 30));
			for (int i = 1; i <= steps; i++)
			{
				float t = (float)i / steps;
				s_Steps.Enqueue(() => mousePosition = new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0f));
			}
			s_Steps.Enqueue(() => s_Up = true);
		}

		internal static void Clear()
		{
			s_Keys.Clear();
			s_Steps.Clear();
			s_Down = s_Up = false;
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319
	}
}
