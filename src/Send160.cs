/*
 * Builds the protocol 160 request. The challengeKey argument is stored in MISSION_KEY, next to the
 * current user's authenticode and number.
 */
using UnityEngine;

public class Send160 : BaseSend
{
    public int USERNUM = 0;
    public int MISSION_KEY = 0;

    public Send160(int challengeKey)
    {
        PROTOCOL = 160;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MISSION_KEY = challengeKey;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send160>(this);
    }
}
