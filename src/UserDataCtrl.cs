/*
 * Holds the signed-in player's state as a scene-wide singleton: a UserData record handed in
 * through ApplyUserData, mail sorted into five per-type lists, user maps, challenge missions, and
 * login values kept in static fields or PlayerPrefs. Callers reach it through Instance, which
 * Awake sets, so instance members are only reachable after that object has awoken. World progress
 * is read and advanced through the entries of _worldProcessInfoArr, where ITEM_INDEX picks a world
 * (0 for ONE through 4 for FIVE) and ITEM_COUNT holds the highest opened stage of that world.
 * Countdowns for hearts, presents, free hearts and challenges are refreshed once a second by
 * coroutines that measure time with the nested server-adjusted clock rather than the device clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UserDataCtrl : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the most recently awakened component, and null before any has awoken;
    /// callers dereference it without a check.
    /// </summary>
    public static UserDataCtrl Instance = null;

    /// <summary>
    /// These login values are static and live only in memory for the life of the process, unlike
    /// the user key, which getUser_key and setUser_key keep in PlayerPrefs.
    /// </summary>
    static string _authenticode;
    static int _usernum;
    static string _registerID;

    /// <summary>
    /// The player's record that most instance methods dereference; ApplyUserData swaps the whole
    /// reference, so anything holding the old record stops seeing later changes.
    /// </summary>
    [SerializeField]
    UserData _userData;
    public List<string> _editStageKeyList = new List<string>();

    public List<PresentData> _mailDataList = new List<PresentData> ();
    public List<PresentData> _userGiftMailList = new List<PresentData> ();
    public List<PresentData> _birdMailList = new List<PresentData> ();
    public List<PresentData> _usermapMailList = new List<PresentData> ();
    public List<PresentData> _weeklyMailList = new List<PresentData> ();
    public List<PresentData> _operaterMailList = new List<PresentData> ();

    public List<UserMapData> _userMapList = new List<UserMapData> ();
    public List<StageSocialInfo> _stageSocialInfoList = new List<StageSocialInfo> ();

    public List<ThemaData> _themaDataList = new List<ThemaData> ();

    public List<ChallengeMission> _challengeMissionList = new List<ChallengeMission> ();
    /// <summary>
    /// Parallel to _challengeMissionList: SetChallengeList fills both in the same order, so index i
    /// here is the remaining seconds of mission i, and ChallengeTimeUpdate counts these values down
    /// in place.
    /// </summary>
    public List<int> _challengeTime = new List< int > ();

    public string adid;

    void Awake()
    {
        Instance = this;
    }

    public static string getUser_key()
    {
        // Starting from an empty string means the result is never null; it is empty when no key
        // has been saved.
        string userkey = string.Empty;

        if (PlayerPrefs.HasKey ("ACCOUNT_USERKEY")) {
            userkey = PlayerPrefs.GetString ("ACCOUNT_USERKEY");
        }

        return userkey;
    }

    public static void setUser_key(string userkey)
    {
        // A null or empty key does more than remove the account key: DeleteAll wipes every
        // PlayerPrefs entry the game has stored.
        if (!string.IsNullOrEmpty(userkey)) {
            PlayerPrefs.SetString ("ACCOUNT_USERKEY",userkey);
        } else {
            PlayerPrefs.DeleteKey ("ACCOUNT_USERKEY");
            PlayerPrefs.DeleteAll();
        }
    }

    public static void setAuthenticode(string authenticode)
    {
        _authenticode = authenticode;
    }

    public static string getAuthenticode()
    {
        return _authenticode;
    }

    public static void setUserNum(int usernum)
    {
        _usernum = usernum;
    }

    public static int getUserNum()
    {
        return _usernum;
    }

    public static void setRegisterID(string id)
    {
        _registerID = id;
    }

    public static string getRegisterID()
    {
        return _registerID;
    }

    public void setNationCode(string nationCode)
    {
        _userData._nara = nationCode;
    }

    public string getNationCode()
    {
        return _userData._nara;
    }

    public void setProfileURL(string url)
    {
        _userData._profile_URL = url;
    }

    public string getProfileURL()
    {
        return _userData._profile_URL;
    }

    public bool IsShowStarter()
    {
        // Only the exact value 1 counts; 0, 2 or any other value returns false.
        if (_userData._showStater == 1) {
            return true;
        }
        return false;
    }

    public int getMemberType() {
        return _userData._memberType;
    }

    public bool IsFirstPurchase()
    {
        // Only a charge type of 0 means no purchase yet; any other value returns false.
        if (_userData._chargeType == 0) {
            return true;
        }

        return false;
    }

    public void ApplyUserData(UserData userdata)
    {
        // After the swap, the free-heart countdown is restarted so it follows the new record's
        // _freeHeartTime instead of the old one.
        _userData = userdata;

        checkFreeHeartTime ();
    }

    public bool IsThemaAllOpen()
    {
        if (_userData._themaAllOpen == 1) {
            return true;
        }

        return false;
    }

    public bool IsShowAdsBtn()
    {
        // The flag is inverted: 0 means the ad button is shown, any other value hides it.
        if (_userData._adsClose == 0) {
            return true;
        }

        return false;
    }

    public void SetChallengeList(ChallengeMission[] challengeArray)
    {
        // Both lists are cleared together so their indexes stay aligned; a null array throws at
        // Length after the clear, leaving both empty.
        _challengeMissionList.Clear ();
        _challengeTime.Clear ();

        for (int i = 0; i < challengeArray.Length; i++) {
            _challengeMissionList.Add (challengeArray [i]);
            _challengeTime.Add (challengeArray [i].REMAIN_TIME);
        }

        // Restarted after the lists are rebuilt so the single countdown loop ticks the new times.
        checkChallengeTime ();
    }

    public int GetChallengeCount()
    {
        return _challengeMissionList.Count;
    }

    public List<ChallengeMission> GetChallengeList()
    {
        return _challengeMissionList;
    }

    public int GetChallengeTime(int index)
    {
        // Reads the countdown by mission position; an index outside the list throws
        // ArgumentOutOfRangeException.
        return _challengeTime [index];
    }

    public void AddHeart(int count) {
        // No sign or upper-bound check, so a negative count lowers the balance and can take it
        // below zero.
        _userData._heart += count;
    }

    public bool ChkHeart(int count) {
        // Read-only check with the same rule PaymentHeart uses: with 3 hearts, a count of 5 gives
        // -2 and returns false, while a count of 3 gives 0 and passes.
        if ((_userData._heart - count ) < 0) {
            D.Log("Not enough Heart.");
            return false;
        } 

        return true;
    }

    public bool PaymentHeart(int count) {
        // A balance below count is refused and left as it is, so it never goes negative.
        if (_userData._heart < count) {
            D.Log("Not enough Heart.");
            return false;
        } 

        print ("asdfasdfasdf");
        // Spending the whole balance is allowed: 5 hearts and a count of 5 leave exactly 0.
        _userData._heart -= count;

        return true;
    }

    public int GetHeart() {
        return _userData._heart;
    }

    public void SetHeartRemainTime(int remainTime) {
        _userData._heartRemainTime = remainTime;
    }

    public int GetPresentRemainTime()
    {
        return _userData._presentRemainTime;
    }

    public int GetTrophy()
    {
        return _userData._myTrophy;
    }

    public void AddTrophy(int trophyCount)
    {
        _userData._myTrophy += trophyCount;
    }

    public void SetPresentRemainTime(int remainTime) {
        _userData._presentRemainTime = remainTime;
    }

    public string GetNickname() {
        return _userData._nickname;
    }

    public int GetClearStageIndex() {
        return _userData._lastClearLevel;
    }

    #region localStage Process

    /// <summary>
    /// 유저 월드 오픈여부 체크
    /// </summary>
    /// <returns>The is open user world.</returns>
    public bool IsOpenUserWorld() {
        // Looks for world ONE's entry with more than 29 opened stages; 29 returns false and 30
        // returns true, and 30 is GetMaxStage's value for world ONE. With no such entry, the
        // result is false.
        for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
            if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0 && _userData._worldProcessInfoArr[i].ITEM_COUNT > 29 ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 월드 오픈여부 체크
    /// </summary>
    /// <returns><c>true</c>, if is open world was ised, <c>false</c> otherwise.</returns>
    /// <param name="currWorld">Curr world.</param>
    public bool IsOpenWorld(CURRWORLD currWorld) {
        // World ONE is always open; each other world counts as open as soon as any entry with its
        // ITEM_INDEX exists, whatever its ITEM_COUNT is.
        switch (currWorld) {
        case CURRWORLD.ONE :
            return true;

        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    return true;
                }
            }
            break;

        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    return true;
                }
            }
            break;

        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    return true;
                }
            }
            break;

        case CURRWORLD.FIVE:
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    return true;
                }
            }
            break;
        }

        return false;
    }

    /// <summary>
    /// 스테이지 오픈여부 체크
    /// </summary>
    /// <returns><c>true</c>, if is open stage was ised, <c>false</c> otherwise.</returns>
    /// <param name="currWorld">Curr world.</param>
    /// <param name="currStage">Curr stage.</param>
    public bool IsOpenStage(CURRWORLD currWorld, int currStage) {//유저가 현재 플레이하고 있는 스테이지
        // Only the first entry with the matching ITEM_INDEX decides: with ITEM_COUNT 5, stages 1
        // to 5 are open and stage 6 is not. A world with no entry falls through to false.
        switch (currWorld) {
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    print ("isopen : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    print ("isopen : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    print ("isopen : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    print ("isopen : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FIVE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    print ("isopen : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        }
        return false;
    }

    /// <param name="currWorld">Curr world.</param>
    /// <param name="currStage">Curr stage.</param>
    public void IncreaseLocalStageIndex(CURRWORLD currWorld, int currStage) {
        // Advances by exactly one stage, and only when currStage is beyond the stored count: with
        // count 5, currStage 6 makes it 6, currStage 8 also makes it only 6, and currStage 5 or
        // lower leaves it unchanged. The loops do not break, so every entry with the matching
        // ITEM_INDEX is checked and may be raised.
        switch (currWorld) {
        
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    print ("increase1 : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        print ("increase : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                        _userData._worldProcessInfoArr [i].ITEM_COUNT++;
                    }
                }
            }
            break;
        case CURRWORLD.TWO :

            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    print ("increase1 : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        print ("increase : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                        _userData._worldProcessInfoArr [i].ITEM_COUNT++;
                    }
                }
            }
            break;
        case CURRWORLD.THR :

            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    print ("increase1 : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        print ("increase : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                        _userData._worldProcessInfoArr [i].ITEM_COUNT++;
                    }
                }
            }
            break;
        case CURRWORLD.FOUR :

            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    print ("increase1 : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        print ("increase : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                        _userData._worldProcessInfoArr [i].ITEM_COUNT++;
                    }
                }
            }
            break;
        case CURRWORLD.FIVE :

            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    print ("increase1 : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                    if (currStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        print ("increase : "  + currStage + " // " + _userData._worldProcessInfoArr [i].ITEM_COUNT);
                        _userData._worldProcessInfoArr [i].ITEM_COUNT++;
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// 스테이지 클리어 여부 체크.
    /// </summary>
    /// <returns><c>true</c>, if is clear stage was ised, <c>false</c> otherwise.</returns>
    /// <param name="currWorld">Curr world.</param>
    /// <param name="currStage">Curr stage.</param>
    public bool IsClearStage(CURRWORLD currWorld, int currStage) {
        // Uses a strict comparison, unlike IsOpenStage: with ITEM_COUNT 5, stages 1 to 4 count as
        // cleared, and stage 5 is open but not cleared.
        switch (currWorld) {
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    if (currStage < _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    if (currStage < _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    if (currStage < _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    if (currStage < _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FIVE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    if (currStage < _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// 월드 클리어 여부 체크
    /// </summary>
    /// <returns><c>true</c>, if is clear world was ised, <c>false</c> otherwise.</returns>
    /// <param name="currWorld">Curr world.</param>
    public bool IsClearWorld(CURRWORLD currWorld) {
        // Each case compares the world's fixed stage total from GetMaxStage with the first
        // matching entry's count; for world TWO, a count of 20 or more is cleared and 19 is not. A
        // world without an entry returns false.
        print (GetMaxStage (currWorld));
        switch (currWorld) {
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    if (GetMaxStage (currWorld) <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    if (GetMaxStage (currWorld) <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    if (GetMaxStage (currWorld) <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    if (GetMaxStage (currWorld) <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        case CURRWORLD.FIVE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    if (GetMaxStage (currWorld) <= _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        return true;
                    } else {
                        return false;
                    }
                }
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// 월드의 마지막 스테이지 번호 얻기
    /// </summary>
    /// <returns>The max stage.</returns>
    /// <param name="world">World.</param>
    public int GetMaxStage(CURRWORLD world) {
        // The stage totals are fixed here (30, 20, 20, 20, 10), and any other enum value leaves 0.
        // With 0, IsClearWorld would treat any existing entry as cleared.
        int max = 0;

        switch (world) {
        case CURRWORLD.ONE :
            max = 30;
            break;
        case CURRWORLD.TWO :
            max = 20;
            break;
        case CURRWORLD.THR :
            max = 20;
            break;
        case CURRWORLD.FOUR :
            max = 20;
            break;
        case CURRWORLD.FIVE :
            max = 10;
            break;
        }

        return max;
    }

    /// <summary>
    /// 개방된 스테이지 얻기
    /// </summary>
    /// <returns>The open stage.</returns>
    /// <param name="currWorld">Curr world.</param>
    public int GetOpenStage(CURRWORLD currWorld) {
        // Returns the first matching entry's count, or 0 when the world has no entry, which looks
        // the same as a world with nothing opened.
        switch (currWorld) {
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    return _userData._worldProcessInfoArr [i].ITEM_COUNT;
                }
            }
            break;
        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    return _userData._worldProcessInfoArr [i].ITEM_COUNT;
                }
            }
            break;
        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    return _userData._worldProcessInfoArr [i].ITEM_COUNT;
                }
            }
            break;
        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    return _userData._worldProcessInfoArr [i].ITEM_COUNT;
                }
            }
            break;
        case CURRWORLD.FIVE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    return _userData._worldProcessInfoArr [i].ITEM_COUNT;
                }
            }
            break;
        }

        return 0;
    }

    /// <summary>
    /// Takes the world from GameManager.Instance.CurrEnterWorld instead of a parameter. Unlike
    /// IncreaseLocalStageIndex, it jumps straight to currLocalStage and never lowers the count: a
    /// count of 4 becomes 9 for stage 9 and stays 4 for stage 3.
    /// </summary>
    public void SetCurrLocalWorldProcess(int currLocalStage) {
        switch (GameManager.Instance.CurrEnterWorld) {
        case CURRWORLD.ONE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 0) {
                    if (currLocalStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        _userData._worldProcessInfoArr [i].ITEM_COUNT = currLocalStage;
                    }
                }
            }
            break;
        case CURRWORLD.TWO :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 1) {
                    if (currLocalStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        _userData._worldProcessInfoArr [i].ITEM_COUNT = currLocalStage;
                    }
                }
            }
            break;
        case CURRWORLD.THR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 2) {
                    if (currLocalStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        _userData._worldProcessInfoArr [i].ITEM_COUNT = currLocalStage;
                    }
                }
            }
            break;
        case CURRWORLD.FOUR :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 3) {
                    if (currLocalStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        _userData._worldProcessInfoArr [i].ITEM_COUNT = currLocalStage;
                    }
                }
            }
            break;
        case CURRWORLD.FIVE :
            for (int i = 0; i < _userData._worldProcessInfoArr.Length; i++) {
                if (_userData._worldProcessInfoArr [i].ITEM_INDEX == 4) {
                    if (currLocalStage > _userData._worldProcessInfoArr [i].ITEM_COUNT) {
                        _userData._worldProcessInfoArr [i].ITEM_COUNT = currLocalStage;
                    }
                }
            }
            break;
        }
    }

    #endregion

    #region Mail

    /// <summary>
    /// Each call rebuilds the five per-type lists from scratch, so earlier mail not in the new
    /// array disappears. MAIL_TYPE values outside 0 to 4 are dropped, and _mailDataList is not
    /// touched here.
    /// </summary>
    public void SetMailData(PresentData[] mailDataArray)
    {
        _userGiftMailList.Clear ();
        _birdMailList.Clear ();
        _usermapMailList.Clear ();
        _weeklyMailList.Clear ();
        _operaterMailList.Clear ();

        for (int i = 0; i < mailDataArray.Length; i++) {

            switch (mailDataArray [i].MAIL_TYPE) {
            case 0:
                _userGiftMailList.Add (mailDataArray [i]);
                break;
            case 1:
                _birdMailList.Add (mailDataArray [i]);
                break;
            case 2:
                _usermapMailList.Add (mailDataArray [i]);
                break;
            case 3:
                _weeklyMailList.Add (mailDataArray [i]);
                break;
            case 4:
                _operaterMailList.Add (mailDataArray [i]);
                break;
            }
        }
    }

    public void RemoveMaildata(PresentData mailData)
    {
        // List.Remove takes out only the first element equal to mailData and does nothing if none
        // is found; the item's MAIL_TYPE picks which list is searched.
        switch (mailData.MAIL_TYPE) {
        case 0:
            _userGiftMailList.Remove (mailData);
            break;
        case 1:
            _birdMailList.Remove (mailData);
            break;
        case 2:
            _usermapMailList.Remove (mailData);
            break;
        case 3:
            _weeklyMailList.Remove (mailData);
            break;
        case 4:
            _operaterMailList.Remove (mailData);
            break;
        }
    }

    public List<PresentData> GetMailDataList(int index)
    {
        // Returns the stored list itself, so changes a caller makes are seen here too; an index
        // outside 0 to 4 returns null, whereas GetMailDataListCount returns 0 for the same index.
        switch (index) {
        case 0:
            return _userGiftMailList;
        case 1:
            return _birdMailList;
        case 2:
            return _usermapMailList;
        case 3:
            return _weeklyMailList;
        case 4:
            return _operaterMailList;
        default :
            return null;
        }
    }

    public int GetMailDataListCount(int index)
    {
        switch (index) {
        case 0:
            return _userGiftMailList.Count;
        case 1:
            return _birdMailList.Count;
        case 2:
            return _usermapMailList.Count;
        case 3:
            return _weeklyMailList.Count;
        case 4:
            return _operaterMailList.Count;
        default :
            return 0;
        }
    }

    public bool HasAtleastOneOfMail()
    {
        // Checks the five typed lists in order and stops at the first one that is not empty;
        // _mailDataList is not checked.
        if (_userGiftMailList.Count > 0)
            return true;
        if (_birdMailList.Count > 0)
            return true;
        if (_usermapMailList.Count > 0)
            return true;
        if (_weeklyMailList.Count > 0)
            return true;
        if (_operaterMailList.Count > 0)
            return true;

        return false;
    }

    #endregion

    #region usermap

    public void SetUserMapList(UserMapListData[] userMapArray)
    {
        // The list is rebuilt from scratch, with each element turned into a UserMapData by
        // Convert; a null array or element throws partway, leaving the list partly filled.
        _userMapList.Clear();

        for (int i = 0; i < userMapArray.Length; i++) {
            _userMapList.Add( userMapArray [i].Convert ());
        }
    }

    public List<UserMapData> GetUserMapList()
    {
        return _userMapList;
    }

    #endregion

    #region timer

    private void checkChargeHeartCount()
    {
        Debug.LogWarning ("checkChargeHeartCount");
        // Coroutines started by name are stopped by the same name first, so at most one countdown
        // loop of each kind runs at a time.
        StopCoroutine ("chargeHeartUpdate");

        // A time of zero or less means nothing is charging; it is clamped to 0 and no loop is
        // started.
        if (_userData._heartRemainTime <= 0) {
            SetHeartRemainTime (0);
            return;
        }
        StartCoroutine ("chargeHeartUpdate");
    }

    IEnumerator chargeHeartUpdate ()
    {
        // The deadline is fixed once and each tick recomputes the remaining seconds from it, so
        // late or skipped frames do not make the countdown drift; for example, 90 seconds left
        // sets the deadline 90 seconds past the adjusted clock.
        TimeSpan remainTimeSpan = new TimeSpan (0, 0, _userData._heartRemainTime);
        System.DateTime chargeTime = UserDataCtrl.DateTime.Now + remainTimeSpan;

        while (UserDataCtrl.DateTime.Now < chargeTime) {
            yield return new WaitForSeconds (1f);
            _userData._heartRemainTime = (int)(chargeTime - UserDataCtrl.DateTime.Now).TotalSeconds;
        }
    }

    private void checkPresentRemainTime()
    {
        Debug.LogWarning ("checkPresentRemainCount");
        // Same restart pattern as the heart countdown: stop any running loop, clamp a non-positive
        // time to 0, otherwise start a fresh loop.
        StopCoroutine ("presentTimeUpdate");

        if (_userData._presentRemainTime <= 0) {
            SetPresentRemainTime (0);
            return;
        }
        StartCoroutine ("presentTimeUpdate");
    }

    IEnumerator presentTimeUpdate ()
    {
        // Counts _presentRemainTime down against a fixed deadline, in the same way as
        // chargeHeartUpdate.
        TimeSpan remainTimeSpan = new TimeSpan (0, 0, _userData._presentRemainTime);
        System.DateTime chargeTime = UserDataCtrl.DateTime.Now + remainTimeSpan;

        while (UserDataCtrl.DateTime.Now < chargeTime) {
            yield return new WaitForSeconds (1f);
            _userData._presentRemainTime = (int)(chargeTime - UserDataCtrl.DateTime.Now).TotalSeconds;
        }
    }

    private void checkChallengeTime()
    {
        Debug.LogWarning ("checkChallengeTime");
        // The challenge loop is always restarted, even for an empty list, because it runs until it
        // is stopped rather than ending at a deadline.
        StopCoroutine ("ChallengeTimeUpdate");
        StartCoroutine ("ChallengeTimeUpdate");
    }

    IEnumerator ChallengeTimeUpdate ()
    {
        // Never exits by itself; only the StopCoroutine in checkChallengeTime or disabling the
        // object ends it.
        while (true) {
            yield return new WaitForSeconds (1f);
            for (int i = 0; i < _challengeTime.Count; i++) {
                TimeSpan remainTimeSpan = new TimeSpan (0, 0, _challengeTime [i]);
                System.DateTime chargeTime = UserDataCtrl.DateTime.Now + remainTimeSpan;
                // Adding the stored value to the clock and then subtracting the clock again gives
                // back about the same value, so each tick takes roughly one second off every
                // entry: 60 becomes about 59.
                _challengeTime [i] = (int)((chargeTime - UserDataCtrl.DateTime.Now).TotalSeconds - 1);
            }
        }
    }

    private void checkFreeHeartTime()
    {
        Debug.LogWarning ("checkFreeHeartTime");
        // Called from ApplyUserData, so each new record restarts this countdown.
        StopCoroutine ("freeHeartUpdate");

        // Zero or negative means no free-heart time is pending; the field is clamped to 0.
        if (_userData._freeHeartTime <= 0) {
            _userData._freeHeartTime = 0;
            return;
        }
        StartCoroutine ("freeHeartUpdate");
    }

    IEnumerator freeHeartUpdate ()
    {
        // Counts _freeHeartTime down against a fixed deadline, like the other timers; the loop
        // ends once the adjusted clock passes the deadline.
        TimeSpan remainTimeSpan = new TimeSpan (0, 0, _userData._freeHeartTime);
        System.DateTime chargeTime = UserDataCtrl.DateTime.Now + remainTimeSpan;

        while (UserDataCtrl.DateTime.Now < chargeTime) {
            yield return new WaitForSeconds (1f);
            _userData._freeHeartTime = (int)(chargeTime - UserDataCtrl.DateTime.Now).TotalSeconds;
        }
    }

    #endregion

    /// <summary>
    /// This nested type hides System.DateTime inside UserDataCtrl, which is why the timers write
    /// System.DateTime in full for the standard type and UserDataCtrl.DateTime.Now for the adjusted
    /// clock.
    /// </summary>
    [Serializable]
    public class DateTime {
        /// <summary>
        /// Static, so one offset is shared by every timer; until setServerTime runs, the offset is
        /// zero and Now is plain device time.
        /// </summary>
        public static System.DateTime _serverTime = new System.DateTime ();
        public static TimeSpan _timeDiff = new TimeSpan ();

        public static System.DateTime Now {
            get { 
                // Device time shifted by the stored offset: with an offset of +5 seconds, a device
                // time of 12:10:00 reads as 12:10:05.
                return System.DateTime.Now + _timeDiff; 
            }
        }

        public static void setServerTime(System.DateTime time) {
            _serverTime = time;
            // The offset is taken at the moment of the call as server time minus device time: a
            // server time of 12:00:05 against a device time of 12:00:00 stores +5 seconds.
            _timeDiff = _serverTime - System.DateTime.Now;
        }
    }
}
