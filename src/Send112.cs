/*
 * Builds the protocol 112 request carrying a mail key, reward type, item index and count. Each is
 * copied as given, alongside the current user's authenticode and number, then serialized to JSON.
 */
using UnityEngine;

public class Send112 : BaseSend
{
    public int USERNUM = 0;
    public int MAIL_KEY = 0;
    public int REWARD_TYPE = 0;
    public int ITEM_INDEX = 0;
    public int COUNT = 0;
 
    public Send112(int mailKey, int rewardType, int index, int count)
    {
        PROTOCOL = 112;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MAIL_KEY = mailKey;
        REWARD_TYPE = rewardType;
        ITEM_INDEX = index;
        COUNT = count;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send112>(this);
    }
}
