// Stand-in for Unity's GameObject: components, activation, messages, and blanks for serialized fields on AddComponent.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true, dontDestroy, dying;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = new Transform();
			Attach(transform);
			SceneManagement.SceneManager.Created(this);
			Resources.Adopt(this);
		}

		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return !dying && activeSelfField && (transform.parent == null || transform.parent.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value || destroyed) return;
			activeSelfField = value;
			UpdateActive();
		}

		internal void UpdateActive()
		{
			foreach (var c in components.ToArray()) c.Sync();
			foreach (var t in transform.children.ToArray()) t.go.UpdateActive();
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Component.all.Add(c);
		}

		internal void SwapTransform(Transform t)
		{
			var old = transform;
			t.go = this;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.parent_ = old.parent_;
			if (t.parent_ != null) t.parent_.children[t.parent_.children.IndexOf(old)] = t;
			t.children.AddRange(old.children);
			foreach (var c in t.children) c.parent_ = t;
			components[components.IndexOf(old)] = t;
			Component.all[Component.all.IndexOf(old)] = t;
			transform = t;
			old.destroyed = true;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Add(componentType, new List<Type>()); }

		Component Add(Type t, List<Type> chain)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in r.types)
					if (GetComponent(rt) == null) Add(rt, chain);
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t == typeof(RectTransform) && !(transform is RectTransform)) SwapTransform(new RectTransform());
				return transform;
			}
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Fill(c, chain);
			c.Sync();
			return c;
		}

		// Unity fills serialized fields from the scene or prefab; here each one left null gets a blank named after the field.
		void Fill(object o, List<Type> chain)
		{
			chain.Add(o.GetType());
			foreach (var f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				var v = Blank(f.FieldType, f.Name, chain);
				if (v != null) f.SetValue(o, v);
			}
			chain.RemoveAt(chain.Count - 1);
		}

		object Blank(Type t, string name, List<Type> chain)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (chain.Contains(t) || t.IsAbstract || t.IsValueType || t.ContainsGenericParameters || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			// Unity leaves GameObject and component references null; here a new child named after
			// the field fills them.
			if (t == typeof(GameObject)) return Child(name);
			if (typeof(Component).IsAssignableFrom(t))
			{
				var g = Child(name);
				return typeof(Transform).IsAssignableFrom(t) ? g.transform : g.Add(t, chain);
			}
			var o = Activator.CreateInstance(t, true);
			if (o is Object u) u.name = name;
			else Fill(o, chain);
			return o;
		}

		GameObject Child(string name)
		{
			var g = new GameObject(name);
			g.SwapTransform(new RectTransform());
			g.transform.Reparent(transform);
			return g;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>()
		{
			var a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components) if (c is T x && !c.destroyed) list.Add(x);
			foreach (var t in transform.children) t.go.Collect(list);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.go.activeInHierarchy && t.go.GetComponent(typeof(T)) is Component c) return (T)(object)c;
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { Message(methodName, null, options, false); }

		internal void Message(string name, object arg, SendMessageOptions options, bool down)
		{
			if (!Deliver(name, arg, down) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		bool Deliver(string name, object arg, bool down)
		{
			if (!activeInHierarchy) return false;
			bool got = false;
			foreach (var c in components.ToArray()) got |= c.Call(name, arg);
			if (down) foreach (var t in transform.children.ToArray()) got |= t.go.Deliver(name, arg, true);
			return got;
		}

		internal void DestroyNow()
		{
			transform.Reparent(null);
			dying = true;
			UpdateActive();
			Teardown();
		}

		void Teardown()
		{
			foreach (var c in components.ToArray()) c.Kill();
			foreach (var t in transform.children.ToArray()) t.go.Teardown();
			destroyed = true;
		}
	}
}
