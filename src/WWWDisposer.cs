/*
 * WWWClient hands over each request that has timed out; a coroutine on this object waits until
 * that request completes and only then disposes it.
 */
using UnityEngine;
using System.Collections;

// Keeps timed-out requests until they finish, then disposes them.
public class WWWDisposer : MonoBehaviour
{
	private static WWWDisposer _instance;

	public static WWWDisposer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(WWWDisposer)) as WWWDisposer;
			}
			return _instance;
		}
	}

	public void AddWWWToDispose(WWW www)
	{
		StartCoroutine(DisposeWhenDone(www));
	}

	private IEnumerator DisposeWhenDone(WWW www)
	{
		yield return www;
		www.Dispose();
	}
}
