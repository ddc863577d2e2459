using UnityEngine;
using System;

// Google Play sign-in and achievements. GID is the signed-in player's id, which the server
// request uses as the user key; it stays empty for a guest.
public class PlayServiceManager : MonoBehaviour
{
	private static PlayServiceManager _instance;

	public static PlayServiceManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PlayServiceManager)) as PlayServiceManager;
			}
			return _instance;
		}
	}

	public string GID;

	// complete runs whether or not the sign-in succeeds.
	public void Init(Action complete)
	{
		GooglePlayConnection.Instance.Connect((isSignedIn) => {
			if (isSignedIn)
			{
				GID = GooglePlayConnection.Instance.PlayerId;
			}
			if (complete != null)
				complete();
		});
	}

	public static void reportAchievement(string achievementId)
	{
		GooglePlayManager.Instance.ReportAchievement(achievementId);
	}
}
