// Stand-in for Unity's coroutines and yield instructions: the scheduler that EngineLoop drives each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	// A yielded object waits while keepWaiting is true (it is stepped as a nested enumerator).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		readonly string name;
		internal bool done;
		object wait;
		int frame;
		double until;

		Coroutine(MonoBehaviour owner, string name) { this.owner = owner; this.name = name; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, name);
			c.stack.Push(routine);
			running.Add(c);
			c.Step();
			return c;
		}

		internal static void StopAll(MonoBehaviour owner, string name)
		{
			foreach (var c in running)
				if (c.owner == (object)owner && (name == null || c.name == name)) c.done = true;
		}

		// Runs the routine up to its next yield; nested enumerators run inside it.
		void Step()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; break; }
				if (done) break;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
				wait = top.Current;
				frame = EngineLoop.FrameCount;
				if (wait is WaitForSeconds w) until = Time.timeDouble + w.seconds;
				break;
			}
			if (done) running.Remove(this);
		}

		bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || EngineLoop.FrameCount <= frame) return false;
			if (wait is WaitForSeconds) return Time.timeDouble >= until;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void Resume(bool endOfFrame)
		{
			foreach (var c in running.ToArray())
				if (!c.done && c.Ready(endOfFrame)) c.Step();
			running.RemoveAll(c => c.done);
		}
	}
}
