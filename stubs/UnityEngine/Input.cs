// Stand-in for Unity's Input and on-screen keyboard: the host queues touches and keys, one input state per frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, S = 115 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		class State { public Touch[] touches = new Touch[0]; public KeyCode key; public bool overUI; }
		static readonly Queue<State> queue = new Queue<State>();
		static State now = new State();
		internal static bool overUI;

		// The mouse follows the last touch.
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return (Touch[])now.touches.Clone(); } }
		public static int touchCount { get { return now.touches.Length; } }
		public static Touch GetTouch(int index) { return now.touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && now.key == key; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && now.touches[0].phase == TouchPhase.Began; }

		// Each call is the input of one later frame; overUI marks the point as lying on the UI (EventSystem.IsPointerOverGameObject).
		public static void QueueTouch(Vector2 screenPos, TouchPhase phase, bool overUI = false)
		{
			queue.Enqueue(new State { touches = new[] { new Touch { position = screenPos, phase = phase } }, overUI = overUI });
		}
		public static void QueueKeyDown(KeyCode key) { queue.Enqueue(new State { key = key }); }

		internal static void NextFrame()
		{
			bool held = touchCount > 0 && now.touches[0].phase < TouchPhase.Ended;
			now = queue.Count > 0 ? queue.Dequeue() : new State();
			if (now.touches.Length == 0) return;
			if (held) now.touches[0].deltaPosition = now.touches[0].position - (Vector2)mousePosition;
			mousePosition = now.touches[0].position;
			overUI = now.overUI;
		}
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard last;
		public string text { get; private set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return last = new TouchScreenKeyboard { text = text };
		}

		// The host types into the keyboard opened last and closes it.
		public static void Submit(string text) { last.text = text; last.done = true; }
	}
}
