// Stand-in for the AppLovin ad wrapper: plays no ad and reports it watched.
using System;
using UnityEngine;

public static class AppLovinManager
{
	public static void Show(Action onComplete)
	{
		Debug.Log("AppLovin ad shown");
		onComplete();
	}
}
