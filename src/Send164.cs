/*
 * Builds the protocol 164 request carrying one map key plus the current user's authenticode and
 * number, serialized to JSON.
 */
using UnityEngine;

public class Send164 : BaseSend
{
    public int USERNUM = 0;
    public int MAP_KEY = 0;

    public Send164(int mapKey)
    {
        PROTOCOL =  164;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MAP_KEY = mapKey;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send164>(this);
    }
}
