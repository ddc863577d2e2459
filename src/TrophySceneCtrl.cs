/*
 * Trophy ranking screen with three views, the player's own grade, a per-user ranking and a
 * per-nation ranking, each switched on by its tab method. Two SetData overloads take the user and
 * nation server replies and cache lists that the tabs later show. The user reply also sets the
 * rank icon, the rank arrow and a countdown in seconds. One coroutine lowers that countdown from a
 * wall-clock end time, and Update reformats it into the remaining-time labels every frame.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TrophySceneCtrl : SceneCtrl<TrophySceneCtrl>
{
    [Header("-TrophyItemFrame")]
    public ProfileIcon _profileIcon;

    public Image _currRankIconImage;
    public Text _trophyCntText;

    [Header("-Other")]
    public Text _myGradeText;
    public Text _personalGradeText;

    public GameObject _weeklyRewardPopup;

    //MY GRADE
    public GameObject _myGradeGO;
    public Text _myGradeRemainTimeText;
    public Text _totalRankRemainTimetext;
    public Text _nationRankRemainTimeText;

    //trophy
    public GameObject[] _rankIconArrow;

    [Header("-Personal")]
    //PERSONAL
    public GameObject _personalGO;
    public TrophyPersonalItemFrame _myPersonalTrophyFrame;
    public TrophyPersonalScrollView _personalScrollView;

    [Header("-Nation")]
    //Nation
    public GameObject _nationGO;
    public TrophyNationItemFrame _myNationTrophyFrame;
    public TrophyNationScrollView _nationScrollView;

    /// <summary>
    /// Seconds left in the ranking period. RemainTimeUpdate counts it down and the label code reads
    /// it.
    /// </summary>
    int _remainTime;

    Response169 _userTrophyInfo;
    List<UserTrophy> _userTrophyList = new List<UserTrophy>();
    UserTrophy _myUserInfo;

    Response171 _nationTrophyInfo;
    List<NationTrophy> _nationTrophyList = new List<NationTrophy>();
    NationTrophy _myNationInfo;
    /// <summary>
    /// One-based position of the player's nation in the nation ranking. It keeps its old value if
    /// the latest reply has no matching nation.
    /// </summary>
    int _myNationRank;

    /// <summary>
    /// Number formats for the hour part: three digits once hours reach 100, otherwise two.
    /// </summary>
    private string d03 = "D03";
    private string d02 = "D02";

    private string hourFormat;

    protected override void OnEnable()
    {
        base.OnEnable();

        SetBackEventByCurrScene(OnBack);

        BGMCtrl.Instance.SetCrainOpenSound();
    }

    public void OnUsermap()
    {
        SceneMoveCtrl.Instance.GotoScene( GameScene.USERLEVEL );
    }

    public void OnMyGradeTap()
    {
        _myGradeText.color = Utility.onTapColor;
        _personalGradeText.color = Utility.offTapColor;

        _myGradeGO.SetActive(true);
        _personalGO.SetActive(false);
        _nationGO.SetActive(false);
    }

    public void OnPersonalTap()
    {
        _myGradeText.color = Utility.offTapColor;
        _personalGradeText.color = Utility.onTapColor;

        _myGradeGO.SetActive(false);
        _nationGO.SetActive(false);

        _personalGO.SetActive(true);
        // Needs SetData(Response169) to have run first, since it reads MY_RANK from the stored
        // reply.
        _myPersonalTrophyFrame.SetData(_myUserInfo, _userTrophyInfo.MY_RANK);

        if(_userTrophyList != null)
            _personalScrollView.SetData(_userTrophyList, true);
    }

    public void OnNationTap()
    {
        // A null list means the last nation reply had no entries, so the view is not opened.
        if(_nationTrophyList != null)
        {
            _myGradeGO.SetActive(false);
            _personalGO.SetActive(false);
            _nationGO.SetActive(true);

            _myNationTrophyFrame.SetData(_myNationInfo, _myNationRank);
            _nationScrollView.SetData(_nationTrophyList, true);
        }
        else
        {
            MessageBoxCtrl.ShowMessage( "Comming Soon" );
        }
    }

   
    /// <summary>
    /// Builds the player's own entry from local user data plus the reply's trophy, win and loss
    /// counts. It then fills the ranking list, sets the rank icon, starts the countdown and opens
    /// the My Grade tab.
    /// </summary>
    public void SetData(Response169 response)
    {
        _userTrophyInfo = response;

        _myUserInfo = new UserTrophy();
        _myUserInfo.USERNUM = UserDataCtrl.getUserNum();
        _myUserInfo.NARA = UserDataCtrl.Instance.getNationCode();
        _myUserInfo.NICKNAME = UserDataCtrl.Instance.GetNickname();
        _myUserInfo.TROPY_COUNT = _userTrophyInfo.MY_TROPY;
        _myUserInfo.SUCCESS_COUNT = _userTrophyInfo.MY_WIN;
        _myUserInfo.FAIL_COUNT = _userTrophyInfo.MY_LOSE;
        _myUserInfo.IMG_URL = UserDataCtrl.Instance.getProfileURL();

        // Each reply replaces the list; an empty ranking sets it to null, and the tabs test for
        // that.
        if( _userTrophyInfo.RANKING.Length > 0 )
        {
            _userTrophyList = new List<UserTrophy>();
            for( int i = 0; i < _userTrophyInfo.RANKING.Length; ++i )
            {
                _userTrophyList.Add( _userTrophyInfo.RANKING[i] );
            }
        }
        else//My 유저정보도 못보낸 경우
        {
            _userTrophyList = null;
        }

        //MY INFO
        _profileIcon.SetMyProfileIcon(null);
       
        // MY_RANK_CLASS is treated as a percentage: it picks the icon and is shown in brackets
        // after the trophy count.
        int trophyRankIndex = GetTrophyRankIndex(_userTrophyInfo.MY_RANK_CLASS);
        _currRankIconImage.sprite = SpriteResources.Instance.GetTrophyIcon(trophyRankIndex);

        _trophyCntText.text = string.Format("{0} ({1}%)",  _userTrophyInfo.MY_TROPY, _userTrophyInfo.MY_RANK_CLASS);

        _remainTime = (int)_userTrophyInfo.REMAIN_TIME;
        
        checkRemainTime();

        // Only the arrow at the computed rank index is active; every other arrow is turned off.
        for (int i = 0; i < _rankIconArrow.Length; i++)
        {
            if (i == trophyRankIndex)
            {
                _rankIconArrow[i].SetActive(true);
            }
            else
            {
                _rankIconArrow[i].SetActive(false);
            }
        }

        OnMyGradeTap();
    }

    public void SetData(Response171 response)
    {
        _nationTrophyInfo = response;

        // An empty ranking clears both the list and the player's nation entry, which OnNationTap
        // checks.
        if( _nationTrophyInfo.RANKING.Length > 0 )
        {
            _nationTrophyList = new List<NationTrophy>();
            for( int i = 0; i < _nationTrophyInfo.RANKING.Length; ++i )
            {
                _nationTrophyList.Add( _nationTrophyInfo.RANKING[i] );
            }

            //My Trophy
            _myNationInfo = null;

            for(int i = 0; i < _nationTrophyList.Count; ++i )
            {
                // Matches on nation code; if several entries match, the last one wins.
                if( _nationTrophyList[i].NARA == UserDataCtrl.Instance.getNationCode() )
                {
                    _myNationInfo = _nationTrophyList[i];
                    _myNationRank = i+1;
                }
            }
        }
        else
        {
            _myNationInfo = null;
            _nationTrophyList = null;
        }
    }

    /// <summary>
    /// Maps a percentage to icons 0 to 5 using exclusive lower bounds. 71 gives 0, 45 gives 2, 11
    /// gives 3, and 1 or less gives 5.
    /// </summary>
    int GetTrophyRankIndex(int percentage)
    {
        if( percentage > 70)
        {
            return 0;
        }
        else if(percentage> 50)
        {
            return 1;
        }
        else if(percentage > 30)
        {
            return 2;
        }
        else if(percentage > 10)
        {
            return 3;
        }
        else if(percentage > 1)
        {
            return 4;
        }
        else
        {
            return 5;            
        }
    }

    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();

        SceneMoveCtrl.Instance.GotoScene( GameScene.MAINMENU );
    }

    public void OnShowProfile( TrophyPersonalItemFrame frame )
    {
        Utility.Instance.OnShowProfile( frame._userTrophy.NICKNAME, frame._userTrophy.USERNUM, false );
    }

    public void ShowWeeklyRewardPopup()
    {
        // The same hide action is registered for the popup stack and for the back button of the
        // current depth.
        GameManager.Instance.PushPopupBox( _weeklyRewardPopup, HideWeeklyRewardPopup );

        GameManager.Instance.SetBackEventByCurrDepth( HideWeeklyRewardPopup );
        _weeklyRewardPopup.SetActive( true );
    }

    public void HideWeeklyRewardPopup()
    {
        GameManager.Instance.PopPopupBox();

        BGMCtrl.Instance.SetButtonSound();

        _weeklyRewardPopup.SetActive( false );
    }

    /// <summary>
    /// Runs every frame, so the label coroutine is stopped and started again each frame.
    /// </summary>
    void Update()
    {
        setLabelRemainTime();
    }

    void setLabelRemainTime()
    {
        // Stopped by name because it was started by name; a started coroutine runs its first pass
        // at once, so the labels are written in the same frame.
        StopCoroutine("updateRemainTime");

        if (_remainTime > 0)
        {
            StartCoroutine("updateRemainTime");
        }
        else
        {
            // With no time left, the labels are written once from the current value, usually 0,
            // which shows zero hours, minutes and seconds.
            System.TimeSpan remainTimeSpan = new System.TimeSpan(0, 0, _remainTime);

            // Hours include whole days, so 90061 seconds, which is 1 day 1 hour 1 minute 1 second,
            // is passed as 25, "01" and "01".
            if(remainTimeSpan.Days * 24 + remainTimeSpan.Hours >= 100)
            {
                hourFormat = d03;
            }
            else
            {
                hourFormat = d02;
            }            
            
            _myGradeRemainTimeText.text =  string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME2"), (remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat), remainTimeSpan.Minutes.ToString("D02"), remainTimeSpan.Seconds.ToString("D02"));
            _totalRankRemainTimetext.text = string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME"), (remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat), remainTimeSpan.Minutes.ToString("D02"), remainTimeSpan.Seconds.ToString("D02"));
        }
    }

    IEnumerator updateRemainTime()
    {
        while (_remainTime > 0)
        {
            System.TimeSpan remainTimeSpan = new System.TimeSpan(0, 0, _remainTime);

            if(remainTimeSpan.Days * 24 + remainTimeSpan.Hours >= 100)
            {
                hourFormat = d03;
            }
            else
            {
                hourFormat = d02;
            }            
            
            _myGradeRemainTimeText.text =  string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME2"), (remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat), remainTimeSpan.Minutes.ToString("D02"), remainTimeSpan.Seconds.ToString("D02"));
            _totalRankRemainTimetext.text = string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME"), (remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat), remainTimeSpan.Minutes.ToString("D02"), remainTimeSpan.Seconds.ToString("D02"));

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Clamps a non-positive countdown to 0. Otherwise it restarts the coroutine that lowers it.
    /// </summary>
    void checkRemainTime()
    {
        D.Log("checkRemainTime");

        StopCoroutine("RemainTimeUpdate");

        if (_remainTime <= 0)
        {
            _remainTime = 0;
        }
        else
        {
            StartCoroutine("RemainTimeUpdate");
        }
    }

    /// <summary>
    /// Fixes an end time from UserDataCtrl's clock and recomputes the remaining seconds from it
    /// once a second, so the count follows that clock rather than adding up frame waits.
    /// </summary>
    IEnumerator RemainTimeUpdate()
    {
        System.TimeSpan remainTimeSpan = new System.TimeSpan(0, 0, _remainTime);
        System.DateTime endTime = UserDataCtrl.DateTime.Now + remainTimeSpan;

        while ( UserDataCtrl.DateTime.Now < endTime)
        {
            yield return new WaitForSeconds(1);

            _remainTime = (int)(endTime - UserDataCtrl.DateTime.Now).TotalSeconds;
        }
    }
}
