// Stand-in for the Unity player loop: the host calls Frame() or Run(seconds); no sleeping, time is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float StepSeconds = 1f / 30f;
		public static int FrameCount { get; private set; }
		// Per-frame work of other stand-ins or plugins, run after Update.
		public static event Action OnFrame;
		static readonly List<Action> nextFrame = new List<Action>();

		internal static void NextFrame(Action action) { nextFrame.Add(action); }

		public static void Frame()
		{
			FrameCount++;
			Time.deltaTime = StepSeconds * Time.timeScale;
			Time.timeDouble += Time.deltaTime;
			Input.NextFrame();
			var pending = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (var a in pending) a();
			foreach (var c in Component.all.ToArray())
				if (c.live && !c.started && !c.destroyed) { c.started = true; c.Call("Start"); }
			Pass("FixedUpdate");
			Physics2D.Simulate(Time.deltaTime);
			Pass("Update");
			OnFrame?.Invoke();
			Coroutine.Resume(false);
			Pass("LateUpdate");
			Coroutine.Resume(true);
			Object.ProcessDestroyQueue();
		}

		static void Pass(string message)
		{
			foreach (var c in Component.all.ToArray())
				if (c.live && c.started && !c.destroyed) c.Call(message);
		}

		// Plays frames until that much game time has passed (or as many frames as it would take at scale 1 when paused).
		public static void Run(float seconds)
		{
			double end = Time.timeDouble + seconds;
			for (float u = 0; Time.timeDouble < end - 1e-6 && (Time.timeScale > 0 || u < seconds); u += StepSeconds) Frame();
		}
	}
}
