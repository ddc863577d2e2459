// The start: like the Unity player, it builds the boot scene, then reads typed commands from a file or standard input.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string mode = "RELEASE", data = "data", commands = null;
		// Flags come in pairs, and a flag without its value falls through to the usage message.
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--mode" && value != null) mode = value.ToUpperInvariant();
			else if (args[i] == "--data" && value != null) data = value;
			else if (args[i] == "--commands" && value != null) commands = value;
			else { Console.Error.WriteLine("usage: Host [--mode RELEASE|RESET|TEST] [--data <folder>] [--commands <file>]"); return 2; }
		}
		// Enum.TryParse also accepts numbers such as "1", so purely numeric modes are refused.
		if (!Enum.TryParse(mode, out BUILDMODE buildMode) || int.TryParse(mode, out _)) { Console.Error.WriteLine("unknown mode " + mode); return 2; }
		// This is set before persistentDataPath, which is built from it, and before Boot runs.
		PlayerPrefs.Folder = Path.GetFullPath(data);
		Application.persistentDataPath = Path.Combine(PlayerPrefs.Folder, "files");
		Console.WriteLine("start: mode=" + buildMode + " data=" + PlayerPrefs.Folder + " commands=" + (commands ?? "stdin")
			+ " nation=" + (Environment.GetEnvironmentVariable("GAME_NATION") ?? "jp") + " http_proxy=" + (Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "-"));
		Boot.Start(buildMode);
		using (var input = commands == null ? Console.In : File.OpenText(commands)) Commands.Run(input);
		return 0;
	}
}
