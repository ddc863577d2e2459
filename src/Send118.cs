/*
 * Builds the protocol 118 request from eight values: mode, clear result, clear level, map key,
 * play time, nickname, trophy count and world. It adds the current user's authenticode and number
 * and serializes the object to JSON.
 */
using UnityEngine;

public class Send118 : BaseSend
{
    public int USERNUM = 0;
    public int MODE_INFO = 0;
    public int CLEAR_INFO = 0;
    public int CLEAR_LEVEL = 0;
    public int MAP_KEY = 0;
    public int PLAY_TIME = 0;
    public string NICKNAME = null;
    public int CLEAR_TROPY = 0;
    public int WORLD = 0;

    public Send118(int modeInfo, int clearInfo, int clearLevel, int mapKey, int playTime, string nickname, int trophyCount, int enterWorld)
    {
        PROTOCOL = 118;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        MODE_INFO = modeInfo;
        CLEAR_INFO = clearInfo;
        CLEAR_LEVEL = clearLevel;
        MAP_KEY = mapKey;
        PLAY_TIME = playTime;
        NICKNAME = nickname;
        // trophyCount is stored in CLEAR_TROPY and enterWorld in WORLD. The other arguments map to
        // fields of matching names.
        CLEAR_TROPY = trophyCount;
        WORLD = enterWorld;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send118>(this);
    }
}
