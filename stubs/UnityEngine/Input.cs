// Stand-in for Unity's Input, driven by the host: it sets the mouse and keys, and calls EndFrame after each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition;
		static readonly bool[] s_Held = new bool[3];
		static readonly HashSet<int> s_Down = new HashSet<int>();
		static readonly HashSet<int> s_Up = new HashSet<int>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static bool GetMouseButton(int button) { return s_Held[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_Up.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		public static void SetMouseButton(int button, bool pressed)
		{
			// Only a change in held state queues a down or up edge, which lasts until EndFrame;
			// Unity's Input has no such setter.
			if (s_Held[button] != pressed)
			{
				(pressed ? s_Down : s_Up).Add(button);
			}
			s_Held[button] = pressed;
		}

		public static void SetKeyDown(KeyCode key)
		{
			s_KeysDown.Add(key);
		}

		public static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			s_KeysDown.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27
	}
}
