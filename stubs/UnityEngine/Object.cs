// Stand-in for UnityEngine.Object: names, Unity's fake null for destroyed objects, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal bool destroyed, pendingDestroy;
		string _name = "";
		static readonly List<Object> destroyQueue = new List<Object>();

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : _name; }
			set { if (this is Component c && c.go != null) c.go.name = value; else _name = value; }
		}

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		static bool Same(Object x, Object y)
		{
			if ((object)y == null) return !Alive(x);
			if ((object)x == null) return !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator ==(Object x, Object y) { return Same(x, y); }
		public static bool operator !=(Object x, Object y) { return !Same(x, y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public override bool Equals(object other) { return other is Object o ? Same(this, o) : other == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		// Every object of the type on a GameObject that is active in the hierarchy (components enabled or not).
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var g in GameObject.all.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (var c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.go;
			if (g != null) g.transform.root.gameObject.dontDestroy = true;
		}

		public static void Destroy(Object obj)
		{
			// A Transform is ignored silently here; Unity refuses to destroy it too, but it logs
			// an error.
			if (!Alive(obj) || obj.pendingDestroy || obj is Transform) return;
			obj.pendingDestroy = true;
			destroyQueue.Add(obj);
		}

		internal static void ProcessDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				var batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in batch)
				{
					if (o.destroyed) continue;
					if (o is GameObject g) g.DestroyNow();
					else if (o is Component c) c.DestroyNow();
					else o.destroyed = true;
				}
			}
			GameObject.all.RemoveAll(g => g.destroyed);
			Component.all.RemoveAll(c => c.destroyed);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var src = original as GameObject ?? ((Component)(Object)original).go;
			var pairs = new List<Component>();
			var root = CloneTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.position = src.transform.position;
			root.transform.rotation = src.transform.rotation;
			for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
			root.UpdateActive();
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var copy = Instantiate(original);
			var t = (copy as GameObject)?.transform ?? ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeSelfField = src.activeSelfField;
			map[src] = g;
			if (src.transform is RectTransform) g.SwapTransform(new RectTransform());
			var st = src.transform;
			map[st] = g.transform;
			pairs.Add(st); pairs.Add(g.transform);
			g.transform.Reparent(parent);
			g.transform.localPosition = st.localPosition;
			g.transform.localRotation = st.localRotation;
			g.transform.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).enabledField = b.enabledField;
				map[c] = n;
				pairs.Add(c); pairs.Add(n);
			}
			foreach (var child in st.children.ToArray()) CloneTree(child.go, g.transform, map, pairs);
			return g;
		}

		static bool EngineType(Type t) { return (t.Namespace ?? "").StartsWith("UnityEngine"); }
		internal static bool Serial(Type t) { return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"); }

		// The fields Unity would serialize for a type of the game; engine types keep all their own state.
		internal static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && !EngineType(t); t = t.BaseType)
				foreach (var f in t.GetFields(All))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Storable(f.FieldType)) yield return f;
		}

		static bool Storable(Type t)
		{
			// Arrays of any rank or nesting and lists of lists count as storable here, while Unity
			// serializes only one-dimensional arrays and lists of non-collection elements, so
			// Unity's clone would not get such fields.
			if (t.IsArray) return Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || EngineType(t) && t.IsValueType || typeof(Object).IsAssignableFrom(t) || Serial(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static IEnumerable<FieldInfo> CopiedFields(Type t)
		{
			var fields = SerializedFields(t);
			for (; t != null && !EngineType(t); t = t.BaseType) { }
			for (; t != null && t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				fields = fields.Concat(t.GetFields(All));
			return fields;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in CopiedFields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) l.Add(Copy(x, map));
				return l;
			}
			if (!Serial(t)) return v;
			var o = RuntimeClone(v);
			for (var k = t; k != null; k = k.BaseType)
				foreach (var f in k.GetFields(All)) if (!f.FieldType.IsValueType) f.SetValue(o, Copy(f.GetValue(v), map));
			return o;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object RuntimeClone(object v) { return memberwise.Invoke(v, null); }
	}
}
