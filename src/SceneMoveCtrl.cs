/*
 * Moves the game between its Unity scenes, one transition at a time, by loading the target scene
 * additively and then unloading the scene recorded in _currScene. GotoScene and LoadAsync start
 * the LoadAsyncSyquence coroutine. It resets time scale, marks the controller busy and, for most
 * scenes, starts the load from a callback handed to TurnOnFader. LoadSceneAsync does the load, the
 * unload and the per-scene completion delegate, then clears the busy flag. FindSceneName turns
 * each GameScene value into the scene name used for both loading and unloading. The main menu and
 * trophy transitions chain server requests and popups before they call the caller's complete
 * action; the other scenes call it right after the load.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Holds the transition state shared by every method here: _isLoading guards against overlapping
/// transitions, and _currScene names the scene that the next load will unload. Only the transition
/// code below writes either field, so callers read the current scene through GetCurrScene and
/// change it only through GotoScene or LoadAsync.
/// </summary>
public class SceneMoveCtrl : MonoBehaviour
{
    /// <summary>
    /// Cache filled by the Instance getter's scene search. Awake doesn't assign it, so it stays
    /// null until some code reads Instance while a SceneMoveCtrl exists.
    /// </summary>
    private static SceneMoveCtrl _instance;

    private int _currLevel;
    /// <summary>
    /// Set true once a request passes the guard in LoadAsyncSyquence, and cleared only at the very
    /// end of LoadSceneAsync, after the case's completion delegate returns. It covers the fader
    /// call, the load, the unload and that delegate, but not the server chains that the main menu
    /// and trophy delegates start, which keep running after it's cleared.
    /// </summary>
    private bool _isLoading = false;

    /// <summary>
    /// The scene last reached, which LoadSceneAsync uses to choose what to unload. Each case writes
    /// it inside its completion delegate, which runs after the unload, so during a load it still
    /// names the outgoing scene. On the main menu path with nation code "0" it's written even
    /// later, only when the nation request answers.
    /// </summary>
    private GameScene _currScene;

    /// <summary>
    /// Scene name literals that FindSceneName hands to SceneManager for both loading and unloading.
    /// They're private and not marked for serialization, so the inspector can't override them, and
    /// each must match a scene name in the build settings for the by-name load to find it.
    /// </summary>
    private string _mainmenuScene = "01_MainMenu";
    private string _worldMapScene = "02_WorldMap";
    private string _basicStageScene = "02_BasicStage";
    private string _playGameScene = "02_PlayGame";
    private string _userLevelScene = "04_UserLevel";
    private string _collectionScene = "05_Collection";
    private string _itemshopScene = "06_ItemShop";
    private string _editorScene = "02_LevelEditor";
    private string _titleScene = "07_Title";
    private string _introScene = "09_Intro";
    private string _splashScene = "11_Splash";
    private string _themaIntroScene = "12_ThemaIntro";
    private string _editorTutoScene = "13_LevelEditorTutorial";
    private string _trophyScene = "14_Trophy";

    /// <summary>
    /// Lazy lookup: the first read that finds a SceneMoveCtrl among the loaded objects caches it.
    /// If none exists, the getter returns null and searches again on the next read, so a caller
    /// that runs before the object is loaded gets null.
    /// </summary>
    public static SceneMoveCtrl Instance
    {
        get
        {
            // This comparison uses Unity's overloaded equality, so a cached instance whose object
            // has been destroyed also counts as null and triggers a fresh search instead of
            // returning the dead reference.
            if (_instance == null)
            {
                //instance가 존재하지 않을경우 instance에 SceneMoveCtrl를 할당해줌
                return _instance = (SceneMoveCtrl)FindObjectOfType(typeof(SceneMoveCtrl));
            }
            return _instance; //존재일 경우 instance를 반환해줌
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Records that no game scene has been reached yet. The first transition therefore asks
        // FindSceneName for the DEFAULT name to unload, and DEFAULT has no case there, so that
        // name is null.
        _currScene = GameScene.DEFAULT;
    }

    /// <summary>
    /// Returns the scene recorded by the last completed transition. During a load, and on the main
    /// menu path until the nested callback writes it, this is still the previous scene.
    /// </summary>
    public GameScene GetCurrScene()
    {
        return _currScene;
    }

    /// <summary>
    /// Shortcut with no completion action. The transition runs the same way, and every complete !=
    /// null check below skips the call.
    /// </summary>
    public void GotoScene(GameScene scene)
    {
        this.GotoScene(scene, null);
    }

    /// <summary>
    /// Forwards to LoadAsync. When complete fires depends on the target scene: right after the load
    /// for most scenes, and only at the end of a server and popup chain for MAINMENU and TROPHY.
    /// </summary>
    public void GotoScene(GameScene scene, System.Action complete)
    {
        LoadAsync(scene, complete);
    }

    // It is possible to show loading screen while SceneMoveCtrl is doing asynchronous load.
    //Normally, Unity switches scenes as soon as they are loaded, and this will happen in the middle of a frame.With asynchronous loading, where you can put loading screens in between the loading process.
	/// <summary>
    /// Load Scene to 
    /// </summary>
    /// <param name="scene"> wanted to load scene index </param>
    /// <param name="complete"></param>
    public void LoadAsync(GameScene scene, System.Action complete)
    {
        // StartCoroutine runs LoadAsyncSyquence synchronously up to its first yield. The guard,
        // the busy flag and the case's first call therefore all happen before this method returns,
        // and a second call in the same frame already sees _isLoading set.
        StartCoroutine(LoadAsyncSyquence(scene, complete));
    }

    /// <summary>
    /// A coroutine that does all its work before its single yield: it prepares shared state, then
    /// picks a case that wires the transition through nested callbacks. Most cases wrap the load in
    /// TurnOnFader and switch the fader off in their completion. INTRO, SPLASH, THEMAINTRO and
    /// EDITORTUTO load with no fader calls at all. The delegate each case hands to LoadSceneAsync
    /// runs after the new scene is loaded and the old one unloaded.
    /// </summary>
    IEnumerator LoadAsyncSyquence(GameScene scene, System.Action complete)
    {
        // Only one transition runs at a time. A request that arrives while another is loading is
        // discarded, not queued, and its complete callback is never called. The way back to the
        // title is not: a network failure's box takes it, also when the failed request was the
        // main menu's refresh, whose load then never ends.
        if (_isLoading && scene != GameScene.TITLE)
        {
            // Ends this coroutine at once without touching any state below, so the running
            // transition keeps its flag, its target and its own completion.
            yield break;
        }

        // Time scale is reset before anything else, so the next scene starts at the default speed
        // whatever speed the previous scene had set.
        GameManager.Instance.SetTimeScaleDefault();
        // Set before any fader call or load starts, and synchronously within the caller's
        // GotoScene call, so the guard above already rejects a second request made in the same
        // frame. Only LoadSceneAsync clears it.
        _isLoading = true;
        // Forces a full garbage collection while the outgoing scene is still loaded and before the
        // new one is requested. The call blocks the current frame for as long as the collection
        // takes.
        System.GC.Collect();
        // Each case decides when the caller's complete runs. For most scenes it runs inside the
        // delegate given to LoadSceneAsync, after the unload but before _isLoading is cleared, so
        // a GotoScene issued from complete there meets the busy guard and is dropped unless it
        // targets TITLE. For MAINMENU and TROPHY, complete runs from server callbacks that the
        // delegate starts.
        switch (scene)
        {
            // Main menu. User data is refreshed and both level managers are re-initialised before
            // the load. Once the scene is loaded, snow is turned on and the fader off, and a chain
            // of server requests and popups follows. The chain splits on whether the nation code
            // is known, whether the menu was already reached today, and several stored 0/1 flags.
            // Every path that reaches requestChallengeList ends by calling complete, deactivating
            // _preventInput and calling MainMenuUI.Init.
            case GameScene.MAINMENU:
                // Everything for the main menu starts from the delegate given to TurnOnFader,
                // including the user data refresh, so no request goes out until the fader calls
                // back.
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    // The InitRelatedIngame calls for both the main game and custom game level
                    // managers, and the scene load itself, run only in this refresh's callback.
                    // The menu load therefore waits for the user data response.
                    ServerRequest._instance.requestRefreshUserData(delegate (object obj)
                    {
                        BaseLevelManager<MainGameLevelManager>.Instance.InitRelatedIngame();
                        BaseLevelManager<CustomGameLevelManager>.Instance.InitRelatedIngame();
                        // This delegate runs after the menu scene is loaded and the previous scene
                        // unloaded. The server callbacks it starts outlive LoadSceneAsync, which
                        // clears _isLoading as soon as this delegate returns.
                        StartCoroutine(LoadSceneAsync(scene, delegate () {
                            GameManager.Instance.OnSnow();
                            // The fader goes off right after the load, before any request or popup
                            // of the chain below, so the popups appear over the visible menu while
                            // _preventInput is still active.
                            GameManager.Instance.TurnOffFader();
                            // A nation code of "0" sends GameManager.Instance.nation through
                            // requestSetNationInfo first. Any other code goes straight to the
                            // daily checks. Both branches then run the same daily logic, written
                            // out twice.
                            if (!UserDataCtrl.Instance.getNationCode().Equals("0"))
                            {
                                // 오늘 한번도 메인 메뉴를 들어간 적이 없으면
                                if (LocalDataManager.Instance.Today != UserDataCtrl.DateTime.Now.Day)
                                {
                                    // First visit of the day. Only the day of the month is
                                    // compared, so a stored Today of 14 matches Now.Day 14 in any
                                    // month and skips this branch. In this file Today is written
                                    // only after an attendance request answers. The scene is
                                    // recorded, menu music set, HideLine called and
                                    // MainGameLevelManager initialised before the event list
                                    // request.
                                    _currScene = scene;
                                    BGMCtrl.Instance.SetMainMenuBGM();
                                    GameManager.Instance.HideLine();
                                    BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                    //event list 받아오기
                                    ServerRequest._instance.requestEventList(delegate (object response153)
                                    {
                                        // The event popup is marked as handled as soon as the list
                                        // arrives, even when it's empty. A later visit on the same
                                        // day then skips the event request for as long as the flag
                                        // stays 1.
                                        LocalDataManager.Instance.IsNoMoreShowEventPopup = 1;
                                        // The callback argument must be a Response153, or this
                                        // cast throws. Only its EVENT array is read.
                                        EventList[] events = ((Response153)response153).EVENT;
                                        // With events, the event box is shown and the rest
                                        // continues from the callback given to
                                        // EventBoxCtrl.ShowMessage. With none, attendance is
                                        // requested at once in the else branch, with no starter
                                        // check.
                                        if (events.Length > 0)
                                        {
                                            // EventBoxCtrl.ShowMessage is handed a
                                            // List<EventList>. The loop copies the array into it
                                            // element by element, keeping the order.
                                            List<EventList> eventList = new List<EventList>();
                                            for (int i = 0; i < events.Length; i++)
                                            {
                                                eventList.Add(events[i]);
                                            }

                                            EventBoxCtrl.ShowMessage(eventList, delegate ()
                                            {
                                                // On the first visit of the day, the starter sale
                                                // box is gated only by IsShowStarter. Unlike the
                                                // later-visit branch, IsAlreadyEnterMainMenu is
                                                // neither tested nor set here.
                                                if (UserDataCtrl.Instance.IsShowStarter())
                                                {
                                                    // Attendance is requested only from the starter
                                                    // box's callback, so the box comes first. The
                                                    // callback's argument isn't read.
                                                    StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {
                                                        // attendCnt isn't read. The response only signals
                                                        // that Today can be recorded and the attendance
                                                        // presentation shown.
                                                        ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                                        {
                                                            // Marks today as visited by its day of the month, so
                                                            // the next menu entry on the same day number takes
                                                            // the already-visited branch. On this starter path
                                                            // the scene, music and level manager were set up
                                                            // before the event request, so they aren't repeated
                                                            // here as they are on the non-starter path.
                                                            LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                            //출석체크 연출
                                                            BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate () {
                                                                // 추천인 패널 보여주기
                                                                if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                                {
                                                                    // Declared once and passed as both callbacks of
                                                                    // RecommenderBoxCtrl.ShowMessage. Whichever of its
                                                                    // two callbacks the box invokes, the mail list and
                                                                    // then the challenge list are requested.
                                                                    System.Action mailThenMissions = delegate () {
                                                                        // The common tail of every main menu path: mail
                                                                        // list, MailInit, challenge list, the caller's
                                                                        // complete, _preventInput deactivated, then
                                                                        // MainMenuUI.Init. Each step waits for the previous
                                                                        // request's callback.
                                                                        ServerRequest._instance.requestMailList(delegate (object mailList){
                                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                            {
                                                                                if (complete != null)
                                                                                {
                                                                                    // The caller's complete runs before _preventInput is
                                                                                    // deactivated and before MainMenuUI.Init, so it sees
                                                                                    // the menu in its pre-Init state.
                                                                                    complete();
                                                                                }
                                                                                // _preventInput is deactivated only here, after
                                                                                // every request of the chain has answered. Until
                                                                                // then it stays active through all the popups.
                                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                // Init is called last, after complete. Code placed
                                                                                // in complete that needs an initialised MainMenuUI
                                                                                // runs too early.
                                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                                            });
                                                                        });
                                                                    };
                                                                    // Shown only while IsAlreadyGetRecommender is 0. No
                                                                    // code here sets that flag, so the box appears on
                                                                    // each first visit of a day for as long as the flag
                                                                    // stays 0.
                                                                    RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                                }
                                                                else
                                                                {
                                                                    // Recommender already handled: the same mail and
                                                                    // challenge tail runs directly, with no box.
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                }


                                                            });


                                                        });
                                                    });
                                                }
                                                else
                                                {
                                                    // Non-starter path after the event box: attendance
                                                    // is requested directly. Its callback repeats the
                                                    // scene, music, HideLine and level manager setup
                                                    // that already ran before the event request.
                                                    ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                                    {
                                                        LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                        // _currScene already equals scene at this point.
                                                        // SetMainMenuBGM, HideLine and
                                                        // MainGameLevelManager.Init run for a second time on
                                                        // this path.
                                                        _currScene = scene;
                                                        BGMCtrl.Instance.SetMainMenuBGM();
                                                        GameManager.Instance.HideLine();
                                                        BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                                        //출석체크 연출
                                                        BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate () {
                                                            // 추천인 패널 보여주기
                                                            if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                            {
                                                                // Same recommender handling as the starter path: one
                                                                // action serves as both callbacks of the box.
                                                                System.Action mailThenMissions = delegate () {
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList){
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                };
                                                                // The recommender box is the last popup on this path
                                                                // before the mail and challenge requests.
                                                                RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                            }
                                                            else
                                                            {
                                                                // No recommender box due: the tail follows the
                                                                // attendance presentation at once.
                                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                {
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            }


                                                        });
                                                    });

                                                }

                                            });
                                        }
                                        else
                                        {
                                            // Empty event list on the first visit: no event box
                                            // and no starter box. Attendance is requested
                                            // immediately.
                                            ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                            {
                                                // The day is recorded first, then the setup from the
                                                // start of the branch is repeated before the
                                                // attendance presentation.
                                                LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                _currScene = scene;
                                                BGMCtrl.Instance.SetMainMenuBGM();
                                                GameManager.Instance.HideLine();
                                                BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                                //출석체크 연출
                                                BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate ()
                                                {
                                                    // 추천인 패널 보여주기
                                                    if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                    {
                                                        // Both recommender outcomes lead into this same
                                                        // mail-then-challenge action.
                                                        System.Action mailThenMissions = delegate ()
                                                        {
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        };
                                                        // Passing the action twice means the box can't end
                                                        // the chain without starting the tail.
                                                        RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                    }
                                                    else
                                                    {
                                                        // Recommender flag already non-zero: straight to the
                                                        // tail after attendance.
                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                        {
                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                            {
                                                                if (complete != null)
                                                                {
                                                                    complete();
                                                                }
                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                            });
                                                        });
                                                    }


                                                });



                                            });

                                        }
                                    });


                                }
                                // 오늘 이미 메인 메뉴를 들어간적이 있으면
                                else
                                {
                                    // Already visited today. Setup runs at once, and no attendance
                                    // request is made. A cascade of popups follows, each gated by
                                    // a stored flag, tested in this order: event list, starter
                                    // sale, app store rating, free heart. A step whose flag is
                                    // already set is skipped and the next test is made, and the
                                    // later tests repeat inside the earlier popups' callbacks.
                                    _currScene = scene;
                                    BGMCtrl.Instance.SetMainMenuBGM();
                                    GameManager.Instance.HideLine();
                                    BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                    //event list 받아오기
                                    if (LocalDataManager.Instance.IsNoMoreShowEventPopup == 0)
                                    {
                                        ServerRequest._instance.requestEventList(delegate (object response153)
                                        {
                                            // Set before the list is read, as on the first visit.
                                            LocalDataManager.Instance.IsNoMoreShowEventPopup = 1;
                                            EventList[] events = ((Response153)response153).EVENT;
                                            if (events.Length > 0)
                                            {
                                                List<EventList> eventList = new List<EventList>();
                                                for (int i = 0; i < events.Length; i++)
                                                {
                                                    eventList.Add(events[i]);
                                                }

                                                // The starter, rating and heart tests follow from
                                                // this callback.
                                                EventBoxCtrl.ShowMessage(eventList, delegate ()
                                                {
                                                    // Here the starter box also needs
                                                    // IsAlreadyEnterMainMenu to be 0. The flag is set to
                                                    // 1 before the box is shown, so the box appears at
                                                    // most once while the flag stays 1, even if its
                                                    // callback never runs.
                                                    if (UserDataCtrl.Instance.IsShowStarter() && LocalDataManager.Instance.IsAlreadyEnterMainMenu == 0)
                                                    {
                                                        LocalDataManager.Instance.IsAlreadyEnterMainMenu = 1;
                                                        // The rating test comes next, from the starter box's
                                                        // callback. The starter argument isn't read.
                                                        StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {

                                                            // Rating box gate: IsGradeAppStoreRating must be 0
                                                            // and CurrEnterStage at least 5. With CurrEnterStage
                                                            // 4 the box is skipped and the heart test is made
                                                            // next; with 5 the box is shown first.
                                                            if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                                GameManager.Instance.CurrEnterStage >= 5) {
                                                                // Whatever the rating box reports, the heart test
                                                                // follows. The appGrade argument isn't read.
                                                                AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                                    // IsAlreadyShowFreeHeart is set to 1 before the mail
                                                                    // request, so this branch is taken once while the
                                                                    // flag stays 1. Apart from setting the flag, it runs
                                                                    // the same tail as the else branch.
                                                                    if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                        LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                        //하트 지급
                                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                        {
                                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                            {
                                                                                if (complete != null)
                                                                                {
                                                                                    complete();
                                                                                }
                                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                                            });
                                                                        });
                                                                    } else {
                                                                        // Heart flag already set: only the tail runs after
                                                                        // the rating box.
                                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                        {
                                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                            {
                                                                                if (complete != null)
                                                                                {
                                                                                    complete();
                                                                                }
                                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                                            });
                                                                        });
                                                                    }
                                                                });
                                                            } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                // No rating box due after the starter box: the heart
                                                                // test is made directly.
                                                                LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                //하트 지급
                                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                {
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            } else {
                                                                // Starter shown, no rating box and heart flag set:
                                                                // the plain tail.
                                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                {
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            }

                                                        });
                                                    } else if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                              GameManager.Instance.CurrEnterStage >= 5)
                                                    {
                                                        // Starter box not due, because IsShowStarter is
                                                        // false or IsAlreadyEnterMainMenu is already 1: the
                                                        // rating box opens the rest of the cascade after the
                                                        // event box.
                                                        AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                            // Same heart test as after the starter box, reached
                                                            // here without it.
                                                            if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                //하트 지급
                                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                {
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            } else {
                                                                // Rating box shown but heart flag already set.
                                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                {
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            }
                                                        });
                                                    } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                        // Neither starter nor rating box due after the event
                                                        // box: only the heart test remains.
                                                        LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                        //하트 지급
                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                        {
                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                            {
                                                                if (complete != null)
                                                                {
                                                                    complete();
                                                                }
                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                            });
                                                        });
                                                    } else {
                                                        // Nothing left due after the event box: the tail
                                                        // runs directly.
                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                        {
                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                            {
                                                                if (complete != null)
                                                                {
                                                                    complete();
                                                                }
                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                            });
                                                        });
                                                    }

                                                });
                                            }
                                        });
                                    }
                                    else if (UserDataCtrl.Instance.IsShowStarter() && LocalDataManager.Instance.IsAlreadyEnterMainMenu == 0)
                                    {
                                        // Event popup already handled on an earlier visit: the
                                        // starter test opens the cascade. The flag is set before
                                        // the box, as on the event-box path.
                                        LocalDataManager.Instance.IsAlreadyEnterMainMenu = 1;
                                        StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {

                                            // Same rating gate, evaluated when the starter box
                                            // calls back rather than when the menu loads.
                                            if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                GameManager.Instance.CurrEnterStage >= 5) {
                                                // From here the heart test repeats inside the rating
                                                // box's callback.
                                                AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                    // Flag set first, then the tail.
                                                    if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                        LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                        //하트 지급
                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                        {
                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                            {
                                                                if (complete != null)
                                                                {
                                                                    complete();
                                                                }
                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                            });
                                                        });
                                                    } else {
                                                        // Heart flag already set: plain tail after the
                                                        // rating box.
                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                        {
                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                            {
                                                                if (complete != null)
                                                                {
                                                                    complete();
                                                                }
                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                            });
                                                        });
                                                    }
                                                });
                                            } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                // Starter shown but no rating box due: the heart
                                                // test follows directly.
                                                LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                //하트 지급
                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                {
                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                    {
                                                        if (complete != null)
                                                        {
                                                            complete();
                                                        }
                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                    });
                                                });
                                            } else {
                                                // Starter shown, no rating box, heart flag set:
                                                // plain tail.
                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                {
                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                    {
                                                        if (complete != null)
                                                        {
                                                            complete();
                                                        }
                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                    });
                                                });
                                            }

                                        });
                                    }
                                    else if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                         GameManager.Instance.CurrEnterStage >= 5) {
                                        // Neither event nor starter box due: the rating box, when
                                        // CurrEnterStage is at least 5 and no rating has been
                                        // recorded, opens the cascade.
                                        AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                            // The heart test runs from the rating box's callback.
                                            if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                //하트 지급
                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                {
                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                    {
                                                        if (complete != null)
                                                        {
                                                            complete();
                                                        }
                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                    });
                                                });
                                            } else {
                                                // Rating box only: tail with no heart flag change.
                                                ServerRequest._instance.requestMailList(delegate (object mailList)
                                                {
                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                    {
                                                        if (complete != null)
                                                        {
                                                            complete();
                                                        }
                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                    });
                                                });
                                            }
                                        });
                                    } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                        // Only the heart step remains due on this visit.
                                        LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                        //하트 지급
                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                        {
                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                            {
                                                if (complete != null)
                                                {
                                                    complete();
                                                }
                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                BaseUI<MainMenuUI>.Instance.Init();
                                            });
                                        });
                                    } else {
                                        // Every gate closed: the menu goes straight to the mail
                                        // and challenge tail, the shortest main menu path.
                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                        {
                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                            {
                                                if (complete != null)
                                                {
                                                    complete();
                                                }
                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                BaseUI<MainMenuUI>.Instance.Init();
                                            });
                                        });
                                    }


                                }
                            }
                            else
                            {
                                // Nation code "0": the nation held by GameManager is sent first,
                                // and everything below waits for that answer, including the write
                                // to _currScene. Until then _currScene still names the scene that
                                // LoadSceneAsync already unloaded.
                                ServerRequest._instance.requestSetNationInfo(GameManager.Instance.nation, delegate (System.Object nation)
                                {
                                    // 오늘 한번도 메인 메뉴를 들어간 적이 없으면
                                    if (LocalDataManager.Instance.Today != UserDataCtrl.DateTime.Now.Day)
                                    {
                                        // From here the code mirrors the known-nation branch step
                                        // for step. A first visit of the day goes through events,
                                        // starter, attendance and recommender; a later visit goes
                                        // through the flag cascade.
                                        _currScene = scene;
                                        BGMCtrl.Instance.SetMainMenuBGM();
                                        GameManager.Instance.HideLine();
                                        // Same setup as the known-nation first visit, done before
                                        // the event request.
                                        BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                        //event list 받아오기
                                        ServerRequest._instance.requestEventList(delegate (object response153)
                                        {
                                            // Marked handled on arrival, whatever the list holds.
                                            LocalDataManager.Instance.IsNoMoreShowEventPopup = 1;
                                            // The same Response153 cast as in the known-nation
                                            // branch.
                                            EventList[] events = ((Response153)response153).EVENT;
                                            // Non-empty list: event box first; otherwise
                                            // attendance directly.
                                            if (events.Length > 0)
                                            {
                                                // Order-preserving copy for
                                                // EventBoxCtrl.ShowMessage.
                                                List<EventList> eventList = new List<EventList>();
                                                for (int i = 0; i < events.Length; i++)
                                                {
                                                    eventList.Add(events[i]);
                                                }

                                                // Starter and attendance continue from the event
                                                // box's callback.
                                                EventBoxCtrl.ShowMessage(eventList, delegate ()
                                                {
                                                    // As in the known-nation branch,
                                                    // IsAlreadyEnterMainMenu isn't consulted on the
                                                    // first visit of the day.
                                                    if (UserDataCtrl.Instance.IsShowStarter())
                                                    {
                                                        // Starter box before attendance on this path.
                                                        StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {
                                                            // Today is recorded only when attendance answers. If
                                                            // attendance never answers, the next entry is again
                                                            // treated as the first of the day.
                                                            ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                                            {
                                                                LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                                //출석체크 연출
                                                                BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate () {
                                                                    // 추천인 패널 보여주기
                                                                    if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                                    {
                                                                        // One action for both recommender callbacks, as in
                                                                        // the other branches.
                                                                        System.Action mailThenMissions = delegate () {
                                                                            ServerRequest._instance.requestMailList(delegate (object mailList){
                                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                                {
                                                                                    if (complete != null)
                                                                                    {
                                                                                        complete();
                                                                                    }
                                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                                });
                                                                            });
                                                                        };
                                                                        // The recommender box sits between the attendance
                                                                        // presentation and the tail.
                                                                        RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                                    }
                                                                    else
                                                                    {
                                                                        // No recommender box due: the tail runs directly.
                                                                        ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                        {
                                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                            {
                                                                                if (complete != null)
                                                                                {
                                                                                    complete();
                                                                                }
                                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                                            });
                                                                        });
                                                                    }


                                                                });
                                                            });
                                                        });
                                                    }
                                                    else
                                                    {
                                                        // Non-starter path: attendance directly after the
                                                        // event box, then the repeated setup.
                                                        ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                                        {
                                                            // The day is recorded before the repeated scene and
                                                            // music setup.
                                                            LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                            // A second assignment of the same scene on this
                                                            // path.
                                                            _currScene = scene;
                                                            BGMCtrl.Instance.SetMainMenuBGM();
                                                            GameManager.Instance.HideLine();
                                                            BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                                            //출석체크 연출
                                                            BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate () {
                                                                // 추천인 패널 보여주기
                                                                if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                                {
                                                                    // Recommender action shared by both callbacks.
                                                                    System.Action mailThenMissions = delegate () {
                                                                        ServerRequest._instance.requestMailList(delegate (object mailList){
                                                                            BaseUI<MainMenuUI>.Instance.MailInit();
                                                                            ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                            {
                                                                                if (complete != null)
                                                                                {
                                                                                    complete();
                                                                                }
                                                                                BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                BaseUI<MainMenuUI>.Instance.Init();
                                                                            });
                                                                        });
                                                                    };
                                                                    // Either box outcome starts the tail.
                                                                    RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                                }
                                                                else
                                                                {
                                                                    // Recommender handled: tail only.
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                }


                                                            });
                                                        });

                                                    }

                                                });
                                            }
                                            else
                                            {
                                                // Empty event list on the first visit after the
                                                // nation request: attendance at once, with no
                                                // starter box.
                                                ServerRequest._instance.requestAttendance(delegate (System.Object attendCnt)
                                                {
                                                    // Recording the day here moves later visits on the
                                                    // same day number to the cascade branch.
                                                    LocalDataManager.Instance.Today = UserDataCtrl.DateTime.Now.Day;
                                                    // Repeats the scene record already made before the
                                                    // event request.
                                                    _currScene = scene;
                                                    BGMCtrl.Instance.SetMainMenuBGM();
                                                    GameManager.Instance.HideLine();
                                                    BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                                    //출석체크 연출
                                                    BaseUI<MainMenuUI>.Instance.ShowAttendance(delegate () {
                                                        // 추천인 패널 보여주기
                                                        if (LocalDataManager.Instance.IsAlreadyGetRecommender == 0)
                                                        {
                                                            // Shared recommender action, as above.
                                                            System.Action mailThenMissions = delegate () {
                                                                ServerRequest._instance.requestMailList(delegate (object mailList){
                                                                    BaseUI<MainMenuUI>.Instance.MailInit();
                                                                    ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                    {
                                                                        if (complete != null)
                                                                        {
                                                                            complete();
                                                                        }
                                                                        BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                        BaseUI<MainMenuUI>.Instance.Init();
                                                                    });
                                                                });
                                                            };
                                                            // The tail waits for this box to call back.
                                                            RecommenderBoxCtrl.ShowMessage(mailThenMissions, mailThenMissions);
                                                        }
                                                        else
                                                        {
                                                            // Recommender handled: tail straight after
                                                            // attendance.
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        }


                                                    });



                                                });

                                            }
                                        });


                                    }
                                    // 오늘 이미 메인 메뉴를 들어간적이 있으면
                                    else
                                    {
                                        // Repeat visit after the nation request: setup at once, no
                                        // attendance request, then the flag cascade.
                                        _currScene = scene;
                                        BGMCtrl.Instance.SetMainMenuBGM();
                                        GameManager.Instance.HideLine();
                                        BaseLevelManager<MainGameLevelManager>.Instance.Init();

                                        //event list 받아오기
                                        if (LocalDataManager.Instance.IsNoMoreShowEventPopup == 0)
                                        {
                                            // The event list is requested only while
                                            // IsNoMoreShowEventPopup is 0.
                                            ServerRequest._instance.requestEventList(delegate (object response153)
                                            {
                                                // Marked before the array is read.
                                                LocalDataManager.Instance.IsNoMoreShowEventPopup = 1;
                                                EventList[] events = ((Response153)response153).EVENT;
                                                // Only a non-empty list opens the event box.
                                                if (events.Length > 0)
                                                {
                                                    List<EventList> eventList = new List<EventList>();
                                                    for (int i = 0; i < events.Length; i++)
                                                    {
                                                        eventList.Add(events[i]);
                                                    }

                                                    // Starter, rating and heart tests follow from the
                                                    // event box.
                                                    EventBoxCtrl.ShowMessage(eventList, delegate ()
                                                    {
                                                        // The starter box needs both IsShowStarter and
                                                        // IsAlreadyEnterMainMenu 0 on a repeat visit.
                                                        if (UserDataCtrl.Instance.IsShowStarter() && LocalDataManager.Instance.IsAlreadyEnterMainMenu == 0)
                                                        {
                                                            // Set before the box appears, so it shows once while
                                                            // the flag stays 1.
                                                            LocalDataManager.Instance.IsAlreadyEnterMainMenu = 1;
                                                            // The starter box's callback runs the rating gate.
                                                            StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {

                                                                // CurrEnterStage must be at least 5, and no rating
                                                                // recorded, for the rating box.
                                                                if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                                    GameManager.Instance.CurrEnterStage >= 5) {
                                                                    // The heart test follows the rating box.
                                                                    AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                                        // One-time heart branch, gated by
                                                                        // IsAlreadyShowFreeHeart.
                                                                        if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                            // Flag written before the mail request.
                                                                            LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                            //하트 지급
                                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                            {
                                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                                {
                                                                                    if (complete != null)
                                                                                    {
                                                                                        complete();
                                                                                    }
                                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                                });
                                                                            });
                                                                        } else {
                                                                            // Heart flag already set: plain tail.
                                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                            {
                                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                                {
                                                                                    if (complete != null)
                                                                                    {
                                                                                        complete();
                                                                                    }
                                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                                });
                                                                            });
                                                                        }
                                                                    });
                                                                } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                    // No rating box due: heart test after the starter
                                                                    // box.
                                                                    LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                    //하트 지급
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                } else {
                                                                    // Starter only: plain tail.
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                }

                                                            });
                                                        }
                                                        else if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                            GameManager.Instance.CurrEnterStage >= 5) {
                                                            // Starter not due: rating box after the event box.
                                                            AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                                // Heart test from the rating box's callback.
                                                                if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                                    // One-time heart flag set before the tail.
                                                                    LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                                    //하트 지급
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                } else {
                                                                    // Rating box, then plain tail.
                                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                                    {
                                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                        {
                                                                            if (complete != null)
                                                                            {
                                                                                complete();
                                                                            }
                                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                                        });
                                                                    });
                                                                }
                                                            });
                                                        } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                            // Only the heart remains after the event box.
                                                            LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                            //하트 지급
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        } else {
                                                            // No popup after the event box: plain tail.
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        }

                                                    });
                                                }
                                            });
                                        }
                                        else if (UserDataCtrl.Instance.IsShowStarter() && LocalDataManager.Instance.IsAlreadyEnterMainMenu == 0)
                                        {
                                            // Event popup already handled: the starter box opens
                                            // the cascade on this nation path.
                                            LocalDataManager.Instance.IsAlreadyEnterMainMenu = 1;
                                            // Rating and heart tests follow from the starter box's
                                            // callback.
                                            StarterSaleBoxCtrl.ShowMessage(delegate (System.Object starter) {

                                                // Same rating gate as elsewhere: rating flag 0 and
                                                // CurrEnterStage at least 5.
                                                if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                                            GameManager.Instance.CurrEnterStage >= 5) {
                                                    // Heart test from the rating box's callback.
                                                    AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                        // Flag set first so this branch runs once while it
                                                        // stays 1.
                                                        if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                            // The heart flag is written to LocalDataManager
                                                            // before any request is sent.
                                                            LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                            //하트 지급
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        } else {
                                                            // Heart flag already set: plain tail.
                                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                                            {
                                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                                {
                                                                    if (complete != null)
                                                                    {
                                                                        complete();
                                                                    }
                                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                                });
                                                            });
                                                        }
                                                    });
                                                } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                    // No rating box due after the starter box.
                                                    LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                    //하트 지급
                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                    {
                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                        {
                                                            if (complete != null)
                                                            {
                                                                complete();
                                                            }
                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                        });
                                                    });
                                                } else {
                                                    // Starter only, then plain tail.
                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                    {
                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                        {
                                                            if (complete != null)
                                                            {
                                                                complete();
                                                            }
                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                        });
                                                    });
                                                }

                                            });
                                        }
                                        else if (LocalDataManager.Instance.IsGradeAppStoreRating == 0 &&
                                            GameManager.Instance.CurrEnterStage >= 5) {
                                            // Neither event nor starter due: rating box first.
                                            AppStoreGradeBoxCtrl.ShowMessage(delegate (System.Object appGrade) {
                                                // Heart test after the rating box.
                                                if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                                    // One-time flag set before the tail.
                                                    LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                                    //하트 지급
                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                    {
                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                        {
                                                            if (complete != null)
                                                            {
                                                                complete();
                                                            }
                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                        });
                                                    });
                                                } else {
                                                    // Rating box, then plain tail.
                                                    ServerRequest._instance.requestMailList(delegate (object mailList)
                                                    {
                                                        BaseUI<MainMenuUI>.Instance.MailInit();
                                                        ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                        {
                                                            if (complete != null)
                                                            {
                                                                complete();
                                                            }
                                                            BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                            BaseUI<MainMenuUI>.Instance.Init();
                                                        });
                                                    });
                                                }
                                            });
                                        } else if (LocalDataManager.Instance.IsAlreadyShowFreeHeart == 0) {
                                            // Only the heart step due.
                                            LocalDataManager.Instance.IsAlreadyShowFreeHeart = 1;
                                            //하트 지급
                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                            {
                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                {
                                                    if (complete != null)
                                                    {
                                                        complete();
                                                    }
                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                });
                                            });
                                        } else {
                                            // Every gate closed: straight to the mail and
                                            // challenge tail.
                                            ServerRequest._instance.requestMailList(delegate (object mailList)
                                            {
                                                BaseUI<MainMenuUI>.Instance.MailInit();
                                                ServerRequest._instance.requestChallengeList(delegate (object challengeList)
                                                {
                                                    if (complete != null)
                                                    {
                                                        complete();
                                                    }
                                                    BaseUI<MainMenuUI>.Instance._preventInput.SetActive(false);

                                                    BaseUI<MainMenuUI>.Instance.Init();
                                                });
                                            });
                                        }


                                    }
                                });
                            }
                        }));
                    });
                });
                break;
            // World map: snow on and menu music, then the caller's complete, then
            // LevelCreater.StopSyquence and InitRelatedIngame on both level managers, then the
            // fader off. complete runs before those calls, so it sees the state from before the
            // sequence is stopped and the managers are reset.
            case GameScene.WORLDMAP:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        BGMCtrl.Instance.SetMainMenuBGM();
                        if (complete != null)
                        {
                            complete();
                        }
                        LevelCreater.Instance.StopSyquence();
                        BaseLevelManager<MainGameLevelManager>.Instance.InitRelatedIngame();
                        BaseLevelManager<CustomGameLevelManager>.Instance.InitRelatedIngame();
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Basic stage: like the world map, but with snow off and only MainGameLevelManager
            // re-initialised. CustomGameLevelManager isn't touched.
            case GameScene.BASICSTAGE:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OffSnow();
                        _currScene = scene;
                        BGMCtrl.Instance.SetMainMenuBGM();
                        if (complete != null)
                        {
                            complete();
                        }
                        LevelCreater.Instance.StopSyquence();
                        BaseLevelManager<MainGameLevelManager>.Instance.InitRelatedIngame();
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Play scene: snow off, and BGMCtrl isn't called, so no music change is made here.
            // complete runs before the fader goes off.
            case GameScene.PLAYGAME:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OffSnow();
                        _currScene = scene;
                        if (complete != null)
                        {
                            complete();
                        }
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Editor: snow off, SetLinePos with 0.9f, then editor music, then complete, then the
            // fader off.
            case GameScene.EDITOR:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OffSnow();
                        _currScene = scene;
                        GameManager.Instance.SetLinePos(0.9f);
                        BGMCtrl.Instance.SetEditorBGM();
                        if (complete != null)
                        {
                            complete();
                        }
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // User levels: snow on and menu music. This and EDITOR are the only fader cases that
            // call SetLinePos; here it's given 1.85f.
            case GameScene.USERLEVEL:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        BGMCtrl.Instance.SetMainMenuBGM();
                        GameManager.Instance.SetLinePos(1.85f);
                        if (complete != null)
                        {
                            complete();
                        }
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Item shop: snow on, menu music and HideLine before complete and the fader
            // switch-off.
            case GameScene.ITEMSHOP:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        BGMCtrl.Instance.SetMainMenuBGM();
                        GameManager.Instance.HideLine();
                        if (complete != null)
                        {
                            complete();
                        }

                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Collection: the same steps as the item shop, for its own scene.
            case GameScene.COLLECTION:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        BGMCtrl.Instance.SetMainMenuBGM();
                        GameManager.Instance.HideLine();
                        if (complete != null)
                        {
                            complete();
                        }
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // Title: the one scene that passes the busy guard while another load runs. It loads
            // like the others: snow on, no music change, complete, then the fader off.
            case GameScene.TITLE:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        if (complete != null)
                        {
                            complete();
                        }
                        GameManager.Instance.TurnOffFader();
                    }));
                });
                break;
            // No fader: the load starts at once, and complete runs after the unload. INTRO, SPLASH
            // and THEMAINTRO differ only in the scene loaded.
            case GameScene.INTRO:
                StartCoroutine(LoadSceneAsync(scene, delegate () {
                    GameManager.Instance.OffSnow();
                    _currScene = scene;
                    if (complete != null)
                    {
                        complete();
                    }
                }));
                break;
            // Same steps as INTRO for the splash scene.
            case GameScene.SPLASH:
                StartCoroutine(LoadSceneAsync(scene, delegate () {
                    GameManager.Instance.OffSnow();
                    _currScene = scene;
                    if (complete != null)
                    {
                        complete();
                    }
                }));
                break;
            // Same steps as INTRO for the theme intro scene.
            case GameScene.THEMAINTRO:
                StartCoroutine(LoadSceneAsync(scene, delegate () {
                    GameManager.Instance.OffSnow();
                    _currScene = scene;
                    if (complete != null) {
                        complete();
                    }
                }));
                break;
            // No fader and snow off, like INTRO, but editor music is set as in EDITOR, with no
            // SetLinePos.
            case GameScene.EDITORTUTO:
                StartCoroutine(LoadSceneAsync(scene, delegate () {
                    GameManager.Instance.OffSnow();
                    _currScene = scene;
                    BGMCtrl.Instance.SetEditorBGM();
                    if (complete != null) {
                        complete();
                    }
                }));
                break;
            // Trophy room: the fader stays on through the user and nation trophy requests and the
            // optional winner request. It goes off only together with complete, in whichever
            // branch ends the chain.
            case GameScene.TROPHY:
                GameManager.Instance.TurnOnFader(delegate ()
                {
                    StartCoroutine(LoadSceneAsync(scene, delegate () {
                        GameManager.Instance.OnSnow();
                        _currScene = scene;
                        // User trophy info, then nation trophy info, each requested only after the
                        // previous one answers. Neither response is read here.
                        ServerRequest._instance.requestGetUserTrophyInfo(delegate (object userTrophyInfo) {
                            ServerRequest._instance.requestGetNationTrophyInfo(delegate (object nationTrophyInfo) {
                                // Menu music starts only after both trophy requests have answered,
                                // while the fader is still on.
                                BGMCtrl.Instance.SetMainMenuBGM();

                                // 기간 이벤트 체크
                                if (LocalDataManager.Instance.IsAlreadyShowTrophyWinner == 1)
                                {
                                    // Winner box already shown: finish at once.
                                    if (complete != null)
                                    {
                                        complete();
                                    }
                                    GameManager.Instance.TurnOffFader();
                                }
                                else
                                {
                                    // The shown flag is set and saved before the winner list is
                                    // requested. Even if that request yields no list, later visits
                                    // take the branch above while the flag stays 1.
                                    LocalDataManager.Instance.IsAlreadyShowTrophyWinner = 1;
                                    LocalDataManager.Instance.SaveLocalData();
                                    // The response is null-checked and cast to WinnerTrophy[].
                                    // Both branches call complete and turn the fader off, but only
                                    // the non-null branch shows TrophyWinnerBox.
                                    ServerRequest._instance.requestGetTrophyWinnerArr(delegate (object trophyArr) {
                                        if (trophyArr != null)
                                        {
                                            WinnerTrophy[] winners = (WinnerTrophy[])trophyArr;
                                            // The winner box is shown before complete runs and
                                            // before the fader goes off.
                                            TrophyWinnerBox.ShowMessage(winners);
                                            if (complete != null)
                                            {
                                                complete();
                                            }
                                            GameManager.Instance.TurnOffFader();
                                        }
                                        else
                                        {
                                            if (complete != null)
                                            {
                                                complete();
                                            }
                                            GameManager.Instance.TurnOffFader();
                                        }
                                    });

                                }
                            });
                        });

                    }));
                });
                break;
        }
        // The only yield. Everything above ran synchronously within the StartCoroutine call, and
        // this coroutine ends a frame later, while the loads it started run as their own
        // coroutines.
        yield return null;
    }

    /// <summary>
    /// Loads the target additively and waits for it, unloads the scene recorded in _currScene,
    /// waits one more frame, then runs the case's delegate and clears the busy flag. Additive mode
    /// keeps the outgoing scene in place until the explicit unload, so both scenes exist while the
    /// new one loads.
    /// </summary>
    IEnumerator LoadSceneAsync(GameScene scene, System.Action complete)
    {
        // FindSceneName supplies the name for the target value. The load runs in the background,
        // and the loop below only waits for it.
        AsyncOperation loadAsync = SceneManager.LoadSceneAsync(FindSceneName(scene), LoadSceneMode.Additive);
        // Polls once per frame until the operation is done. allowSceneActivation is left at its
        // default, so the loaded scene activates as soon as it's ready.
        while (!loadAsync.isDone)
        {
            yield return null;
        }
        D.Log("Scene " + scene + " was Loaded");
        D.Log("Unload Scene : " + _currScene);

        // Synchronous unload by name of the scene recorded before this transition. Because
        // _currScene is written only in the completion delegates, it still names the outgoing
        // scene here. On the very first transition it's DEFAULT, whose name from FindSceneName is
        // null.
        SceneManager.UnloadScene(this.FindSceneName(_currScene));

        // One frame passes between the unload and the completion delegate.
        yield return null;

        // This complete is the case's own delegate, not the caller's action. The caller's action
        // is called inside it, or from server callbacks it starts.
        if (complete != null)
        {
            D.Log("complete Action was operated at Scene " + scene);
            complete();
        }

        // Cleared after the delegate returns, so a GotoScene made inside the delegate still meets
        // the busy guard and is dropped unless it targets TITLE.
        _isLoading = false;
    }

    /// <summary>
    /// Maps a GameScene value to its scene name string. LoadSceneAsync uses it both for the scene
    /// to load and for the scene to unload. Values without a case return null.
    /// </summary>
    public string FindSceneName(GameScene scene)
    {
        string name = null;
        switch (scene)
        {
            case GameScene.MAINMENU:
                name = _mainmenuScene;
                break;
            case GameScene.WORLDMAP:
                name = _worldMapScene;
                break;
            case GameScene.BASICSTAGE:
                name = _basicStageScene;
                break;
            case GameScene.PLAYGAME:
                name = _playGameScene;
                break;
            case GameScene.EDITOR:
                name = _editorScene;
                break;
            case GameScene.USERLEVEL:
                name = _userLevelScene;
                break;
            case GameScene.COLLECTION:
                name = _collectionScene;
                break;
            case GameScene.ITEMSHOP:
                name = _itemshopScene;
                break;
            case GameScene.TITLE:
                name = _titleScene;
                break;
            case GameScene.INTRO:
                name = _introScene;
                break;
            case GameScene.SPLASH:
                name = _splashScene;
                break;
            case GameScene.THEMAINTRO:
                name = _themaIntroScene;
                break;
            case GameScene.EDITORTUTO:
                name = _editorTutoScene;
                break;
            case GameScene.TROPHY:
                name = _trophyScene;
                break;
            // DEFAULT, the value Awake sets, lands here, so the first unload receives a null name.
            default:
                D.Log("Unvalued scene name was called : name is " + scene);
                break;
        }
        return name;
    }
}
