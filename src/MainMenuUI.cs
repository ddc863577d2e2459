/*
 * Drives the main menu screen: it resets the menu's panels and shared game systems, plays the
 * crane open and close animations, and routes button taps to popups, scene changes and server
 * requests. Each popup is a serializable nested class that owns its root object and its own Show,
 * Hide and data-filling steps, while the outer class adds the shared side: it pushes the popup
 * onto GameManager's popup stack, registers the back-button handler, plays sounds and chains
 * server callbacks. Scene changes that leave through the cranes first store a continuation in
 * _completeCrainEnd, then start CrainEndSyquence, which runs it at the end. Mail, mission and
 * attendance data is read from UserDataCtrl and LocalDataManager after the matching ServerRequest
 * call has answered.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;


public class MainMenuUI : BaseUI<MainMenuUI>
{
    [SerializeField] ProfileIcon    _profileIcon;
    [SerializeField] GameCurrencyInfo   _gameCurrencyInfo;
    [SerializeField] MissionBox _missionBox;
    [SerializeField] PresentBox _presentBox;
    [SerializeField] AttendanceBox  _attendBox;
    [SerializeField] CouponPopup    _couponPopup;
    [SerializeField] TipPopup   _tipPopup;
    [SerializeField] SettingPopup   _settingPopup;
    /// <summary>
    /// Scene objects toggled directly by this class: the guide hand, an input blocker, and the
    /// start and end crane pieces for the two entry buttons.
    /// </summary>
    public GameObject   _guideHand;
    public GameObject   _preventInput;
    public GameObject   _themaStartCrain;
    public GameObject   _themaEndCrain;
    public GameObject   _userStartCrain;
    public GameObject   _userEndCrain;
    public Button       _themaEnterBtn;
    public Button       _userEnterBtn;
    public GameObject   _collectionNew;

    /// <summary>
    /// Mission popup: shows the challenge list from UserDataCtrl with counts of finished and open
    /// missions, and keeps the new-mission mark on the menu in step with the challenge count.
    /// </summary>
    [Serializable]
    public class MissionBox
    {
        [SerializeField] GameObject _go;
        [SerializeField] ChallengeMissionScrollView _scrollView;
        [SerializeField] Text    _challengeCountText;
        [SerializeField] Text    _completeCountText;
        [SerializeField] GameObject _missionNewMark;

        int _completeCount;
        int _challengeCount;

        public GameObject   GO()
        {
            return _go;
        }

        /// <summary>
        /// Leaves the popup hidden but refreshes the new mark, so the menu shows pending challenges
        /// without opening the popup.
        /// </summary>
        public void Init()
        {
            Hide();
            SetMissionNewMark();
        }

        void SetMissionNewMark()
        {
            print("UserDataCtrl.Instance.GetChallengeCount() " + UserDataCtrl.Instance.GetChallengeCount());
            // The mark is on only while GetChallengeCount is above zero; zero or a negative count
            // turns it off.
            if(UserDataCtrl.Instance.GetChallengeCount() > 0)
            {
                _missionNewMark.SetActive(true);
            }
            else{
                _missionNewMark.SetActive(false);
            }
        }

        /// <summary>
        /// Called after requestChallengeList has answered, so the list read here is the fresh one
        /// from the server.
        /// </summary>
        public void     Show()
        {
            SetMissionNewMark();

            _completeCount = 0;
            _challengeCount = 0;

            List<ChallengeMission> list = UserDataCtrl.Instance.GetChallengeList();
            for( int i=0; i<UserDataCtrl.Instance.GetChallengeList().Count; i++ )
            {
                // State 1 counts as complete and any other state as open; for example, states 1, 0
                // and 2 give one complete and two open.
                if( list[i].STATE == 1 )
                    _completeCount++;
                else
                    _challengeCount++;
            }

            _completeCountText.text = _completeCount.ToString();
            _challengeCountText.text = _challengeCount.ToString();

            //開く
            _go.SetActive(true);
            // The scroll view gets its data first and is initialised after the root is active.
            _scrollView.SetData(UserDataCtrl.Instance.GetChallengeList());
            _scrollView.Init();
        }

        public void Hide()
        {
            //閉じる
            _go.SetActive(false);
        }
    }

    /// <summary>
    /// Mail popup split into tabs: each tab index selects one mail list in UserDataCtrl, colours
    /// its title and has its own new mark.
    /// </summary>
    [Serializable]
    public class PresentBox
    {
        [SerializeField]    GameObject  _go;
        [SerializeField]    GameObject  _presentNewMark;
        [SerializeField]    GameObject  _allGetBtn;
        [SerializeField]    List<Text>  _tapTitleText;
        [SerializeField]    List<GameObject>    _tapNewMark;
        [SerializeField]    PresentVerticalScrollView   _presentListVerticalScrollView;

        /// <summary>
        /// Tab last passed to SetData; the claim-one and claim-all paths use it to reload or copy
        /// the right list.
        /// </summary>
        int _currTapIdx;

        public GameObject   GO()
        {
            return _go;
        }

        public int  GetCurrTapIdx()
        {
            return _currTapIdx;
        }

        /// <summary>
        /// Hides the popup and refreshes every new mark; RefreshPresent, coupon redemption and
        /// MailInit all use it to resync the marks after the mail list changes.
        /// </summary>
        public  void    Init()
        {
            Hide();
            SetPresentNewMark();
        }

        public  void    Show()
        {
            //開く
            _go.SetActive(true);
        }

        public  void    Hide()
        {
            //閉じる
            _go.SetActive(false);
        }

        /// <summary>
        /// Index 0 to 4 matches the tab buttons in the outer class; tab titles are coloured by
        /// position, so the tab lists must stay in that order.
        /// </summary>
        public void SetData( int currTapIndex )
        {
            _currTapIdx = currTapIndex;

            for( int i=0; i<_tapTitleText.Count; i++ )
            {
                if( i == currTapIndex )
                    _tapTitleText[i].color  = Utility.onTapYellowColor;
                else
                    _tapTitleText[i].color  = Utility.onTapColor;
            }
            
            // Tab 1 hides the claim-all button; every other tab shows it.
            if( _currTapIdx == 1 )  _allGetBtn.SetActive(false);
            else                    _allGetBtn.SetActive(true);

            SetScrollList( _currTapIdx );
        }

        void    SetScrollList(int currTapIndex)
        {
            _presentListVerticalScrollView.SetData(UserDataCtrl.Instance.GetMailDataList(currTapIndex));
            _presentListVerticalScrollView.Init();
        }

        /// <summary>
        /// Removes the claimed mail from the stored list, then rebuilds the scroll view for the tab
        /// still selected so the row disappears.
        /// </summary>
        public  void    RemovePresentDataAfterGetReward(PresentData mailData)
        {
            UserDataCtrl.Instance.RemoveMaildata( mailData );
            SetScrollList( _currTapIdx );
        }

        public  void    SetPresentNewMark()
        {
            // The outer mark follows HasAtleastOneOfMail, and the per-tab marks are then set from
            // each tab's own list count.
            if( UserDataCtrl.Instance.HasAtleastOneOfMail() == true )
                _presentNewMark.SetActive(true);
            else
                _presentNewMark.SetActive(false);

            SetInnerNewMarkEachTap();
        }

        void    SetInnerNewMarkEachTap()
        {
            // Mark i is tied to mail list i, so _tapNewMark must line up with the tab indices used
            // by SetData.
            for( int i=0; i<_tapNewMark.Count; i++ )
            {
                if( UserDataCtrl.Instance.GetMailDataListCount(i) > 0 )
                    _tapNewMark[i].SetActive(true);
                else
                    _tapNewMark[i].SetActive(false);
            }
        }
    }    

    /// <summary>
    /// Attendance popup: one item frame per day, each filled from the attendance table and compared
    /// against the current attendance day.
    /// </summary>
    [Serializable]
    public class AttendanceBox
    {
        [SerializeField]    GameObject  _go;

        List<AttendanceItemFrame> _attendFrameList = new List<AttendanceItemFrame>();

        public GameObject   GO()
        {
            return _go;
        }

        /// <summary>
        /// The list is rebuilt from the children, so the enable path and Init can both run it.
        /// </summary>
        public void Init()
        {
            _attendFrameList.Clear();
            AttendanceItemFrame[] frames = _go.GetComponentsInChildren<AttendanceItemFrame>();
            foreach(AttendanceItemFrame item in frames)
                _attendFrameList.Add(item);    

            Hide();
        }

        /// <summary>
        /// An attendance index of zero or less leaves the popup hidden and unfilled.
        /// </summary>
        public void     Show()
        {
            if( LocalDataManager.Instance.AttendanceIndex <= 0 )
                return;

            //開く
            _go.SetActive(true);

            SetData( LocalDataManager.Instance.AttendanceIndex );
        }

        public void     Hide()
        {
            //閉じる
            _go.SetActive(false);
        }


        public void     SetData( int currDay )
        {
            if( currDay <= 0 )
                return;
            /// it has depend on index of request
            for( int i=0; i<_attendFrameList.Count; i++ )
            {
                // Frames are matched to table entries from 1 upward: the first child frame shows
                // day 1, the second day 2, and so on, each given currDay so it can mark its state
                // against it.
                _attendFrameList[i].SetData( AttendanceTableManager.Instance.GetAttendData(i + 1), currDay );
            }
        }

    }    

    /// <summary>
    /// Coupon popup: sends the typed code to the server and, on success, reloads the mail list.
    /// </summary>
    [Serializable]
    public class CouponPopup
    {
        [SerializeField]    GameObject  _go;
        [SerializeField]    Text    _inputFieldText;

        public GameObject   GO()
        {
            return _go;
        }

        public void     Show()
        {
            //開く
            _go.SetActive(true);
        }

        public void     Hide()
        {
            //閉じる
            _go.SetActive(false);
        }

        public void RequestCouponReward( Action<object> complete )
        {
            // The code is sent as typed, with no check here, so an empty field is still sent to
            // the server.
            ServerRequest._instance.requestCouponReward(
                _inputFieldText.text,
                delegate(object obj) {
                    // The caller's callback runs only after the mail list has reloaded, so it sees
                    // any mail the coupon added.
                    ServerRequest._instance.requestMailList(complete);
                });
        }
    }    

    /// <summary>
    /// Tip popup with numbered pages; Show starts on page 2 and cycles pages 2 to the last, while
    /// ShowTuto starts on page 1 and hands control back through _gotoIntro after the last page.
    /// </summary>
    [Serializable]
    public class TipPopup
    {
        [SerializeField]    GameObject  _go;
        [SerializeField]    GameObject  _pageBtn;
        [SerializeField]    Text    _pageText;
        [SerializeField]    GameObject  _tutoBtn;

        /// <summary>
        /// Set only by ShowTuto and cleared by Show or after it fires, so it runs at most once per
        /// tutorial view.
        /// </summary>
        public  Action  _gotoIntro;
        public  List<GameObject>    _pageGO = new List<GameObject>();

        int _currPage;

        public GameObject   GO()
        {
            return _go;
        }

        /// <summary>
        /// Clearing the tutorial callback first keeps a normal tip view from reaching the intro
        /// path on its last page.
        /// </summary>
        public void Show()
        {
            _gotoIntro = null;

            //開く
            _currPage = 2;
            _go.SetActive(true);
            _pageBtn.SetActive(true);
            _tutoBtn.SetActive(false);
            SetPage(_currPage);
        }

        /// <summary>
        /// Swaps the paging buttons for the tutorial button; the callback fires from Next once the
        /// last page is passed.
        /// </summary>
        public void ShowTuto(Action complete)
        {
            _gotoIntro = complete;

            //開く
            _currPage = 1;
            _go.SetActive(true);
            _pageBtn.SetActive(false);
            _tutoBtn.SetActive(true);
            SetPage(_currPage);
        }

        public void Hide()
        {
            //閉じる
            _go.SetActive(false);
        }

        public void Prev()
        {
            // Pages 1 and 2 both wrap to the last page, so going back from the start of either
            // mode jumps to the end.
            if( _currPage < 3 )
            {
                _currPage = _pageGO.Count;
                SetPage( _currPage );
            }
            else
            {
                _currPage--;
                SetPage( _currPage );
            }
        }        

        public void Next()
        {
            // Past the last page, tutorial mode hides the popup and runs the callback, clearing it
            // afterward; normal mode wraps back to page 2.
            if( _currPage >= _pageGO.Count )
            {
                if( _gotoIntro != null )
                {
                    _go.SetActive(false);
                    _gotoIntro();
                    _gotoIntro = null;
                }
                else
                {
                    _currPage = 2;
                    SetPage( _currPage );
                }
            }
            else
            {
                _currPage++;
                SetPage( _currPage );
            }
        }

        void SetPage(int page)
        {
            // Pages are numbered from 1 but the list is indexed from 0: page 2 turns on _pageGO[1]
            // and hides the others.
            page--;

            for( int i=0; i<_pageGO.Count; i++ )
            {
                if( page == i )
                {
                    _pageGO[i].SetActive(true);
                }
                else
                {
                    _pageGO[i].SetActive(false);
                }
            }

            // Prints the decremented index over a fixed total of 6; page 2 shows "1/6".
            _pageText.text = string.Format("{0}/6", page);
        }
    }    

    /// <summary>
    /// Settings popup that holds the sound switch; the stored SoundOn value decides the state on
    /// Init.
    /// </summary>
    [Serializable]
    public class SettingPopup
    {
        public GameObject   _go;

        public GameObject   _offMark;

        public GameObject   GO()
        {
            return _go;
        }

        /// <summary>
        /// Applies the stored value through OffSound or OnSound, so Init also saves local data and
        /// sets BGM mute to match.
        /// </summary>
        public void Init()
        {
            Hide();

            if( LocalDataManager.Instance.SoundOn == 0 )
                OffSound();
            else
                OnSound();
        }

        /// <summary>
        /// Each switch writes SoundOn, saves local data at once, updates the off mark and mutes or
        /// unmutes BGM, so the choice survives a restart.
        /// </summary>
        public void OnSound()
        {
            LocalDataManager.Instance.SoundOn = 1;
            LocalDataManager.Instance.SaveLocalData();
            _offMark.SetActive(false);
            BGMCtrl.Instance.Mute( false );
        }

        public void OffSound()
        {
            LocalDataManager.Instance.SoundOn = 0;
            LocalDataManager.Instance.SaveLocalData();
            _offMark.SetActive(true);
            BGMCtrl.Instance.Mute( true );
        }

        public void     Show()
        {
            //開く
            _go.SetActive(true);
        }

        public void     Hide()
        {
            //閉じる
            _go.SetActive(false);
        }
    }    

    /// <summary>
    /// Continuations stored for later steps; _completeCrainEnd is what CrainEndSyquence runs after
    /// the closing animation, and attendanceComplete is run by HideAttendance.
    /// </summary>
    Action  eventComplete;
    Action  attendanceComplete;
    Action  starterComplete;
    Action  recommendLevComplete;
    Action  _completeCrainEnd;

    /// <summary>
    /// Each time the menu object is enabled, it resets and replays the crane opening.
    /// </summary>
    void OnEnable()
    {
        InnerInit();
    }

	#region    inner init

	/// <summary>
	/// Same reset as Init plus the crane opening; unlike Init it does not update the collection new
	/// mark.
	/// </summary>
	void    InnerInit()
    {
        _preventInput.SetActive(false);

        _guideHand.SetActive(false);

	    // In-game systems are reset before the menu panels are set up.
	    InitRelativeIngame();

        ProfileUpdate();

        _missionBox.Init();
        _presentBox.Init();
        _attendBox.Init();
        _settingPopup.Init();

        _couponPopup.Hide();
        _tipPopup.Hide();

        // Started by name, so the string must match the coroutine method name.
        StartCoroutine("CrainStartSyquence");
	}


    /// <summary>
    /// Reset without the crane animation, adding the collection new mark from IsGetNewStorybook,
    /// shown only when it equals 1.
    /// </summary>
    public  void    Init()
    {
        _preventInput.SetActive(false);

        _guideHand.SetActive(false);

        InitRelativeIngame();

        ProfileUpdate();

        _missionBox.Init();
        _presentBox.Init();
        _attendBox.Init();
        _settingPopup.Init();

        _couponPopup.Hide();
        _tipPopup.Hide();

        if(LocalDataManager.Instance.IsGetNewStorybook == 1)
        {
            _collectionNew.SetActive(true);
        }
        else
        {
            _collectionNew.SetActive(false);
        }
    }

    /// <summary>
    /// Both entry buttons are disabled for the whole opening, about 0.2 seconds over two steps, so
    /// a tap cannot start a scene change mid-animation.
    /// </summary>
    IEnumerator CrainStartSyquence()
    {
        _themaStartCrain.SetActive(false);
        _themaEndCrain.SetActive(false);
        _userStartCrain.SetActive(false);
        _userEndCrain.SetActive(false);

        _themaEnterBtn.enabled = false;
        _userEnterBtn.enabled = false;

        BGMCtrl.Instance.SetCrainOpenSound();

        _themaStartCrain.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        _userStartCrain.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        // The guide hand shows only until AleadyShowFreeWorldEnterMark is set to a nonzero value
        // elsewhere.
        if(LocalDataManager.Instance.AleadyShowFreeWorldEnterMark == 0)
        {
            _guideHand.SetActive(true);
        }
        else
        {
            _guideHand.SetActive(false);
        }

        _themaEnterBtn.enabled = true;
        _userEnterBtn.enabled = true;
	}

    /// <summary>
    /// Closes the cranes in reverse, then runs the continuation stored in _completeCrainEnd;
    /// callers must store it before starting this coroutine.
    /// </summary>
    IEnumerator CrainEndSyquence()
    {
        _themaEndCrain.SetActive(false);
        _userEndCrain.SetActive(false);

        _themaEnterBtn.enabled = false;
        _userEnterBtn.enabled = false;

        BGMCtrl.Instance.SetCrainCloseSound();

        // Each start piece is swapped for its end piece, the second one 0.1 seconds after the
        // first.
        _themaStartCrain.SetActive(false);
        _themaEndCrain.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        _userStartCrain.SetActive(false);
        _userEndCrain.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        // Runs whatever was stored last; the field is not cleared, so a later run without a new
        // store would repeat it.
        if (_completeCrainEnd != null)
            _completeCrainEnd();
    }

    public void ProfileUpdate()
    {
        // Passing null leaves the icon update to ProfileIcon's own handling of that case.
        _profileIcon.SetMyProfileIcon(null);
    }

    /// <summary>
    /// Reinitialises the shared in-game singletons; both Init paths run it before the menu panels.
    /// </summary>
    public void InitRelativeIngame()
    {
        IngameController.Instance.Init();
        CloudBehaviour.Instance.Init();

        WaitingDummyListCtrl.Instance.Init();

        DummyBehaviour.Instance.Init();
    }

	#endregion    inner init



    /// <summary>
    /// Reloads mail from the server, then re-inits the present box so its marks match, then calls
    /// complete if given.
    /// </summary>
    public void RefreshPresent(Action complete)
    {
        ServerRequest._instance.requestMailList(
            delegate(object obj) {
            _presentBox.Init();

            if( complete != null )
                complete();
        });
    }



    /// 出席覧
    public  void    ShowAttendance(Action complete)
    {
        // The popup is pushed with HideAttendance as its close action and the same handler is
        // bound to the back button at this depth, so both routes close it the same way.
        GameManager.Instance.PushPopupBox(_attendBox.GO(), HideAttendance);
        GameManager.Instance.SetBackEventByCurrDepth(HideAttendance);

        attendanceComplete = complete;
        _attendBox.Show();
    }

    /// <summary>
    /// Shows a rewarded ad; the reward callback closes attendance, adds hearts equal to today's
    /// _coinCount, and shows a gift message with the same amount.
    /// </summary>
    public  void    ShowAttendanceAdvertise()
    {
        UnityAdsManager.ShowAds(UnityAdsManager.ADREWARD.ATTENDANCE, 
            delegate () {
                HideAttendance();

                // Today's row is looked up by AttendanceIndex here, whereas the popup frames use
                // positions from 1.
                UserDataCtrl.Instance.AddHeart( AttendanceTableManager.Instance.GetAttendData(LocalDataManager.Instance.AttendanceIndex)._coinCount );
                GiftBoxCtrl.ShowMessage(
                    0,
                    ERewardType.HEART,
                    AttendanceTableManager.Instance.GetAttendData(LocalDataManager.Instance.AttendanceIndex)._coinCount,
                    false,
                    null,
                    null);
            });
    }

    /// <summary>
    /// The popup is popped and the caller's callback runs before the box is hidden.
    /// </summary>
    public  void    HideAttendance()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetButtonSound();
        if( attendanceComplete != null )
            attendanceComplete();
        _attendBox.Hide();
    }

    /// <summary>
    /// Plays the button sound before switching; on the off path that click is heard just before BGM
    /// is muted.
    /// </summary>
    public  void    OnSound()
    {
        BGMCtrl.Instance.SetButtonSound();
        _settingPopup.OnSound();
    }

    public  void    OffSound()
    {
        BGMCtrl.Instance.SetButtonSound();
        _settingPopup.OffSound();
    }

    public  void    OnPrivacyPolicyPage()
    {
        Application.OpenURL("http://studio.example/V4/privacypolicy/");
    }



    /// <summary>
    /// Closes settings first so the coupon popup replaces it on the popup stack rather than sitting
    /// above it.
    /// </summary>
    public  void    OnCouponPopup()
    {
        OffSettingPopup();

        GameManager.Instance.PushPopupBox(_couponPopup.GO(), OffCouponPopup);
        GameManager.Instance.SetBackEventByCurrDepth(OffCouponPopup);

        BGMCtrl.Instance.SetButtonSound();
        _couponPopup.Show();
    }

    public void OnRequestCouponReward()
    {
        BGMCtrl.Instance.SetButtonSound();
        _couponPopup.RequestCouponReward(
            delegate(object obj) {

            // Re-inits the present box once the coupon reward and mail reload have both answered,
            // so the mail marks show new mail.
            _presentBox.Init();
        });
    }

    public  void    OffCouponPopup()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetButtonSound();
        _couponPopup.Hide();
    }


    public  void    OnSettingPopup()
    {
        GameManager.Instance.PushPopupBox(_settingPopup.GO(), OffSettingPopup);
        GameManager.Instance.SetBackEventByCurrDepth(OffSettingPopup);

        BGMCtrl.Instance.SetButtonSound();
        _settingPopup.Show();
    }

    public  void    OffSettingPopup()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetButtonSound();
        _settingPopup.Hide();
    }

    public  void    OnItemShop()
    {
        BGMCtrl.Instance.SetButtonSound();
        // The scene change happens at once, without the crane closing used by the play and
        // user-map buttons.
        SceneMoveCtrl.Instance.GotoScene(GameScene.ITEMSHOP);
    }


    public  void OnEditor()
    {
        BGMCtrl.Instance.SetButtonSound();

        // An EditorTuto value of 0 sends the player to the editor tutorial; any other value opens
        // the editor.
        if(LocalDataManager.Instance.EditorTuto == 0)
        {
            SceneMoveCtrl.Instance.GotoScene( GameScene.EDITORTUTO );
        }
        else
        {
            SceneMoveCtrl.Instance.GotoScene( GameScene.EDITOR );
        }
    }

    public void OnCollection()
    {
        BGMCtrl.Instance.SetButtonSound();
        SceneMoveCtrl.Instance.GotoScene( GameScene.COLLECTION );
    }

    public void OnTrophy()
    {
        BGMCtrl.Instance.SetButtonSound();

        SceneMoveCtrl.Instance.GotoScene( GameScene.TROPHY );
    }

    public void OnShowAchivement()
    {
        // show the achievements UI
        SA_Singleton< GooglePlayManager >.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// When already connected, only a message is shown; otherwise a confirm box offers a manual
    /// login that restarts from the title scene.
    /// </summary>
    public void OnGoogleLogin()
    {
        if(GooglePlayConnection.CheckState())
        {
            MessageBoxCtrl.ShowMessage("Googleにログインしました。");
        }
        else
        {
            MessageBoxCtrl.ShowMessage(
                LocalizeTableManager.Instance.GetLocalize("GOOGLE_002"),
                false,
                delegate() {
                    StartCoroutine("ManualGoogleLogin");
                }
                );
        }
    }

    /// <summary>
    /// Blocks the UI, clears the stored adid and re-inits the play service, polling each frame
    /// until its init callback sets the flag.
    /// </summary>
    private IEnumerator ManualGoogleLogin()
    {
        GameManager.Instance.UIBlock(true);

        bool waitResponsePlayService = false;
        UserDataCtrl.Instance.adid = null;

        PlayServiceManager.Instance.Init(delegate(){
            D.Log("playservice init call back");
            waitResponsePlayService = true;
        });

        D.Log("start response");
        while (!waitResponsePlayService)
        {
            yield return null;
        }
        D.Log("end response");

        // Once on the title scene, a server connection is requested and its success is reported to
        // the title controller.
        SceneMoveCtrl.Instance.GotoScene( GameScene.TITLE, delegate(){
            ServerRequest._instance.requestConnection(
                delegate(object returnvalue) {
                    D.Log("Connection Complete");
                    TitleSceneCtrl.Instance.SuccessConnection();
                });
        });

        // The block is lifted right after the scene change is requested, without waiting for the
        // connection reply.
        GameManager.Instance.UIBlock(false);
    }


    /// <summary>
    /// Stores the user-level scene change as the crane-end continuation, then plays the closing
    /// animation.
    /// </summary>
    public void OnUserMap()
    {
        BGMCtrl.Instance.SetButtonSound();

        _completeCrainEnd = delegate(){

            SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, /*이전씬 메소드를 설정할 필요가 있으면 할당*/ delegate() {
                    // Sets an empty back sequence on the user-level scene.
                    SceneCtrl<UserLevelSceneCtrl>.Instance.SetBackSyquence( delegate() {

                    });

                    // The recommendation box is shown at most once: the flag is set only when the
                    // reply holds exactly 3 maps, so any other count leaves it unset and the
                    // request repeats next time.
                    if(LocalDataManager.Instance.IsAlreadyShowRecommendLevel == 0)
                    {
                        ServerRequest._instance.requestTodayRecommendLevel(
                            delegate(object response) {
                                Response151 realResponse = (Response151)response;
                                if( realResponse.MAP.Length == 3 )
                                {
                                    RecommendBoxCtrl.ShowMessage( (Response151)response );
                                    LocalDataManager.Instance.IsAlreadyShowRecommendLevel = 1;
                                }
                            });
                    }
                    });
        };
        StartCoroutine("CrainEndSyquence");
    }

    /// <summary>
    /// Both branches end in the world map through the crane closing; the first-ever play inserts
    /// the tutorial tips before it.
    /// </summary>
    public void OnPlay()
    {
        BGMCtrl.Instance.SetButtonSound();

        if(LocalDataManager.Instance.AleadyShowTip == 0)
        {
            //첫 플레이때 오프닝 팁 표시
            LocalDataManager.Instance.AleadyShowTip = 1;
            // The flag is saved before the tutorial opens, so it shows only once even if the
            // player leaves it early.
            LocalDataManager.Instance.SaveLocalData();

            BGMCtrl.Instance.SetCrainOpenSound();
            // The continuation and crane closing are deferred until the tutorial's last page is
            // passed in TipPopup.Next.
            _tipPopup.ShowTuto(delegate(){
                _completeCrainEnd = delegate(){
                    SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
                };
                StartCoroutine("CrainEndSyquence");
            });
        }
        else
        {
            _completeCrainEnd = delegate(){
                SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
            };
            StartCoroutine("CrainEndSyquence");
        }
    }

    /// <summary>
    /// Shows the player's own profile, fetched by their user number; a null reply shows nothing.
    /// </summary>
    public  void    OnProfile()
    {
        ServerRequest._instance.requestProfileInfo(
            UserDataCtrl.getUserNum(),
            delegate(object response) {

            if( response != null ) ProfileBoxCtrl.ShowMessage( (Response145)response );
        });
    }

	/// <summary>
	/// Copies the event array into a list and shows the event box only when the server returns at
	/// least one event.
	/// </summary>
	public  void    OnEvent()
	{
        ServerRequest._instance.requestEventList(
            delegate(object response) {
                Response153 eventResponse = (Response153)response;

                EventList[] eventList = eventResponse.EVENT;
                if(eventList.Length > 0)
                {
                    List<EventList> checkedEventList = new List<EventList>();
                    for(int i = 0; i < eventList.Length; ++i)
                    {
                        checkedEventList.Add(eventList[i]);
                    }

                    EventBoxCtrl.ShowMessage(checkedEventList, null);
                }
            });
    }

    /// <summary>
    /// Like the coupon popup, settings are closed first so the tip popup takes its place on the
    /// stack.
    /// </summary>
    public  void    OnTipPopup()
    {
        OffSettingPopup();

        GameManager.Instance.PushPopupBox(_tipPopup.GO(), OffTipPopup);
        GameManager.Instance.SetBackEventByCurrDepth(OffTipPopup);

        BGMCtrl.Instance.SetCrainOpenSound();
        _tipPopup.Show();
    }

    public  void    OffTipPopup()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetButtonSound();
        _tipPopup.Hide();
    }

    public  void    OnNextTip()
    {
        BGMCtrl.Instance.SetButtonSound();
        _tipPopup.Next();
    }

    public  void    OnPrevTip()
    {
        BGMCtrl.Instance.SetButtonSound();
        _tipPopup.Prev();
    }

    public void OnFacebook()
    {
        MessageBoxCtrl.ShowMessage(
                LocalizeTableManager.Instance.GetLocalize("FACEBOOK_001"),
                false,
                delegate() {
                    Application.OpenURL("https://www.facebook.com/examplegamestudio/");
                },
                (Action)null);
    }

    /// <summary>
    /// The popup is pushed and its back handler bound at once, but it is filled and shown only
    /// after the challenge list reply arrives.
    /// </summary>
    public  void    OnMission()
    {
        GameManager.Instance.PushPopupBox(_missionBox.GO(), OffMission);
        GameManager.Instance.SetBackEventByCurrDepth(OffMission);

        BGMCtrl.Instance.SetCrainOpenSound();

        ServerRequest._instance.requestChallengeList(
            delegate(object obj) {
            _missionBox.Show();
        });
    }

    public  void    OffMission()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetCrainCloseSound();
        _missionBox.Hide();
    }

    /// <summary>
    /// A mission whose nickname matches the player's own opens the own-profile box with the
    /// player's number; any other opens the other-user box with the mission's user number.
    /// </summary>
    public  void    OnShowChallengerProfile(ChallengeItemFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();
        if (frame._currChallengeMission.NICKNAME == UserDataCtrl.Instance.GetNickname())
        {
            ServerRequest._instance.requestProfileInfo(
                UserDataCtrl.getUserNum(),
                delegate(object response) {

                if( response != null ) ProfileBoxCtrl.ShowMessage( (Response145)response );
            });
        }
        else
        {
            ServerRequest._instance.requestProfileInfo(frame._currChallengeMission.USERNUM,
                delegate(object response) 
                {
                    if( response != null ) UserInfoBoxCtrl.ShowMessage( (Response145)response );
                });
        }
    }

    /// <summary>
    /// Mission type decides the action: 0 opens a level preview, 1 opens the player's profile, 2 to
    /// 5 jump to the editor, world map, trophy and collection scenes, and any other value does
    /// nothing.
    /// </summary>
    public  void    ShowCurrChallengeMission(ChallengeItemFrame frame)
    {
        if( frame._currChallengeMission.MISSION_TYPE == 0 )
        {
            // Builds the local level file name from the last path segment of MAP_URL, keeping the
            // part before its first dot; for example "a/b/level7.dat" gives "level7.bytes".
            string[] urlParts = frame._currChallengeMission.MAP_URL.Split('/');
            string urlFileName = urlParts[urlParts.Length - 1];
            string[] nameParts = urlFileName.Split('.');
            string mapID = nameParts[0];
            string convertFileName = mapID + ".bytes";

            UserLevelPreviwBoxCtrl.ShowMessage(
                frame._currChallengeMission.MAP_KEY,
                frame._currChallengeMission.IMG_URL,
                frame._currChallengeMission.MAP_URL,
                frame._currChallengeMission.NICKNAME,
                frame._currChallengeMission.TITLE,
                frame._currChallengeMission.SUCCESS_COUNT,
                frame._currChallengeMission.FAIL_COUNT,
                frame._currChallengeMission.RATING,
                convertFileName,
                delegate(int trophyCnt) {
                    // Choosing to play loads the user-level scene and submits the mission's level
                    // with the chosen trophy count; finishing it returns to the main menu.
                    SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, delegate(){

                        SceneCtrl<UserLevelSceneCtrl>.Instance.OnSubmitLevel(
                        frame._currChallengeMission.MAP_URL,
                        frame._currChallengeMission.MAP_KEY,
                        trophyCnt,
                        frame._currChallengeMission.NICKNAME,
                        frame._currChallengeMission.IMG_URL,
                        frame._currChallengeMission.TITLE,
                        delegate() {
                            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
                        }
                    );
                    });
            },
            null);
        }
        else if(frame._currChallengeMission.MISSION_TYPE == 1)
        {
            // Closes the mission popup before showing the profile.
            OffMission();
            OnProfile();
        }
        else if(frame._currChallengeMission.MISSION_TYPE == 2)
            SceneMoveCtrl.Instance.GotoScene(GameScene.EDITOR);
        else if(frame._currChallengeMission.MISSION_TYPE == 3)
            SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
        else if(frame._currChallengeMission.MISSION_TYPE == 4)
            SceneMoveCtrl.Instance.GotoScene(GameScene.TROPHY);
        else if(frame._currChallengeMission.MISSION_TYPE == 5)
            SceneMoveCtrl.Instance.GotoScene(GameScene.COLLECTION);

    }

    /// <summary>
    /// After the player confirms, the mission is deleted on the server, the list is fetched again
    /// and the popup is refreshed with its new counts.
    /// </summary>
    public  void    DeleteCurrChallengeMission(ChallengeItemFrame frame)
    {
        MessageBoxCtrl.ShowMessage(
            LocalizeTableManager.Instance.GetLocalize("MISSION_DELETE_001"),
            false,
            delegate(){ ServerRequest._instance.requestChallengeDelete(frame._currChallengeMission.MISSION_KEY,
                    delegate(object obj) {
                        ServerRequest._instance.requestChallengeList(
                            delegate(object obj2) {
                            _missionBox.Show();
                        });
                });
            });
    }

    /// <summary>
    /// Claims the mission reward, then reloads the challenge list and refreshes the popup so the
    /// claimed mission's new state and the counts update.
    /// </summary>
    public  void    GetRewardCurrChallengeMission(ChallengeItemFrame frame)
    {
        ServerRequest._instance.requestChallengeReward(
            frame._currChallengeMission.MISSION_KEY,
            delegate(object obj) {
                ServerRequest._instance.requestChallengeList(
                    delegate(object obj2) {
                        _missionBox.Show();
                });
        });
    }

    /// <summary>
    /// Opens the mail popup after the mail list has reloaded, always starting on tab 1.
    /// </summary>
    public  void    OnPresent()
    {
        GameManager.Instance.PushPopupBox(_presentBox.GO(), OffPresent);
        GameManager.Instance.SetBackEventByCurrDepth(OffPresent);

        BGMCtrl.Instance.SetCrainOpenSound();

        ServerRequest._instance.requestMailList( delegate(object mailArray) {
            OnTapBirdReward();
        });
    }

    /// <summary>
    /// The tab handlers map buttons to indexes 0 to 4 in PresentBox; each plays a click, fills that
    /// tab and shows the popup.
    /// </summary>
    public  void    OnTapUserGift()
    {
        BGMCtrl.Instance.SetButtonSound();
        _presentBox.SetData(0);
        _presentBox.Show();
    }

    public  void    OnTapBirdReward()
    {
        BGMCtrl.Instance.SetButtonSound();
        _presentBox.SetData(1);
        _presentBox.Show();
    }

    public  void    OnTapUsermapReward()
    {
        BGMCtrl.Instance.SetButtonSound();
        _presentBox.SetData(2);
        _presentBox.Show();
    }

    public  void    OnTapWeeklyReward()
    {
        BGMCtrl.Instance.SetButtonSound();
        _presentBox.SetData(3);
        _presentBox.Show();
    }

    public  void    OnTapAdminReward()
    {
        BGMCtrl.Instance.SetButtonSound();
        _presentBox.SetData(4);
        _presentBox.Show();
    }

    public  void    OffPresent()
    {
        GameManager.Instance.PopPopupBox();
        BGMCtrl.Instance.SetCrainCloseSound();
        _presentBox.Hide();
    }

    /// <summary>
    /// The reward is shown only after the server confirms the claim; the mail is then removed
    /// locally and the marks are refreshed.
    /// </summary>
    public  void    OnGetPresentReward(PresentItemFrame mailFrame)
    {
        BGMCtrl.Instance.SetButtonSound();

        ServerRequest._instance.requestGetPresentReward(
                                                            mailFrame._mailData.MAIL_KEY,
                                                            mailFrame._mailData.REWARD_TYPE,
                                                            mailFrame._mailData.ITEM_INDEX,
                                                            mailFrame._mailData.COUNT,
                                                            delegate(object obj)
                                                            {
                                                                _presentBox.RemovePresentDataAfterGetReward( mailFrame._mailData );
                                                                _presentBox.SetPresentNewMark();

                                                                Reward reward = new Reward();
                                                                reward._rewardType = mailFrame._mailData.REWARD_TYPE;
                                                                reward._index = mailFrame._mailData.ITEM_INDEX;
                                                                reward._count = mailFrame._mailData.COUNT;
                                                                // MAIL_TYPE 1 shows the reward with the true flag;
                                                                // every other type uses the default display.
                                                                if( mailFrame._mailData.MAIL_TYPE == 1 ) // two rewards each
                                                                    reward.ShowGUI(true);
                                                                else
                                                                    reward.ShowGUI();
                                                            });
    }

    /// <summary>
    /// Snapshot of the mail on the current tab for a claim-all run; null when no run is active.
    /// </summary>
    List<PresentData>   dataList;

    public  void    OnGetAllPresentReward()
    {
        BGMCtrl.Instance.SetButtonSound();

        // The snapshot is dropped when a claim-all ends, so while it holds mail the earlier
        // claims are still running and a second tap is ignored.
        if( dataList != null && dataList.Count > 0 )
            return;

        // The snapshot copies items one by one, so removals from the stored list during claiming
        // do not change what this run goes through.
        dataList = new List<PresentData>();
        for(int i=0; i<UserDataCtrl.Instance.GetMailDataListCount(_presentBox.GetCurrTapIdx()); i++)
            dataList.Add(UserDataCtrl.Instance.GetMailDataList(_presentBox.GetCurrTapIdx())[i]);

        // An empty tab leaves an empty list in place, which the guard above lets through on the
        // next tap.
        if( dataList.Count > 0 )
            StartCoroutine("GetAllPresentReward");
    }

    /// <summary>
    /// Claims the snapshot one mail at a time: each request is sent only after the previous one has
    /// answered, and the closing message shows after the last.
    /// </summary>
    IEnumerator GetAllPresentReward()
    {
        bool isComplete = false;

        for( int i=0; i<dataList.Count; i++ )
        {
            ServerRequest._instance.requestGetPresentReward(
                                        dataList[i].MAIL_KEY,
                                        dataList[i].REWARD_TYPE,
                                        dataList[i].ITEM_INDEX,
                                        dataList[i].COUNT,
                                        delegate(object obj)
                                        {
                                            isComplete = true;
                                            // The callback runs before the loop resumes, so i
                                            // still points at the mail that was just claimed.
                                            _presentBox.RemovePresentDataAfterGetReward( dataList[i] );
                                            _presentBox.SetPresentNewMark();
                                   });

            while( isComplete == false )
                yield return null;

            isComplete = false;
        }

        // Dropping the snapshot marks the run as finished, which lets the next claim-all tap
        // start.
        dataList.Clear();
        dataList = null;

        MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("MAIL_010"));
    }

    /// <summary>
    /// Always opens the other-user info box for the mail's sender, without the own-nickname check
    /// used by OnShowMailProfile.
    /// </summary>
    public  void    OnSelectMailProfile(PresentItemFrame frame)
    {
        ServerRequest._instance.requestProfileInfo(frame._mailData.USERNUM,
                delegate(object obj) 
                {
                    Response145 profile = (Response145)obj;
                    UserInfoBoxCtrl.ShowMessage(profile);
                });
    }

    /// <summary>
    /// Lets other code re-sync the mail popup and its marks after the mail data changes.
    /// </summary>
    public void MailInit()
    {
        _presentBox.Init();
    }

    public  void    OnShowMailProfile(PresentItemFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();

        // Same split as OnShowChallengerProfile: mail whose nickname matches the player's opens
        // the own-profile box, any other opens the sender's info box.
        if (frame._mailData.NICKNAME == UserDataCtrl.Instance.GetNickname())
        {
            ServerRequest._instance.requestProfileInfo(
                UserDataCtrl.getUserNum(),
                delegate(object response) {

                    if( response != null ) ProfileBoxCtrl.ShowMessage( (Response145)response );
                });
        }
        else
        {
            ServerRequest._instance.requestProfileInfo(frame._mailData.USERNUM,
                delegate(object response) 
                {
                    if( response != null ) UserInfoBoxCtrl.ShowMessage( (Response145)response );
                });
        }
    }
}
