// Stand-in for UnityEngine.Input (Unity engine): keys and the mouse button fed by EngineHost.PressKey / Tap, one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// 押されるフレーム番号
		static readonly Dictionary<KeyCode, int> s_KeyFrames = new Dictionary<KeyCode, int>();
		static int s_MouseFrame = -10;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) => s_KeyFrames.TryGetValue(key, out int f) && f == Time.frameCount;
		/// <summary>
		/// GetKey, like GetMouseButton below, is true only on the press frame here, while Unity
		/// keeps both true on every frame held.
		/// </summary>
		public static bool GetKey(KeyCode key) => GetKeyDown(key);
		public static bool GetKeyUp(KeyCode key) => s_KeyFrames.TryGetValue(key, out int f) && f + 1 == Time.frameCount;

		public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseFrame == Time.frameCount;
		public static bool GetMouseButton(int button) => GetMouseButtonDown(button);
		public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseFrame + 1 == Time.frameCount;

		internal static void Press(KeyCode key) => s_KeyFrames[key] = Time.frameCount + 1;

		internal static void Tap(Vector3 screenPos)
		{
			mousePosition = screenPos;
			s_MouseFrame = Time.frameCount + 1;
		}

		internal static void Reset()
		{
			s_KeyFrames.Clear();
			s_MouseFrame = -10;
			mousePosition = Vector3.zero;
		}
	}
}
