// Stand-in for Unity's Component, Behaviour and MonoBehaviour: life-cycle messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal static readonly List<Component> all = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal GameObject go;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.Message(methodName, null, options, true); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.Message(methodName, parameter, options, true); }

		internal virtual bool Enabled { get { return true; } }

		// Brings the messages in line with the object's state: Awake once active, then OnEnable / OnDisable.
		internal void Sync()
		{
			if (destroyed || go == null) return;
			bool act = go.activeInHierarchy;
			if (act && !awoken)
			{
				awoken = true;
				Call("Awake");
				if (destroyed) return;
				act = go.activeInHierarchy;
			}
			bool want = act && Enabled;
			if (want != live)
			{
				live = want;
				Call(want ? "OnEnable" : "OnDisable");
			}
			if (!act && this is MonoBehaviour mb) Coroutine.StopAll(mb, null);
		}

		internal void DestroyNow()
		{
			if (live) { live = false; Call("OnDisable"); }
			Kill();
			go.components.Remove(this);
		}

		internal void Kill()
		{
			if (this is MonoBehaviour mb) Coroutine.StopAll(mb, null);
			if (awoken) Call("OnDestroy");
			destroyed = true;
		}

		// The most derived method of that name (any access) with at most one parameter, cached per type.
		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters) { m = x; break; }
			return methods[(type, name)] = m;
		}

		// Calls a message on this component; exceptions are logged as Unity does. False when there is no such method.
		internal bool Call(string name, object arg = null)
		{
			var m = Find(GetType(), name);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && this is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			return true;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField == value) return; enabledField = value; Sync(); }
		}
		internal override bool Enabled { get { return enabledField; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutine.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[1] : null), methodName);
		}

		public void StopCoroutine(string methodName) { Coroutine.StopAll(this, methodName); }

		// Unlike a coroutine, an Invoke also runs while the object is inactive; only destroying it or CancelInvoke cancels it.
		public void Invoke(string methodName, float time)
		{
			double at = Time.timeDouble + time;
			invokes.TryGetValue(methodName, out int round);
			Action tick = null;
			tick = () =>
			{
				bool cancelled = destroyed || invokes.GetValueOrDefault(methodName) != round;
				if (cancelled || Time.timeDouble >= at) { EngineLoop.OnFrame -= tick; if (!cancelled) Call(methodName); }
			};
			EngineLoop.OnFrame += tick;
		}

		// Each cancel starts a new round; the pending calls of earlier rounds drop themselves.
		public void CancelInvoke(string methodName) { invokes[methodName] = invokes.GetValueOrDefault(methodName) + 1; }
		readonly Dictionary<string, int> invokes = new Dictionary<string, int>();
	}
}
