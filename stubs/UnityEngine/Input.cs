// Stand-in for the Unity engine: Input, a device the host feeds (mouse, keys, touches, acceleration).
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
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input
	{
		static Vector3 s_Mouse, s_NextMouse, s_MouseDelta;
		static readonly bool[] s_Held = new bool[3], s_NextHeld = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
		static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0], s_NextTouches;
		static Vector3 s_Acceleration;

		// ---- fed by the host; takes effect at the start of the next frame ----

		public static void SetMousePosition(Vector3 position) { s_NextMouse = position; }

		public static void SetMouseButton(int button, bool held) { s_NextHeld[button] = held; }

		// Down for the next frame only.
		public static void PressKey(KeyCode key) { s_Queued.Add(key); }

		// Present for the next frame only.
		public static void SetTouches(params Touch[] touches) { s_NextTouches = touches; }

		public static void SetAcceleration(Vector3 acceleration) { s_Acceleration = acceleration; }

		internal static void BeginFrame()
		{
			s_MouseDelta = s_NextMouse - s_Mouse;
			s_Mouse = s_NextMouse;
			for (int i = 0; i < s_Held.Length; i++)
			{
				s_Down[i] = s_NextHeld[i] && !s_Held[i];
				s_Up[i] = !s_NextHeld[i] && s_Held[i];
				s_Held[i] = s_NextHeld[i];
			}
			s_Keys.Clear();
			s_Keys.UnionWith(s_Queued);
			s_Queued.Clear();
			s_Touches = s_NextTouches ?? new Touch[0];
			s_NextTouches = null;
		}

		internal static void Reset()
		{
			s_Mouse = s_NextMouse = s_MouseDelta = s_Acceleration = Vector3.zero;
			Array.Clear(s_Held, 0, 3);
			Array.Clear(s_NextHeld, 0, 3);
			Array.Clear(s_Down, 0, 3);
			Array.Clear(s_Up, 0, 3);
			s_Queued.Clear();
			s_Keys.Clear();
			s_Touches = new Touch[0];
			s_NextTouches = null;
		}

		// ---- read by the game ----

		public static Vector3 mousePosition { get { return s_Mouse; } }

		public static bool GetMouseButton(int button) { return s_Held[button]; }

		public static bool GetMouseButtonDown(int button) { return s_Down[button]; }

		public static bool GetMouseButtonUp(int button) { return s_Up[button]; }

		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static Vector3 acceleration { get { return s_Acceleration; } }

		// Mouse axes: this frame's mouse movement in pixels times Unity's default sensitivity 0.1.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return s_MouseDelta.x * 0.1f;
			if (axisName == "Mouse Y") return s_MouseDelta.y * 0.1f;
			// Only Mouse X and Mouse Y are known here, so an axis such as Horizontal, which a
			// default Unity project defines, throws instead of reading keys.
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}
	}
}
