/*
 * Holds a player's serialized account state: profile, coins and hearts, timers, membership and
 * display flags, trophy count, and per-world progress arrays.
 */
using UnityEngine;

[System.Serializable]
public class UserData
{
    public string _nickname;
    public int _coin;
    public int _heart;
    public int _heartRemainTime;
    public int _presentRemainTime;
    public int _lastClearLevel;
    public string _profile_URL;

    public int _showStater;
    public int _showBigSale;
    public int _memberType;
    public int _chargeType;
    public int _themaAllOpen;
    public int _adsClose;
    public string _nara;

    public int _freeHeartTime;

    public int _myTrophy;

    public WorldMapProcessInfo[] _worldProcessInfoArr;
    public PassLevelIndex[] _openWorldArr;
}
