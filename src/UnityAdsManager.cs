/*
 * Shows rewarded Unity Ads and grants a reward once an ad finishes. Callers use the static Init
 * and ShowAds methods, which reach a scene object that is found on first use. ShowUnityAds stores
 * the reward mode and the completion action, and OnShowResult, the ad's result callback, later
 * reads them through SelectReward. Only a Finished result leads to a reward, while failed or
 * skipped ads are just logged. Heart, coin and continue rewards ask the server and then show a
 * fixed reward, while gift, hint and attendance run the stored action.
 */
using UnityEngine;


public class UnityAdsManager : MonoBehaviour
{
    public enum ADREWARD
    {
        HEART,
        COIN,
        CONTINUE,
        GIFT,
        HINT,
        ATTENDANCE,
    }
    
    /// <summary>
    /// Both values are held from ShowUnityAds until the ad's result arrives; another ShowAds that
    /// starts an ad before then replaces them.
    /// </summary>
    System.Action completeAction;
    ADREWARD adRewardMode;
    
    private string AppID = "YOUR_UNITY_ADS_GAME_ID";

    private static UnityAdsManager _instance = null;
    private static UnityAdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(UnityAdsManager)) as UnityAdsManager;
            }
            return _instance;
        }
    }


    public static void Init()
    {
        Instance.Initialize();

    }



    /// <summary>
    /// The completion action is used only by GIFT, HINT and ATTENDANCE; the other modes ignore it.
    /// </summary>
    public static void ShowAds(UnityAdsManager.ADREWARD rewardMode, System.Action complete)
    {
        Instance.ShowUnityAds(rewardMode, complete);
    }

    public static void ShowAds(UnityAdsManager.ADREWARD rewardMode)
    {
        Instance.ShowUnityAds(rewardMode, null);
    }

    private void Initialize()
    {
        UnityEngine.Advertisements.Advertisement.Initialize(AppID, false);
        D.Log("Initialize advertisement");
    }

    private void ShowUnityAds(UnityAdsManager.ADREWARD rewardMode, System.Action complete)
    {
        // When no ad is ready, nothing is stored and the completion action is never called, so the
        // caller gets no result at all.
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {   
            completeAction = complete;      //광고 보고난후 실행할수 있게 만든 Action
            adRewardMode = rewardMode;

            D.Log("Advertisement.isReady()");
            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = OnShowResult;
            // A null placement id shows the default placement; the result arrives later through
            // OnShowResult.
            UnityEngine.Advertisements.Advertisement.Show(null, options);
        }
        else
        {
            D.Log("Advertisement.isNotReady()");
        }
    }


    void OnShowResult(UnityEngine.Advertisements.ShowResult ret)
    {
        switch (ret)
        {
            case UnityEngine.Advertisements.ShowResult.Failed:
                D.Log("Failed see advertisement"); // Failed
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                D.Log("Skipped see advertisement"); //Skipped
                break;
            case UnityEngine.Advertisements.ShowResult.Finished:
                SelectReward();
                break;
        }
    }

    void SelectReward()
    {
        switch (adRewardMode)
        {
            // HEART and CONTINUE both show 2 hearts after the server replies, and COIN shows 40
            // coins; the server's response object is not read.
            case ADREWARD.HEART:
                ServerRequest._instance.requestAdsReward((int)ADREWARD.HEART, (obj) =>
                {
                    Reward reward = new Reward();
                    reward._rewardType = REWARD.HEART;
                    reward._count = 2;
                    reward.ShowGUI();
                });
                break;
            case ADREWARD.COIN:
                ServerRequest._instance.requestAdsReward((int)ADREWARD.COIN, (obj) =>
                {
                    Reward reward = new Reward();
                    reward._rewardType = REWARD.COIN;
                    reward._count = 40;
                    reward.ShowGUI();
                });
                break;
            case ADREWARD.CONTINUE:
                ServerRequest._instance.requestAdsReward((int)ADREWARD.CONTINUE, (obj) =>
                {
                    Reward reward = new Reward();
                    reward._rewardType = REWARD.HEART;
                    reward._count = 2;
                    reward.ShowGUI();
                });
                break;
            case ADREWARD.GIFT:
                // GIFT makes no server request, so its action runs at once.
                if(completeAction != null)
                    completeAction();
                break;
            case ADREWARD.HINT:
                // HINT and ATTENDANCE pass the server's ad indices 3 and 4, not their ordinals:
                // GIFT never reaches the server, so the server's numbering skips it.
                ServerRequest._instance.requestAdsReward((int)ServerRequest.AdRewardType.ACCELERATION_HINT, (obj) =>
                {
                    if (completeAction != null) completeAction();
                });
                break;
            case ADREWARD.ATTENDANCE:
                ServerRequest._instance.requestAdsReward(4, (obj) =>
                {
                    if (completeAction != null) completeAction();
                });
                break;
        }
     
    }


}
