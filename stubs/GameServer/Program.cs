// Stand-in for the game server: the ASP.NET Core host on 127.0.0.1 (default http://127.0.0.1:5180) with the client's endpoints.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer;

public class Program
{
	public static void Main(string[] args) => Build(args).Run();

	// Options: --urls <url> (port 0 picks a free port; read app.Urls after StartAsync), --data <serverdata.json>, --state <file>.
	public static WebApplication Build(string[] args)
	{
		var builder = WebApplication.CreateBuilder(args);
		if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5180");
		builder.WebHost.ConfigureKestrel(k => k.RequestHeaderEncodingSelector = _ => Encoding.Latin1);
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		var game = new Game(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "serverdata.json"), builder.Configuration["state"]);
		builder.Services.AddSingleton(game);
		var app = builder.Build();

		app.MapPost("/Contact.aspx", async (HttpRequest req) =>
		{
			string body = await new StreamReader(req.Body, Encoding.UTF8).ReadToEndAsync();
			var q = Packet(body);
			if (q == null) Console.WriteLine("unreadable body: " + body);
			JsonObject r;
			int user;
			lock (game)
			{
				r = q == null ? new JsonObject { ["STATUS"] = 200 } : game.Contact(q, Base(req));
				user = q == null ? 0 : game.S.Accounts.Find(a => a.Token == q["AUTHENTICODE"]?.ToString())?.Num ?? (int?)r["USERNUM"] ?? 0;
				game.Save();
			}
			Log(q?["PROTOCOL"]?.ToString(), user, r);
			return Reply(r);
		});
		// Uploads carry raw bytes and name their player in the usernum header; protocol is the number the log shows.
		void Upload(string path, string protocol, Func<int, HttpRequest, byte[], JsonObject> store) => app.MapPost(path, async (HttpRequest req) =>
		{
			int num = int.TryParse(req.Headers["usernum"], out int n) ? n : 0;
			byte[] bytes = await Body(req);
			JsonObject r;
			lock (game)
			{
				r = store(num, req, bytes);
				game.Save();
			}
			Log(protocol, num, r);
			return Reply(r);
		});
		Upload("/ImageUpload.aspx", "120", (num, req, bytes) => game.UploadMap(num, Header(req, "title"), bytes, Base(req)));
		Upload("/ProfilUpload.aspx", "132", (num, req, bytes) => game.UploadProfile(num, bytes, Base(req)));
		app.MapGet("/maps/{name}", (string name) =>
		{
			byte[] bytes;
			lock (game) bytes = int.TryParse(name.Split('.')[0], out int key) ? game.MapFile(key) : null;
			return bytes == null ? Results.NotFound() : Results.Bytes(bytes, "application/octet-stream");
		});
		app.MapGet("/images/{name}", (string name) =>
		{
			byte[] bytes;
			lock (game) bytes = game.Image(name);
			return bytes == null ? Results.NotFound() : Results.Bytes(bytes, "image/png");
		});
		return app;
	}

	static string Base(HttpRequest req) => req.Scheme + "://" + req.Host;

	static async Task<byte[]> Body(HttpRequest req)
	{
		var ms = new MemoryStream();
		await req.Body.CopyToAsync(ms);
		return ms.ToArray();
	}

	// Headers arrive as Latin-1 bytes: read them as UTF-8 when they are valid UTF-8, and undo percent-encoding
	// (.NET's HttpWebRequest refuses non-ASCII header values, so a client there has to escape them).
	static string Header(HttpRequest req, string name)
	{
		byte[] raw = Encoding.Latin1.GetBytes(req.Headers[name].ToString());
		try { return Uri.UnescapeDataString(new UTF8Encoding(false, true).GetString(raw)); }
		catch (ArgumentException) { return Encoding.Latin1.GetString(raw); }
	}

	// The body is the packet's JSON; otherwise a form whose first field value (or its base64) is JSON with a PROTOCOL.
	static JsonObject Packet(string body)
	{
		var texts = body.TrimStart().StartsWith('{') ? new[] { body } : QueryHelpers.ParseQuery(body.TrimStart('?')).SelectMany(f => f.Value).ToArray();
		foreach (string t in texts)
			foreach (string s in new[] { t, FromBase64(t) })
				try { if (s != null && JsonNode.Parse(s) is JsonObject o && o["PROTOCOL"] != null) return o; }
				catch (JsonException) { }
		return null;
	}

	static string FromBase64(string s)
	{
		try { return Encoding.UTF8.GetString(Convert.FromBase64String(s)); }
		catch (FormatException) { return null; }
	}

	static void Log(string protocol, int user, JsonObject r) =>
		Console.WriteLine($"{protocol} user={user} " + (r["STATUS"]?.GetValue<int>() != 0 ? "STATUS=" + r["STATUS"] : "RESULT=" + (r["RESULT"]?.ToString() ?? "-")));

	static IResult Reply(JsonObject r) => Results.Text(r.ToJsonString(Game.Json), "application/json; charset=utf-8");
}
