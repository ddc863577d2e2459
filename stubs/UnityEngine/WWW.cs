// Stand-in for Unity's WWW: a real HTTP request (GET, or POST with a body) through HttpClient, which honours http_proxy.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = true });
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		readonly int frame = EngineLoop.FrameCount;
		Texture2D tex;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
			task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (var res = await http.SendAsync(req, cancel.Token))
				{
					bytes = await res.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (HttpRequestException e) { error = "Cannot connect to destination host: " + e.Message; }
			catch (Exception e) { error = e.Message; }
		}

		// As in Unity, never done in the frame that made it. The frame loop does not sleep: the first later poll gives the reply up to
		// 5 s of real time (so a reply lands on the same game frame however busy the machine is), later polls 20 ms each; a game
		// timeout still spans real seconds.
		bool polled;
		public bool isDone
		{
			get
			{
				if (EngineLoop.FrameCount == frame) return false;
				bool done = task.Wait(polled ? 20 : 5000); polled = true; return done;
			}
		}
		public override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(bytes ?? new byte[0]); }
				return tex;
			}
		}

		public void Dispose() { cancel.Cancel(); }
	}
}
