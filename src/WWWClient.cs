using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// Posts the request JSON to the game server and reports the reply through onDone, onFail or,
// after a timeout, onDisposed.
public class WWWClient
{
	public Action<WWW> onDone;
	public Action<WWW> onFail;
	public Action onDisposed;
	public bool enableRequest = true;

	private MonoBehaviour _owner;
	private string _url;
	private float _timeOut = 9f;

	public WWWClient(MonoBehaviour owner, string url)
	{
		_owner = owner;
		_url = url;
	}

	public void RequestEncoding(string json)
	{
		RequestEncoding(json, false);
	}

	// The body is plain UTF-8 JSON whether or not the caller asks for encryption.
	public void RequestEncoding(string json, bool isEncrypt)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		WWW www = new WWW(_url, Encoding.UTF8.GetBytes(json), headers);
		_owner.StartCoroutine(WaitResponse(www, onDone));
	}

	// onDone is taken when the request is sent, so a later request cannot take over this reply.
	private IEnumerator WaitResponse(WWW www, Action<WWW> done)
	{
		enableRequest = false;
		float time = 0f;
		while (!www.isDone)
		{
			time += Time.deltaTime;
			if (time >= _timeOut)
			{
				enableRequest = true;
				WWWDisposer.Instance.AddWWWToDispose(www);
				if (onDisposed != null)
					onDisposed();
				yield break;
			}
			yield return null;
		}
		enableRequest = true;

		if (!string.IsNullOrEmpty(www.error))
		{
			if (onFail != null)
				onFail(www);
		}
		else if (done != null)
		{
			done(www);
		}
	}
}
