// Stand-in for Unity's Resources and TextAsset: text/bytes files from a folder, prefabs from a registry the host fills, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
	}

	public static class Resources
	{
		public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static GameObject holder;
		static int building;

		// The builder makes the prefab once, under a hidden inactive holder, so the prefab itself never wakes.
		public static void RegisterPrefab(string path, Func<GameObject> build) { builders[path] = build; prefabs.Remove(path); }

		internal static void Adopt(GameObject g) { if (building > 0) g.transform.Reparent(holder.transform); }

		static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out var g) && g) return g;
			if (holder == null) { holder = new GameObject("Resources"); holder.activeSelfField = false; holder.dontDestroy = true; }
			building++;
			try { g = builders[path](); }
			finally { building--; }
			g.transform.Reparent(holder.transform);
			return prefabs[path] = g;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (builders.ContainsKey(path))
			{
				var g = Prefab(path);
				if (systemTypeInstance.IsInstanceOfType(g)) return g;
				if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				var dir = Path.Combine(RootPath, Path.GetDirectoryName(path) ?? "");
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			// Any other asset type gives a new blank object on every call, whatever the path,
			// where Unity returns null for a missing asset.
			if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance)
				&& systemTypeInstance != typeof(GameObject) && !systemTypeInstance.IsAbstract && systemTypeInstance != typeof(Object)
				&& systemTypeInstance.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var art = (Object)Activator.CreateInstance(systemTypeInstance, true);
				art.name = path.Substring(path.LastIndexOf('/') + 1);
				return art;
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			var folder = path.TrimEnd('/') + "/";
			// Only registered prefabs are returned, subfolders included, while Unity's LoadAll
			// also returns the folder's other assets.
			return builders.Keys.Where(k => k.StartsWith(folder)).ToList().Select(k => (Object)Prefab(k)).ToArray();
		}
	}
}
