/*
 * Builds the protocol 122 request with a rating, a user map key and a text argument stored as
 * TITLE. It adds the caller's authenticode and user number.
 */
using UnityEngine;

public class Send122 : BaseSend
{
    public int USERNUM = 0;
    public int RATE = 0;
    public int MAP_KEY = 0;
    public string TITLE = null;

    public Send122(int rate, int userMapKey, string review)
    {
        PROTOCOL = 122;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        RATE = rate;
        MAP_KEY = userMapKey;
        TITLE = review;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send122>(this);
    }
}
