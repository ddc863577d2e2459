// Stand-in for Unity Ads (2.x API): plays no ad and reports every shown ad as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Ad shown: " + (placementId ?? "default"));
			showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
