// Stand-in for Unity's Debug: log lines go to the console (warnings, errors and exceptions to standard error).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}
}
