// Stand-in for Unity's Input (UnityEngine), not the engine: no devices; the host feeds input through EngineHost before a Step.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		internal static HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
		internal static HashSet<int> sMouseDown = new HashSet<int>();
		internal static Vector3 sMousePosition, sAcceleration;
		internal static Touch[] sTouches = new Touch[0];

		public static bool GetKey(KeyCode key) { return sHeld.Contains(key) || sDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sUp.Contains(key); }
		/// <summary>
		/// This is true only in the frame of a PressMouse, as GetMouseButtonDown is, whereas
		/// Unity's GetMouseButton stays true while the button is held.
		/// </summary>
		public static bool GetMouseButton(int button) { return sMouseDown.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return sMouseDown.Contains(button); }

		public static Vector3 mousePosition { get { return sMousePosition; } }
		public static Vector3 acceleration { get { return sAcceleration; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
		public static int touchCount { get { return sTouches.Length; } }

		internal static void EndFrame() {
			sDown.Clear();
			sUp.Clear();
			sMouseDown.Clear();
			sTouches = new Touch[0];
		}

		internal static void Reset() {
			EndFrame();
			sHeld.Clear();
			sMousePosition = sAcceleration = Vector3.zero;
		}
	}
}
