// Stand-in for UnityEngine.Input (engine): key and mouse state the host sets (Host.SetKey / SetMouseButton).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly bool[] s_MouseHeld = new bool[3];
		static readonly bool[] s_MouseDown = new bool[3];
		static readonly bool[] s_MouseUp = new bool[3];

		internal static Vector3 s_MousePosition;
		internal static string[] s_JoystickNames = new string[0];

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		public static bool GetMouseButton(int button) { return Valid(button) && s_MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return Valid(button) && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return Valid(button) && s_MouseUp[button]; }

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }

		static bool Valid(int button) { return button >= 0 && button < 3; }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down) { if (s_Held.Add(key)) s_Down.Add(key); }
			else s_Held.Remove(key);
		}

		internal static void SetMouseButton(int button, bool down)
		{
			if (!Valid(button) || s_MouseHeld[button] == down) return;
			s_MouseHeld[button] = down;
			if (down) s_MouseDown[button] = true; else s_MouseUp[button] = true;
		}

		// End of frame: presses and releases have had their frame.
		internal static void ClearFrameFlags()
		{
			s_Down.Clear();
			for (int i = 0; i < 3; i++) s_MouseDown[i] = s_MouseUp[i] = false;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			ClearFrameFlags();
			for (int i = 0; i < 3; i++) s_MouseHeld[i] = false;
			s_MousePosition = Vector3.zero;
			s_JoystickNames = new string[0];
		}
	}
}
