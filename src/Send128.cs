/*
 * Builds the protocol 128 request from a mode, a stage level and a user map key. Each value is
 * copied unchanged alongside the current authenticode and user number, then serialized to JSON.
 */
using UnityEngine;

public class Send128 : BaseSend
{
    public int USERNUM = 0;
    public int MODE_INFO = 0;
    public int STAGE_LEVEL = 0;
    public int MAP_KEY = 0;

    public Send128(int modeInfo, int stageLevel, int userMapKey)
    {
        PROTOCOL = 128;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MODE_INFO = modeInfo;
        STAGE_LEVEL = stageLevel;
        MAP_KEY = userMapKey;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send128>(this);
    }
}
