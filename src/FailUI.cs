/*
 * Runs the failure popup shown after a lost stage and routes the player to a retry, the stage
 * flow, the world flow or the main menu. Set must come first: it stores the game mode and four
 * callbacks and hides every panel and button group. StartSyquence then blocks UI input, puts this
 * popup on the popup stack with OnWorld as the back action, and starts one of three coroutines:
 * the user-map sequence for game mode 1, the pre-test sequence when GameManager reports a
 * pre-test, and otherwise the basic animated sequence. Each sequence ends by unblocking input.
 * Each exit button plays a one-second finish animation, runs the clear callback and then its flow,
 * and falls back to the main menu when that flow is null.
 */
using UnityEngine;
using System;
using System.Collections;

public class FailUI : BaseUI<FailUI> {
    [Header("-Userworld")]
    [SerializeField]
    private GameObject _basicGO;
    [SerializeField]
    private GameObject _startGO;
    [SerializeField]
    private GameObject _loopGO;
    [SerializeField]
    private GameObject _finishGO;
    [SerializeField]
    private GameObject _failCharacterGO;
    [SerializeField]
    private UnityEngine.UI.Image[] _charImageArr;

    [Header("-Userworld")]
    [SerializeField]
    private GameObject _userGO;
    [SerializeField]
    private ProfileIcon _profileIcon;

    /// <summary>
    /// The clear callback runs before any exit flow. Any of these four callbacks may be null.
    /// </summary>
    private Action _clearRelativeCurrGameAction;
    private Action _replayFlow;
    private Action _worldFlow;
    private Action _stageFlow;


    public GameObject _userBtnSet;
    public GameObject _nonePassBtnSet;
    public GameObject _passBtnSet;
    public GameObject _preTestBtnSet;


    /// <summary>
    /// A value of 1 selects the user-map path and also turns hints off. Any other value uses the
    /// basic or pre-test path.
    /// </summary>
    private int _gamemode;

    public void StartSyquence() {

        GameManager.Instance.UIBlock(true);
        // The top popup entry is popped before this one is pushed with OnWorld as its close
        // action. The back key is also routed to OnWorld.
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.PushPopupBox(this.gameObject, OnWorld);
        GameManager.Instance.SetBackEventByCurrDepth(OnWorld);

        if (_gamemode == 1 ) {
            // GradeFlow receives UserShow as a callback, so the popup appears only when that flow
            // calls it.
            SceneCtrl<UserLevelSceneCtrl>.Instance.GradeFlow(UserShow);
        }
        else {
            BasicShow();
        }
    }

    private void UserShow(Action complete) {

        Show();
        StartCoroutine("UserSyquence");
    }

    private void BasicShow() {
        Show();
        // Coroutines are started by name, so each string must match its method name exactly.
        StartCoroutine(GameManager.Instance.IsPretest ? "PreTestSyquence" : "BasicSyquence");
    }

    /// <summary>
    /// The buttons run the flows under other names: OnPlay runs replay, OnMain runs world and
    /// OnWorld runs stage.
    /// </summary>
    public void Set(int gamemode, Action clearRelativeCurrGame, Action replay, Action world, Action stage ) {

        _gamemode = gamemode;

        _clearRelativeCurrGameAction = clearRelativeCurrGame;
        _replayFlow = replay;
        _worldFlow = world;
        _stageFlow = stage;
        // The popup stays inactive until StartSyquence shows it.
        this.gameObject.SetActive(false);

        _basicGO.SetActive(false);
        _startGO.SetActive(false);
        _loopGO.SetActive(false);
        _finishGO.SetActive(false);
        _failCharacterGO.SetActive(false);
        _userGO.SetActive(false);

        _passBtnSet.SetActive(false);
        _nonePassBtnSet.SetActive(false);
        _preTestBtnSet.SetActive(false);
        _userBtnSet.SetActive(false);

    }

    IEnumerator UserSyquence() {

        //usermap
        _userGO.SetActive(true);

        // The icon shows the nickname and image of the user map being played.
        _profileIcon.SetOtherProfileIcon(SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._nickname, SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._imgURL, null);

        _userBtnSet.SetActive(true);

        // Input has been blocked since StartSyquence and stays blocked through this delay, before
        // the buttons can be used.
        yield return new WaitForSeconds(0.55f);

        GameManager.Instance.UIBlock(false);
    }

    IEnumerator BasicSyquence() {

        //Basic
        for (int i = 0; i < _charImageArr.Length; i++) {
            // Every character image gets the same sprite, the one for the world being played.
            _charImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaChar(GameManager.Instance.CurrEnterWorld);
        }

        _basicGO.SetActive(true);

        _startGO.SetActive(true);
        // The start animation runs for one second before the looping state replaces it.
        yield return new WaitForSeconds(1.0f);

        _failCharacterGO.SetActive(true);

        _startGO.SetActive(false);
        _loopGO.SetActive(true);

        // A stage that is not yet open shows the pass button group and opens the hint prompt at
        // once. An open stage shows the group without pass.
        if (UserDataCtrl.Instance.IsOpenStage(GameManager.Instance.CurrEnterWorld, GameManager.Instance.CurrLocalStage) == false) {

            _passBtnSet.SetActive(true);
            _nonePassBtnSet.SetActive(false);
            _preTestBtnSet.SetActive(false);

            OnHint();
        }
        else {

            _passBtnSet.SetActive(false);
            _nonePassBtnSet.SetActive(true);
            _preTestBtnSet.SetActive(false);

        }
        GameManager.Instance.UIBlock(false);
    }

    IEnumerator PreTestSyquence() {

        _preTestBtnSet.SetActive(true);

        // The first callback runs on confirm and the second on cancel.
        ThemaOpenBoxCtrl.ShowMessage(GameManager.Instance.CurrEnterWorld, true, () => {

            int index = 0;

            // Worlds ONE to FIVE map to 1 to 5. Any other world leaves index at 0.
            switch (GameManager.Instance.CurrEnterWorld) {

                case CURRWORLD.ONE:
                    index = 1;
                    break;
                case CURRWORLD.TWO:
                    index = 2;
                    break;
                case CURRWORLD.THR:
                    index = 3;
                    break;
                case CURRWORLD.FOUR:
                    index = 4;
                    break;
                case CURRWORLD.FIVE:
                    index = 5;
                    break;
            }

            // The achievements for worlds TWO and FOUR are reported only while their local flag is
            // still 0.
            if (GameManager.Instance.CurrEnterWorld == CURRWORLD.TWO) {
                if (LocalDataManager.Instance.Achievement3 == 0) {
                    PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_COUNT3_CLEAR");
                }
            }
            if (GameManager.Instance.CurrEnterWorld == CURRWORLD.FOUR) {
                if (LocalDataManager.Instance.Achievement4 == 0) {
                    PlayServiceManager.reportAchievement("YOUR_ACHIEVEMENT_ID_COUNT4_CLEAR");
                }
            }

            // After the world map loads, the new-block list for this world opens, and closing that
            // list leads into the basic stage.
            SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () => {

                NewBlockListBoxCtrl.ShowMessage(index, () => {
                    GameManager.Instance.CurrEnterWorld = GameManager.Instance.CurrEnterWorld;
                    SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                });
            });
        }, () => {
            //취소버튼
            //월드 맵까지 간다
            if (_clearRelativeCurrGameAction != null) {
                _clearRelativeCurrGameAction();
            }

            // Without a stage flow, the player goes to the main menu.
            if (_stageFlow != null) {
                _stageFlow();
            }
            else {
                SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
            }

        });

        // Input is unblocked after a short delay, while the theme box may still be open.
        yield return new WaitForSeconds(0.55f);

        GameManager.Instance.UIBlock(false);
    }

    public void OnMain() {

        // This popup leaves the stack and time scale is restored before the one-second exit
        // animation starts.
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        StartCoroutine("MainSyquence");
    }

    IEnumerator MainSyquence() {

        _failCharacterGO.SetActive(false);
        _loopGO.SetActive(false);
        _finishGO.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        // The clear callback always runs before the world flow or the main-menu fallback.
        if (_clearRelativeCurrGameAction != null) {
            _clearRelativeCurrGameAction();
        }

        if (_worldFlow != null) {
            _worldFlow();
        }
        else {
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);

        }
    }

    public void OnWorld() {

        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        StartCoroutine("WorldSyquence");
    }

    IEnumerator WorldSyquence() {

        _failCharacterGO.SetActive(false);
        _loopGO.SetActive(false);
        _finishGO.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        if (_clearRelativeCurrGameAction != null) {
            _clearRelativeCurrGameAction();
        }

        // Only this exit switches to the main-menu music, and it does so before the stage flow
        // runs.
        BGMCtrl.Instance.SetMainMenuBGM();


        if (_stageFlow != null) {
            _stageFlow();
        }
        else {
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
        }
    }

    public void OnHint() {

        if (_gamemode == 1 ) {
            return;
        }

        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        // Stages up to 10 pass no ad action, so the prompt uses its one-button layout. From stage
        // 11 both options appear: stage 10 gets one button, stage 11 gets two.
        if (GameManager.Instance.CurrEnterStage <= 10 ) {
            HintMessageBoxCtrl.ShowMessage(OnHintByHeart, null, null);
        }
        else {
            HintMessageBoxCtrl.ShowMessage(OnHintByHeart, OnHintByAd, null);
        }
    }

    public void OnHintByHeart() {

        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        // Stages up to 10 open the hint with no heart check or payment. Later stages need one
        // heart.
        if (GameManager.Instance.CurrEnterStage <= 10 ) {
            HintBoxCtrl.ShowMessage(GameManager.Instance.CurrEnterStage, null, null);
        }
        else {

            if (UserDataCtrl.Instance.ChkHeart(1)) {

                // The heart is deducted and the hint shown only in the server callback, after the
                // request returns.
                ServerRequest._instance.requestStageClear(0, (int)ServerRequest.GetHeartType.HINT, GameManager.Instance.CurrLocalStage, 0, 0, 0, Utility.Instance.GetWorldIndex(GameManager.Instance.CurrEnterWorld), (data, returnCode) => {
                    UserDataCtrl.Instance.PaymentHeart(1);
                    HintBoxCtrl.ShowMessage(GameManager.Instance.CurrEnterStage, null, null);
                });
            }
            else {
                //하트가 없다..ㅠㅠ
                MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("WORLDMAP_006"));
            }
        }
    }

    public void OnHintByAd() {

        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        // The ad-reward request runs first. The ad plays in its callback, and the hint opens when
        // the ad's own callback fires.
        ServerRequest._instance.requestAdsReward((int)ServerRequest.AdRewardType.ACCELERATION_HINT, obj => {
            AppLovinManager.Show(() => {
                HintBoxCtrl.ShowMessage(GameManager.Instance.CurrEnterStage, null, null);
            });
        });
    }

    public void OnPlay() {
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        StartCoroutine("PlaySyquence");
    }

    IEnumerator PlaySyquence() {

        _failCharacterGO.SetActive(false);
        _loopGO.SetActive(false);
        _finishGO.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        // In both branches the clear callback runs before leaving. Only the destination differs.
        if (_replayFlow != null) {
            if (_clearRelativeCurrGameAction != null) {
                _clearRelativeCurrGameAction();
            }
            _replayFlow();
        }
        else {
            if (_clearRelativeCurrGameAction != null) {
                _clearRelativeCurrGameAction();
            }
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
        }
    }

    public void OnShowAd() {
        UnityAdsManager.ShowAds(UnityAdsManager.ADREWARD.CONTINUE);
    }
}
