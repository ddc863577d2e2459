/*
 * Builds the protocol 162 request. The challengeKey argument is stored in MISSION_KEY, next to the
 * current user's authenticode and number.
 */
using UnityEngine;

public class Send162 : BaseSend
{
    public int USERNUM = 0;
    public int MISSION_KEY = 0;

    public Send162(int challengeKey)
    {
        PROTOCOL = 162;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MISSION_KEY = challengeKey;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send162>(this);
    }
}
