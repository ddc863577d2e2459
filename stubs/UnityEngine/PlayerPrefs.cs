// Stand-in for Unity's PlayerPrefs: ints and strings kept in PlayerPrefs.txt in Folder (the device's preferences, beside the app's files), written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		// The host's data folder; the game's own files sit apart in Application.persistentDataPath, as on a device.
		public static string Folder;

		static string FilePath { get { return Path.Combine(Folder ?? Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// One "key<TAB>i|s<TAB>value" line per entry, read when first needed (again if the data folder changes).
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == FilePath) return prefs;
				loadedFrom = FilePath;
				prefs = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var f = line.Split('\t');
						if (f.Length == 3) prefs[Unescape(f[0])] = f[1] == "i" ? int.Parse(f[2], CultureInfo.InvariantCulture) : (object)Unescape(f[2]);
					}
				return prefs;
			}
		}

		static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Prefs)
				sb.Append(Escape(kv.Key)).Append(kv.Value is int i ? "\ti\t" + i.ToString(CultureInfo.InvariantCulture) : "\ts\t" + Escape((string)kv.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : 0; }
		public static string GetString(string key) { return Prefs.TryGetValue(key, out var v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
