// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (state set by the host; down/up edges computed each frame).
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
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			this.deltaTime = 0f;
		}

		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Unity's key codes for the keys the game reads, plus a few common ones.
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		private const int MouseButtons = 3;

		private static Touch[] touchState = new Touch[0];
		private static readonly bool[] mouseHeld = new bool[MouseButtons];
		private static readonly bool[] mousePrev = new bool[MouseButtons];
		private static readonly bool[] mouseDown = new bool[MouseButtons];
		private static readonly bool[] mouseUp = new bool[MouseButtons];
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysPrev = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		// Counts BeginFrame calls; the GUI stand-in uses it to tell frames apart.
		internal static int frame;

		// A fresh copy each call, as the engine does.
		public static Touch[] touches
		{
			get { return (Touch[])touchState.Clone(); }
		}

		// Screen pixels, origin at the bottom left. Set by the host.
		public static Vector3 mousePosition { get; set; }

		// Device tilt. Set by the host; zero means no accelerometer.
		public static Vector3 acceleration { get; set; }

		public static bool GetMouseButton(int button)
		{
			return InRange(button) && mouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return InRange(button) && mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return InRange(button) && mouseUp[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		// Host side: the touches of the coming frame (none clears them).
		public static void SetTouches(params Touch[] value)
		{
			touchState = value == null ? new Touch[0] : (Touch[])value.Clone();
		}

		// Host side: whether a mouse button is held from the coming frame on.
		public static void SetMouseButton(int button, bool held)
		{
			if (InRange(button))
			{
				mouseHeld[button] = held;
			}
		}

		// Host side: whether a key is held from the coming frame on.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
			{
				keysHeld.Add(key);
			}
			else
			{
				keysHeld.Remove(key);
			}
		}

		// Host side: clears every input state and edge.
		public static void Reset()
		{
			touchState = new Touch[0];
			for (int i = 0; i < MouseButtons; i++)
			{
				mouseHeld[i] = mousePrev[i] = mouseDown[i] = mouseUp[i] = false;
			}
			keysHeld.Clear();
			keysPrev.Clear();
			keysDown.Clear();
			keysUp.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}

		// Called by the frame loop at the start of each frame: this frame's down/up edges are the
		// held state against the previous frame's.
		internal static void BeginFrame()
		{
			frame++;
			for (int i = 0; i < MouseButtons; i++)
			{
				mouseDown[i] = mouseHeld[i] && !mousePrev[i];
				mouseUp[i] = !mouseHeld[i] && mousePrev[i];
				mousePrev[i] = mouseHeld[i];
			}
			keysDown.Clear();
			keysUp.Clear();
			foreach (KeyCode key in keysHeld)
			{
				if (!keysPrev.Contains(key))
				{
					keysDown.Add(key);
				}
			}
			foreach (KeyCode key in keysPrev)
			{
				if (!keysHeld.Contains(key))
				{
					keysUp.Add(key);
				}
			}
			keysPrev.Clear();
			keysPrev.UnionWith(keysHeld);
		}

		private static bool InRange(int button)
		{
			return button >= 0 && button < MouseButtons;
		}
	}
}
