/*
 * Runs the stage-clear result popup through one of three flows, chosen when it starts. The
 * user-map flow reports the clear to the server and shows trophies. The pretest flow offers to
 * open the current world. The basic-world flow reports the clear, may show a storybook page and
 * animates a present for any reward. Set stores the exit callbacks and hides every animation
 * object, and StartSyquence must come after it to register the popup and start the coroutine. The
 * coroutines wait on flags raised by button handlers, and OnNextLevel, OnStage and OnWorld share
 * one closing animation before their flow runs or the main menu loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class SuccessUI : BaseUI<SuccessUI>
{
    /// <summary>
    /// Runs before every exit flow and before the main-menu fallback; it may be null.
    /// </summary>
    System.Action _clearRelativeCurrGameAction;
    /// <summary>
    /// Exit flows for the next-level, stage and world buttons; when one is null its handler loads
    /// the main menu instead.
    /// </summary>
    System.Action _nextFlow, _worldFlow, _stageFlow;
    /// <summary>
    /// When non-null, StartSyquence picks the user-map flow, and UserWorldRewardSyquence invokes it
    /// once the box is shown.
    /// </summary>
    System.Action _browserAction;

    [SerializeField]
    GameObject _box;

    [SerializeField,Header("-Basicworld")]
    GameObject _basicGO;
    [SerializeField]
    GameObject _basicNoRewardGO, _basicNoRewardStart, _basicNoRewardLoop, _basicNoRewardFinish;
    [SerializeField]
    GameObject _presentStart, _presentIdle, _presentTouch, _presentBoomEffect, _presentOpen;
    [SerializeField]
    Text _presentCount;
    [SerializeField]
    GameObject _getRewardBtn;
    [SerializeField]
    Text _getRewardText;
    [SerializeField]
    Image[] _bgImageArr;
    [SerializeField]
    Image[] _charImageArr, _resultCharImageArr;

    [SerializeField,Header("-Userworld")]
    GameObject _userGO;
    [SerializeField]
    GameObject _userNoRewardGO;
    [SerializeField]
    GameObject _trophyParent;
    [SerializeField]
    Text _titleText;
    [SerializeField]
    GameObject _successText;
    [SerializeField]
    GameObject _oneGO, _oneTrophy1;
    [SerializeField]
    GameObject _twoGO;
    [SerializeField]
    GameObject[] _twoTrophyArr;
    [SerializeField]
    GameObject _threeGO;
    [SerializeField]
    GameObject[] _threeTrophyArr;
    [SerializeField]
    ProfileIcon _profileIcon;

    /// <summary>
    /// Set by SetTrophyCount before the user-map flow starts. 0 skips the trophy display, 1 and 2
    /// pick the one- and two-trophy layouts, and any larger value picks the three-trophy layout.
    /// </summary>
    int _trophyCount;
    /// <summary>
    /// Raised by OnConfirmGetTrophy, or directly when there are no trophies, so that
    /// UserWorldRewardSyquence can continue.
    /// </summary>
    bool _isConfirmGetTrophy;

    /// <summary>
    /// Write-only; BasicRewardSyquence also overwrites the same backing field from the server's
    /// reward.
    /// </summary>
    public int RewardCount { set { rewardCount = value; } }

    [SerializeField]
    GameObject _basicWorldBtns, _userWorldBtns, _preTestBtns;

    /// <summary>
    /// Every button group starts hidden on enable, and each coroutine turns on the group for its
    /// own flow at the end.
    /// </summary>
    void OnEnable()
    {
        _basicWorldBtns.SetActive(false);
        _userWorldBtns.SetActive(false);
        _preTestBtns.SetActive(false);
    }

    /// <summary>
    /// Stores the callbacks, clears the reward flag, hides every visual of all flows and leaves the
    /// popup hidden. The mode argument is not read here. The coroutines later turn on only what
    /// their flow needs.
    /// </summary>
    public void Set(int mode, Action clearRelativeCurrGame, Action next, Action world, Action stage, Action browserAction)
    {
        _browserAction = null;

        _clearRelativeCurrGameAction = clearRelativeCurrGame;
        _nextFlow = next;
        _worldFlow = world;
        _stageFlow = stage;
        _browserAction = browserAction;

        _box.SetActive(false);
        _isGetReward = false;

        _basicGO.SetActive(false);
        _basicNoRewardGO.SetActive(false);
        _basicNoRewardStart.SetActive(false);
        _basicNoRewardLoop.SetActive(false);
        _basicNoRewardFinish.SetActive(false);
        _presentStart.SetActive(false);
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(false);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);
        _presentCount.enabled = false;
        _getRewardBtn.SetActive(false);

        _userGO.SetActive(false);
        _userNoRewardGO.SetActive(false);
        _trophyParent.SetActive(false);
        _successText.SetActive(false);
        _oneGO.SetActive(false);
        _twoGO.SetActive(false);
        _threeGO.SetActive(false);
        _oneTrophy1.SetActive(false);
        for (int i = 0; i < _twoTrophyArr.Length; i++)
            _twoTrophyArr[i].SetActive(false);
        for (int i = 0; i < _threeTrophyArr.Length; i++)
            _threeTrophyArr[i].SetActive(false);

        Hide();
    }

    /// <summary>
    /// Replaces the top popup entry with this one and routes both the popup close and the back
    /// input to OnWorld.
    /// </summary>
    public void StartSyquence()
    {
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.PushPopupBox(gameObject, OnWorld);
        GameManager.Instance.SetBackEventByCurrDepth(OnWorld);
        // Cleared here so the basic and pretest flows never run a callback left over from an
        // earlier user-map run.
        _challengeCallback = null;

        // In the user-map flow nothing is shown until GradeFlow calls back. The callback it hands
        // over is stored and later takes the place of the profile display.
        if (_browserAction != null)
        {
            SceneCtrl<UserLevelSceneCtrl>.Instance.GradeFlow((challengeCallback) => {
                _challengeCallback = challengeCallback;
                Show();
                StartCoroutine("UserWorldRewardSyquence");
            });
        }
        else
        {
            Show();

            // Outside the user-map flow, the pretest flag chooses between the world-opening offer
            // and the normal reward sequence.
            if(GameManager.Instance.IsPretest)
            {
                StartCoroutine("PreTestRewardSyqunce");
            }
            else
            {
                StartCoroutine("BasicRewardSyquence");
            }
        }
    }

    /// <summary>
    /// Reports the user-map clear with the trophy count, then waits at least 0.25 s and until the
    /// server answers. It then reveals the trophies 0.1 s apart and waits for the player's
    /// confirmation before the ending.
    /// </summary>
    IEnumerator UserWorldRewardSyquence()
    {
        yield return null;

        _box.SetActive(true);
        _titleText.text = SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._title;
        if (_browserAction != null)
            _browserAction();

        bool isCompleteClearSend = false;
        _isConfirmGetTrophy = false;
        ServerRequest._instance.requestStageClear(1, (int)GAMERESULT.SUCCESS, 0,
            SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrMapKey(),
            0, _trophyCount, 0, (reward, record) =>
        {
            isCompleteClearSend = true;
        });


        yield return new WaitForSeconds(0.25f);
        // Continues only after the request callback has set the flag, so the trophies never appear
        // before the clear is recorded.
        while (!isCompleteClearSend)
            yield return null;
        
        // Example: with _trophyCount 2 the two-trophy layout turns on and each entry of
        // _twoTrophyArr appears 0.1 s after the previous one. A count of 5 would use the
        // three-trophy layout.
        if(_trophyCount > 0)
        {
            if(_trophyCount == 1)
            {
                _oneGO.SetActive(true);
                _oneTrophy1.SetActive(true);
            }
            else if(_trophyCount == 2)
            {
                _twoGO.SetActive(true);

                for (int i = 0; i < _twoTrophyArr.Length; i++)
                {
                    _twoTrophyArr[i].SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                _threeGO.SetActive(true);

                for (int i = 0; i < _threeTrophyArr.Length; i++)
                {
                    _threeTrophyArr[i].SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }
            }

            _trophyParent.SetActive(true);
        }
        else
        {
            // With no trophies there is nothing to confirm, so the wait below passes at once.
            _isConfirmGetTrophy = true;
        }

        while (!_isConfirmGetTrophy)
            yield return null;

        // A GradeFlow callback replaces the rest. Otherwise the map author's profile, the success
        // text after 0.3 s and the user-map buttons are shown.
        if(_challengeCallback != null)
        {
            _challengeCallback();
        }
        else
        {
            _profileIcon.SetOtherProfileIcon(
            SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._nickname,
            SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._imgURL, null);

            _trophyParent.SetActive(false);
            _userNoRewardGO.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            _successText.SetActive(true);

        if (_challengeCallback != null)
            _challengeCallback();

            _basicWorldBtns.SetActive(false);
            _userWorldBtns.SetActive(true);
            _preTestBtns.SetActive(false);
        }
    }

    public void OnConfirmGetTrophy()
    {
        _isConfirmGetTrophy = true;
    }

    public void SetTrophyCount(int count)
    {
        _userGO.SetActive(true);
        _trophyCount = count;
    }

    /// <summary>
    /// Cleared in Set and raised by OnGetReward; it gates the opening of the present.
    /// </summary>
    bool _isGetReward;

    /// <summary>
    /// Filled from the first reward entry returned by the main-stage clear; a value above 0 plays
    /// the present animation.
    /// </summary>
    int rewardCount;
    /// <summary>
    /// Received from GradeFlow in the user-map flow; null in the basic and pretest flows.
    /// </summary>
    System.Action _challengeCallback;
    /// <summary>
    /// Shows the pretest buttons and the world-opening offer for the current world. Confirming
    /// loads the world map, shows that world's new-block list and then enters the basic stage
    /// scene. Cancelling runs the clear action and then the world flow or the main menu.
    /// </summary>
    IEnumerator PreTestRewardSyqunce()
    {
        yield return null;

        _box.SetActive(true);

        _basicWorldBtns.SetActive(false);
        _userWorldBtns.SetActive(false);
        _preTestBtns.SetActive(true);

        _basicGO.SetActive(true);

        // Passing true hides the offer's own pretest button.
        ThemaOpenBoxCtrl.ShowMessage(GameManager.Instance.CurrEnterWorld, true, () => {

            // Maps the world to 1 to 5 for NewBlockListBoxCtrl; any other world leaves 0.
            int index = 0; 
            switch (GameManager.Instance.CurrEnterWorld)
            {
                case CURRWORLD.ONE: index = 1; break;
                case CURRWORLD.TWO: index = 2; break;
                case CURRWORLD.THR: index = 3; break;
                case CURRWORLD.FOUR: index = 4; break;
                case CURRWORLD.FIVE: index = 5; break;
            }
    

            //2 세계 업적
            if(GameManager.Instance.CurrEnterWorld == CURRWORLD.TWO && LocalDataManager.Instance.Achievement3 == 0)
            {
                PlayServiceManager.reportAchievement("ACHIEVEMENT_ID_WORLD_TWO");
            }
            //4세계 업적
            if (GameManager.Instance.CurrEnterWorld == CURRWORLD.FOUR && LocalDataManager.Instance.Achievement4 == 0)
            {
                PlayServiceManager.reportAchievement("ACHIEVEMENT_ID_WORLD_FOUR");
            }

            SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP, () =>
            {
                NewBlockListBoxCtrl.ShowMessage(index, () =>
                {
                    GameManager.Instance.CurrEnterWorld = GameManager.Instance.CurrEnterWorld;
                    SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
                });

            });
          
        }, ()=> {

            if (_clearRelativeCurrGameAction != null)
            {
                _clearRelativeCurrGameAction();
            }

            if (_worldFlow != null)
                _worldFlow();
            else
                SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
        });
    }

    /// <summary>
    /// Applies the world's theme art and sends the main-stage clear. It then waits on three flags
    /// set by the request callback: the story decision, the storybook closing and the reward being
    /// read. Next it plays the present animation if rewardCount is above 0, or only the success
    /// animation, and finally shows the basic-world buttons.
    /// </summary>
    IEnumerator BasicRewardSyquence()
    {
        yield return null;
        bool isStoryActionApply = false;
        bool isCloseStorybook = false;
        bool isCloseReward = false;


        Action story = null;

        // Indexes all three image arrays with the same i, so _charImageArr and _resultCharImageArr
        // need at least as many entries as _bgImageArr.
        for (int i = 0; i < _bgImageArr.Length; i++)
        {
            _bgImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaBG(GameManager.Instance.CurrEnterWorld);
            _charImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaChar(GameManager.Instance.CurrEnterWorld);
            _resultCharImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaResultCharArr(GameManager.Instance.CurrEnterWorld);
        }

        ServerRequest._instance.requestMainStageClear((int)GAMERESULT.SUCCESS, GameManager.Instance.CurrLocalStage,
            0, Utility.Instance.GetWorldIndex(GameManager.Instance.CurrEnterWorld), (reward, record) =>
            {
                //스토리북을 보기 위한 조건 검사.
                if (UserDataCtrl.Instance.IsOpenStage(GameManager.Instance.CurrEnterWorld, GameManager.Instance.CurrLocalStage)
                    && GameManager.Instance.CurrLocalStage % 10 == 0)
                {
                    LocalDataManager.Instance.IsGetNewStorybook = 1;
                    LocalDataManager.Instance.SaveLocalData();
                    // Integer division, so entering stage 30 opens page 3.
                    int page = GameManager.Instance.CurrEnterStage / 10;

                    // The page is not opened inside the callback. The coroutine runs this action
                    // once isStoryActionApply is set, and closing the page sets isCloseStorybook.
                    story = () => {
                        StorybookBoxCtrl.ShowStorypage(page, true, null, 
                            () => {
                                isCloseStorybook = true;
                            });
                    };
                    isStoryActionApply = true;
                }
                else
                {
                    // With no storybook both story flags are set together, so the coroutine passes
                    // straight through to the reward.
                    isStoryActionApply = true;
                    isCloseStorybook = true;
                }

                if (reward != null)
                {
                    // Only the count of the first entry is read.
                    List<Reward> data = (List<Reward>)reward;

                    rewardCount = data[0]._count;

                    isCloseReward = true;
                }
                else
                {
                    isCloseReward = true;
                }


                if (GameManager.Instance.CurrEnterStage == 10 && LocalDataManager.Instance.Achievement1 == 0)
                {
                    PlayServiceManager.reportAchievement("ACHIEVEMENT_ID_STAGE_10");
                }
                if (GameManager.Instance.CurrEnterStage == 30 && LocalDataManager.Instance.Achievement2 == 0)
                {
                    PlayServiceManager.reportAchievement("ACHIEVEMENT_ID_STAGE_30");
                }

                // Records the cleared local stage as the current world's progress after the story
                // and reward flags are set.
                UserDataCtrl.Instance.SetCurrLocalWorldProcess(GameManager.Instance.CurrLocalStage);
            });

        _basicGO.SetActive(true);
        _box.SetActive(true);

        // Order matters: the storybook opens only after the callback has decided on it, and the
        // present waits until the page is closed and the reward count is known.
        while (!isStoryActionApply)
            yield return null;

        if (story != null)
        {
            story();
        }

        while (!isCloseStorybook)
            yield return null;

        while (!isCloseReward)
            yield return null;

        // Timeline: the start animation plays for 0.95 s, then idle until OnGetReward, touch for
        // 0.75 s, burst for 0.3 s, and the opened present with its count for 2 s. The success
        // start animation then plays for 1 s before the loop.
        if (rewardCount > 0)
        {
            _presentStart.SetActive(true);
            yield return new WaitForSeconds(0.95f);
            _presentStart.SetActive(false);
            _presentIdle.SetActive(true);
            _presentTouch.SetActive(false);
            _presentBoomEffect.SetActive(false);
            _presentOpen.SetActive(false);

            _getRewardBtn.SetActive(true);

            while (!_isGetReward)
                yield return null;

            _presentIdle.SetActive(false);
            _presentTouch.SetActive(true);
            _presentBoomEffect.SetActive(false);
            _presentOpen.SetActive(false);
            yield return new WaitForSeconds(0.75f);
            _presentBoomEffect.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            _presentTouch.SetActive(false);
            _presentOpen.SetActive(true);
            _presentCount.enabled = true;
            // For rewardCount 5 the label becomes "+5" followed by the unit suffix.
            _presentCount.text = string.Format("+{0}個", rewardCount);
            yield return new WaitForSeconds(2f);
            _presentOpen.SetActive(false);

            _basicNoRewardGO.SetActive(true);
            _basicNoRewardStart.SetActive(true);
            yield return new WaitForSeconds(1f);
            _basicNoRewardStart.SetActive(false);
            _basicNoRewardLoop.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            // Without a reward only the success animation plays: 1 s of the start animation, then
            // the loop.
            _basicNoRewardGO.SetActive(true);
            _basicNoRewardStart.SetActive(true);
            yield return new WaitForSeconds(1f);
            _basicNoRewardStart.SetActive(false);
            _basicNoRewardLoop.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }

        _basicWorldBtns.SetActive(true);
        _userWorldBtns.SetActive(false);
        _preTestBtns.SetActive(false);
    }

    /// <summary>
    /// Releases the wait in BasicRewardSyquence and hides the button, so the present is opened only
    /// once.
    /// </summary>
    public void OnGetReward()
    {
        _isGetReward = true;
        _getRewardBtn.SetActive(false);
    }

    /// <summary>
    /// Closes the popup entry, restores the default time scale and plays the click sound before the
    /// closing animation starts.
    /// </summary>
    public void OnNextLevel()
    {
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        StartCoroutine("NextDirection");
    }

    /// <summary>
    /// Swaps the success loop for the finish animation, waits 1 s, then runs the clear action and
    /// either the next flow or the main menu.
    /// </summary>
    IEnumerator NextDirection()
    {
        _basicNoRewardLoop.SetActive(false);
        _basicNoRewardFinish.SetActive(true);

        yield return new WaitForSeconds(1f);

        if (_nextFlow != null)
        {
            if(_clearRelativeCurrGameAction != null)
            {
                _clearRelativeCurrGameAction();
            }
            _nextFlow();
        }
        else
        {
            if (_clearRelativeCurrGameAction != null)
            {
                _clearRelativeCurrGameAction();
            }
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
        }
    }

    /// <summary>
    /// Same preparation as OnNextLevel, and also switches to the main-menu music.
    /// </summary>
    public void OnStage()
    {
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();
        BGMCtrl.Instance.SetMainMenuBGM();

        StartCoroutine("StageDirection");
    }

    /// <summary>
    /// Same closing animation as NextDirection, then the stage flow, or the main menu when that
    /// flow is null.
    /// </summary>
    IEnumerator StageDirection()
    {
        _basicNoRewardLoop.SetActive(false);
        _basicNoRewardFinish.SetActive(true);

        yield return new WaitForSeconds(1f);

        if (_clearRelativeCurrGameAction != null)
        {
            _clearRelativeCurrGameAction();
        }
        if (_stageFlow != null)
            _stageFlow();
        else
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }

    /// <summary>
    /// Also registered in StartSyquence as the popup close and back handler, so the back input
    /// takes the world exit.
    /// </summary>
    public void OnWorld()
    {
        GameManager.Instance.PopPopupBox();
        GameManager.Instance.SetTimeScaleDefault();
        BGMCtrl.Instance.SetButtonSound();

        StartCoroutine("WorldDirection");
    }

    /// <summary>
    /// Same closing animation, then the world flow, or the main menu when that flow is null.
    /// </summary>
    IEnumerator WorldDirection()
    {
        _basicNoRewardLoop.SetActive(false);
        _basicNoRewardFinish.SetActive(true);

        yield return new WaitForSeconds(1f);

        if (_clearRelativeCurrGameAction != null)
        {
            _clearRelativeCurrGameAction();
        }
        if (_worldFlow != null)
            _worldFlow();
        else
            SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }
}
