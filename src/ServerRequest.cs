/*
 * Declares the calls the game makes to its server; most hand back their reply only through a
 * complete delegate, so callers carry on inside that callback. A concrete subclass must fill in
 * every abstract member. Awake puts whichever such object woke last into the static _instance and
 * then runs init. The rest of the game reaches the server only through _instance, which stays null
 * until one of these objects has woken.
 */
using UnityEngine;
using System;

// Base of the class that talks to the game server; the live one is _instance.
public abstract class ServerRequest : MonoBehaviour
{
	public enum AdRewardType { ACCELERATION_HINT = 3 }
	public enum GetHeartType { HINT = 2 }

	public static ServerRequest _instance;

	/// <summary>
	/// Virtual so a subclass can add to it; an override has to call this base, or _instance is
	/// never set and init never runs.
	/// </summary>
	protected virtual void Awake()
	{
		_instance = this;
		init();
	}

	/// <summary>
	/// Always reports the Android client type (AOS, 2), whatever the device.
	/// </summary>
	protected EClientType getClientType()
	{
		return EClientType.AOS;
	}

	public abstract bool init();
	public abstract bool isEnableRequest();
	public abstract void requestConnection(Action<object> complete);
	public abstract void connection(Action<object> complete);
	public abstract void requestNickName(string nickname, Action<object> complete);
	public abstract void requestRefreshUserData(Action<object> complete);
	public abstract void requestChargeHeart(Action<object> complete);
	public abstract void requestGetPresent(Action<object> complete);
	public abstract void requestMailList(Action<object> complete);
	public abstract void requestGetPresentReward(int mailKey, int rewardType, int index, int count, Action<object> complete);
	/// <summary>
	/// Callbacks of type Action&lt;object, int&gt; pass an int as well as the reply object;
	/// requestStageClear and requestReviewList use them too.
	/// </summary>
	public abstract void requestMainStageClear(int clearInfo, int clearLevel, int clearTime, int enterWorld, Action<object, int> complete);
	public abstract void requestStageClear(int modeInfo, int clearInfo, int clearLevel, int mapKey, int clearTime, int trophyCount, int enterWorld, Action<object, int> complete);
	public abstract void requestUploadUserMap(string maptitle, byte[] binary, Action<object> complete);
	public abstract void requestUploadUserImage(byte[] binary, Action<object> complete);
	public abstract void requestUserMapList(int searchType, string searchName, Action<object> complete);
	public abstract void requestGradeRating(int rate, int userMapkey, string review, Action<object> complete);
	public abstract void requestStageEnter(int modeInfo, int stageLevel, int userMapKey, Action<object> complete);
	/// <summary>
	/// Purchaser passes the store receipt as paymentInfo, and SpeedUpBtn passes eWealthType.VITA,
	/// index 0 and "0".
	/// </summary>
	public abstract void requestPurchaseWealth(int buyType, int buyIndex, string paymentInfo, Action<object> complete);
	/// <summary>
	/// BirdBehaviour calls this when the bird is tapped and applies the bird's reward inside the
	/// callback.
	/// </summary>
	public abstract void requestBirdReward(Action<object> complete);
	public abstract void requestAdsReward(int adsIndex, Action<object> complete);
	public abstract void requestAttendance(Action<object> complete);
	public abstract void requestMOBIBetaUserAthentificate(string adid, int info, Action<object> complete);
	public abstract void requestProfileInfo(int usernum, Action<object> complete);
	public abstract void requestAssignTodayComment(string comment, Action<object> complete);
	public abstract void requestSendHeart(int friendUsernum, string message, Action<object> complete);
	public abstract void requestTodayRecommendLevel(Action<object> complete);
	public abstract void requestEventList(Action<object> complete);
	public abstract void requestCouponReward(string serialNum, Action<object> complete);
	public abstract void requestRecommenderReward(string nickname, Action<object> complete);
	public abstract void requestChallengeList(Action<object> complete);
	public abstract void requestChallengeDelete(int challengeKey, Action<object> complete);
	public abstract void requestChallengeReward(int challengeKey, Action<object> complete);
	public abstract void requestReviewList(int mapKey, Action<object, int> complete);
	public abstract void requestSetNationInfo(string nationCode, Action<object> complete);
	public abstract void requestGetUserTrophyInfo(Action<object> complete);
	public abstract void requestGetNationTrophyInfo(Action<object> complete);
	public abstract void requestZaldevikRewardPoint(string nickname, string phoneNumber, Action<object> complete);
	public abstract void requestGetTrophyWinnerArr(Action<object> complete);
}
