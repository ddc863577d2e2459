// Stand-in for the Google Play sign-in and achievements of Android Native: signs in the account named by GAME_PLAY_ACCOUNT.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnection
{
	public static readonly GooglePlayConnection Instance = new GooglePlayConnection();

	public string PlayerId { get; private set; }

	public static bool CheckState()
	{
		return Instance.PlayerId != null;
	}

	public void Connect(Action<bool> onResult)
	{
		string account = Environment.GetEnvironmentVariable("GAME_PLAY_ACCOUNT");
		PlayerId = string.IsNullOrEmpty(account) ? null : account;
		Debug.Log(PlayerId != null ? "Google Play: signed in as " + PlayerId : "Google Play: sign-in refused");
		onResult(PlayerId != null);
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public List<string> Achievements = new List<string>();

	/// <summary>
	/// Reports only reach this list and the log; the plugin sends them to Google Play.
	/// </summary>
	public void ReportAchievement(string id)
	{
		Achievements.Add(id);
		Debug.Log("Achievement: " + id);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Achievements: " + string.Join(", ", Achievements));
	}
}
