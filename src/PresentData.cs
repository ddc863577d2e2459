/*
 * Defines the reward data exchanged with the server. PresentData is one mailbox entry whose raw
 * REWARD_TYPE is cast to ERewardType on request. ResponseReward copies a reward reply into a new
 * Reward, and Reward applies itself to the user data and shows itself through GiftBoxCtrl.
 */
using UnityEngine;

[System.Serializable]
public class PresentData
{
    public int MAIL_KEY;
    public string TITLE;
    public int REWARD_TYPE;
    public int ITEM_INDEX;
    public int COUNT;
    public int MAIL_TYPE;
    public string IMG_URL;

    public int USERNUM;
    public string NICKNAME;

    public ERewardType GetRewardType()
    {
        return (ERewardType)REWARD_TYPE;
    }
}

public class ResponseReward
{
    public int REWARD_TYPE;
    public int INDEX;
    public int COUNT;

    public Reward ConvertRewardData()
    {
        Reward retReward = new Reward();
        retReward._rewardType = REWARD_TYPE;
        retReward._index = INDEX;
        retReward._count = COUNT;

        if (retReward == null)
        {
            Debug.Log("요게널이다");
        }

        return retReward;
    }
}

public class Reward
{
    public int _rewardType;
    public int _index;
    public int _count;

    /// <summary>
    /// This overload only shows the message and passes confirm on, and unlike the other two it does
    /// not call ApplyReward.
    /// </summary>
    public void ShowGUI(System.Action confirm)
    {
        GiftBoxCtrl.ShowMessage(_index, (ERewardType)_rewardType, _count, false, confirm, null);
    }

    public void ShowGUI(bool isRandomBox)
    {
        ApplyReward();
        GiftBoxCtrl.ShowMessage(_index, (ERewardType)_rewardType, _count, isRandomBox, null, null);
    }

    public void ShowGUI()
    {
        ApplyReward();
        GiftBoxCtrl.ShowMessage(_index, (ERewardType)_rewardType, _count, false, null, null);
    }

    /// <summary>
    /// Casts the stored int to ERewardType without any range check. Types outside the three listed
    /// cases change nothing and are only logged.
    /// </summary>
    public void ApplyReward()
    {
        switch ((ERewardType)_rewardType)
        {
            case ERewardType.HEART:
            case ERewardType.COIN:
            case ERewardType.ITEM:
                UserDataCtrl.Instance.AddHeart(_count);
                break;
            default:
                D.Log("Unvalued Reward : index " + _index + ", type" + (ERewardType)_rewardType);
                break;
        }
    }
}
