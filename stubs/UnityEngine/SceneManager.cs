// Stand-in for Unity's SceneManager: scenes are builders the host registers; loading runs one, unloading destroys what the first loaded scene of that name built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, List<GameObject>>> roots = new List<KeyValuePair<string, List<GameObject>>>();
		static List<GameObject> recording;

		public static void RegisterScene(string name, Action build) { builders[name] = build; }
		// The names of the loaded scenes (the host's show command lists them).
		public static IEnumerable<string> LoadedScenes { get { return roots.Select(r => r.Key); } }

		internal static void Created(GameObject g) { recording?.Add(g); }

		// Runs the scene's builder at the start of the next frame; the objects it leaves at the root belong to the scene.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return null; }
			var op = new AsyncOperation();
			EngineLoop.NextFrame(() =>
			{
				var outer = recording;
				recording = new List<GameObject>();
				try { builders[sceneName](); }
				finally
				{
					roots.Add(new KeyValuePair<string, List<GameObject>>(sceneName, recording.Where(g => g.transform.parent == null).ToList()));
					recording = outer;
					op.isDone = true;
				}
			});
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName)
		{
			int i = roots.FindIndex(r => r.Key == sceneName);
			if (i < 0) return false;
			var list = roots[i].Value;
			roots.RemoveAt(i);
			foreach (var g in list) if (!g.dontDestroy && g.transform.parent == null) Object.Destroy(g);
			return true;
		}
	}
}
