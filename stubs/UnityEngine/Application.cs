// Stand-in for Unity's Application (data folder, platform, language, OpenURL, Quit) and the Android Java bridge.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23 }

	public static class Application
	{
		static string data = Path.Combine(Directory.GetCurrentDirectory(), "data");

		// The host sets the data folder; it is created when first asked for, as on a device.
		public static string persistentDataPath { get { Directory.CreateDirectory(data); return data; } set { data = value; } }
		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
		// IPhonePlayer makes FileIO keep its files in persistentDataPath itself.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.IPhonePlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		// Set by Quit; the host ends its loop when it sees it.
		public static bool QuitRequested { get; set; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { QuitRequested = true; Console.WriteLine("Application.Quit"); }
	}

	public class AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		// The player class hands out the current activity; nothing else is known.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (FieldType)(object)new AndroidJavaObject("activity");
			throw new NotSupportedException(className + "." + fieldName);
		}

		// The activity's nation code comes from GAME_NATION (default "jp").
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (className == "activity" && methodName == "GetNationCode") return (ReturnType)(object)(Environment.GetEnvironmentVariable("GAME_NATION") ?? "jp");
			throw new NotSupportedException(className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
