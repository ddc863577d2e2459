// Plays the game from the start as a player would: the server stand-in in this process on a free port, the host as a child process fed typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

public sealed class GameRun
{
	public string Output, Prefs, Error;
	public List<string> Shows = new List<string>();

	public sealed class Server : IAsyncDisposable
	{
		WebApplication app;
		public string Url;
		// The protocol number of every request, in order (the path for uploads).
		public readonly List<string> Requests = new List<string>();
		// Stops the server (every connection from then on is dropped unanswered) once it holds for the requests so far.
		public Func<List<string>, bool> StopWhen = r => false;
		bool stopped;
		// The server's state (accounts, maps, winners), for a test to seed what would take long to play.
		public GameServer.Game Game { get { return app.Services.GetRequiredService<GameServer.Game>(); } }

		// edit changes the copy of the server's data file (e.g. to ask for another login reply).
		public static async Task<Server> Start(Func<string, string> edit = null)
		{
			// An edited copy stays beside the original, whose images/ and maps/ it names.
			string data = Path.Combine(AppContext.BaseDirectory, "serverdata.json");
			if (edit != null)
			{
				string text = edit(File.ReadAllText(data));
				File.WriteAllText(data = Path.Combine(AppContext.BaseDirectory, "serverdata-" + Guid.NewGuid().ToString("N") + ".json"), text);
			}
			var s = new Server { app = GameServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--data", data }) };
			s.app.Use(async (HttpContext ctx, Func<Task> next) =>
			{
				ctx.Request.EnableBuffering();
				string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8, false, 1024, true).ReadToEndAsync();
				ctx.Request.Body.Position = 0;
				var m = Regex.Match(body, "\"PROTOCOL\"\\s*:\\s*\"?(\\d+)");
				lock (s.Requests) { s.Requests.Add(m.Success ? m.Groups[1].Value : ctx.Request.Path.Value); s.stopped |= s.StopWhen(s.Requests); }
				if (s.stopped) ctx.Abort();
				else await next();
			});
			await s.app.StartAsync();
			s.Url = s.app.Urls.First();
			return s;
		}

		public ValueTask DisposeAsync() { return app.DisposeAsync(); }
	}

	// A server data file without the preset maps, for jobs that count maps, missions or players.
	public static string NoPresetMaps(string data) { return data.Replace("\"presetMaps\": [", "\"presetMapsOff\": ["); }
	// ... and one without events, for jobs that go straight from the title to play.
	public static string NoEvents(string data) { return data.Replace("\"events\": [", "\"eventsOff\": ["); }

	public static string NewFolder() { return Directory.CreateTempSubdirectory("game").FullName; }

	// A proxy address where nothing answers: the server is stopped.
	public static string NoServer()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return "http://127.0.0.1:" + port;
	}

	// Runs `dotnet Host.dll --mode <mode> --data <data>` with http_proxy at the server and the commands on standard input.
	public static GameRun Play(string proxy, string mode, string data, params string[] commands) { return Play(null, proxy, mode, data, commands); }

	// env: settings for the game's process (e.g. GAME_PLAY_ACCOUNT, GAME_GALLERY_IMAGE).
	public static GameRun Play(IDictionary<string, string> env, string proxy, string mode, string data, params string[] commands)
	{
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8 };
		foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--mode", mode, "--data", data }) psi.ArgumentList.Add(a);
		psi.Environment["http_proxy"] = psi.Environment["HTTP_PROXY"] = proxy;
		foreach (var k in new[] { "no_proxy", "NO_PROXY", "GAME_PLAY_ACCOUNT", "GAME_NATION" }) psi.Environment.Remove(k);
		foreach (var e in env ?? new Dictionary<string, string>()) psi.Environment[e.Key] = e.Value;
		using (var p = Process.Start(psi))
		{
			var output = p.StandardOutput.ReadToEndAsync();
			var error = p.StandardError.ReadToEndAsync();
			foreach (var c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("the host did not finish"); }
			var run = new GameRun { Output = output.Result, Error = error.Result };
			string prefs = Path.Combine(data, "PlayerPrefs.txt");
			run.Prefs = File.Exists(prefs) ? File.ReadAllText(prefs) : "";
			string show = null;
			foreach (var line in run.Output.Split('\n').Select(l => l.TrimEnd('\r')))
			{
				if (line.StartsWith("> ")) { if (show != null) run.Shows.Add(show); show = line == "> show" ? "" : null; }
				else if (show != null) show += line + "\n";
			}
			if (show != null) run.Shows.Add(show);
			if (p.ExitCode != 0) throw new Exception("host exit code " + p.ExitCode + "\n" + error.Result);
			return run;
		}
	}

	// The title's nickname box: type the name, press the sign-up button (it passes the Text that holds the name).
	public static string[] SignUp(string name)
	{
		return new[] { "type TitleSceneCtrl._nicknameText " + name, "click TitleSceneCtrl.RequestSignNickname TitleSceneCtrl._nicknameText", "wait 1" };
	}
}
