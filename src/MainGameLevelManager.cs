/*
 * Runs story levels. It loads a level's data by number and runs the caller's UI setup with the
 * reset action and background index. It builds the level after the start popup, and after the
 * tutorial for level 1, then arms the ingame controller, waiting dummies and cloud. The cloud's
 * finish callback calls ChkLevelClear, which picks success or failure from the character counts
 * and fires the matching callback. LoadPretest follows the same steps without the popup, and here
 * the result sequence restores the time scale without resetting the level.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
public class MainGameLevelManager : BaseLevelManager<MainGameLevelManager> {

    public List<UserCustomLevelData> _currMainLevelList = new List<UserCustomLevelData>();
	public override void FinishToDroppingProp()
	{
		// Enables the speed-up button on the level info UI before the base class starts moving the
		// cloud.
		BaseUI<LevelInfoUI>.Create(GameScene.PLAYGAME).ActiveSpeedupBtn();
		base.FinishToDroppingProp();
	}

    public void Init()
    {
        LevelMode.CurrMode = MODE.STORY;
        Success = false;
    }

    UserCustomLevelData _readLevelData;

    /// <summary>
    /// Reads the level set through the MainLevelData property, so it depends on a caller having
    /// assigned that property; an index of 4 gives 5.
    /// </summary>
    public int GetNextLevelIndex()
    {
        
        return MainLevelData._mainLevelIndex + 1;
    }

    public int GetCurrLevelIndex()
    {
        return MainLevelData._mainLevelIndex;
    }

    UserCustomLevelData _mainLevelData;

    public UserCustomLevelData MainLevelData
    {
        get { return _readLevelData; }
        set { _readLevelData = value; }
    }

    public void LoadBasicLevel(int level, Action success, Action fail, Action loadfail, Action<Action, int> UISetting,bool isAppearBird, Reward birdReward)
    {
        GameManager.Instance.offBackEvent = true;

        // A null result means no data exists for this number: the play is reset, the failure is
        // logged and shown, and confirming the message returns to the world map.
        _mainLevelData = MainLevelListCtrl.Instance.GetLevelData(level);
        if (_mainLevelData == null)
        {
            InitRelatedIngame();
            D.Log("LoadLevel Fail : " + level);
            MessageBoxCtrl.ShowMessage("Fail LoadLevel " + level, () =>
            {
                SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
            });

            return;
        }
        // The UI setup receives InitRelatedIngame as an action to call later, along with this
        // level's background index.
        UISetting(InitRelatedIngame, _mainLevelData._levelData.BgIndex);
        // Level 1 inserts the tutorial between the start popup and building the level; other
        // levels build as soon as the popup callback runs.
        if (level == 1)
        {
            LevelStartBoxCtrl.ShowPopup(true, () =>
            {

                SceneCtrl<PlayGameSceneCtrl>.Instance.ShowTutorial(() =>
                {
                    LevelCreater.Instance.CreateLevel(_mainLevelData);
                    InitialCharCnt = LevelCreater.Instance.FindCharacterCount(_mainLevelData._levelData);
                    // Both counts start equal, so any death before the cloud finishes makes the
                    // level fail.
                    CurrCharCnt = InitialCharCnt;
                    SuccessAction = success;
                    FailAction = fail;

                    // Dummies are created only in the controller's completion callback, after the
                    // controller is set up with the bird flag and reward.
                    IngameController.Instance.Set(isAppearBird, birdReward, () =>
                    {
                        WaitingDummyListCtrl.Instance.Set(LevelCreater.Instance.CreateDummy(_mainLevelData._levelData));
                    });

                    CloudBehaviour.Instance.SetByCurrLevelData(_mainLevelData._levelData.CloudDelay, _mainLevelData._levelData.LinePosY, () =>
                    {
                        ChkLevelClear();
                    });
                });
            });
        }
        else
        {
            LevelStartBoxCtrl.ShowPopup(true, () =>
                {
                    LevelCreater.Instance.CreateLevel(_mainLevelData);
                    InitialCharCnt = LevelCreater.Instance.FindCharacterCount(_mainLevelData._levelData);
                    CurrCharCnt = InitialCharCnt;
                    SuccessAction = success;
                    FailAction = fail;

                    IngameController.Instance.Set(isAppearBird, birdReward, () =>
                    {
                        WaitingDummyListCtrl.Instance.Set(LevelCreater.Instance.CreateDummy(_mainLevelData._levelData));
                    });

                    CloudBehaviour.Instance.SetByCurrLevelData(_mainLevelData._levelData.CloudDelay, _mainLevelData._levelData.LinePosY, () =>
                    {
                        ChkLevelClear();
                    });
                });


        }
    }
    public void LoadPretest(int level, Action success, Action fail, Action loadfail, Action<Action, int> UISetting,bool isAppearBird, Reward birdReward)
    {
        GameManager.Instance.offBackEvent = true;
        // The stage's BGM is set first, and the level is then built immediately, with no start
        // popup or tutorial.
        BGMCtrl.Instance.SetIngameBGM(GameManager.Instance.CurrEnterStage);
        _mainLevelData = MainLevelListCtrl.Instance.GetLevelData(level);
        if (_mainLevelData == null)
        {
            InitRelatedIngame();
            D.Log("LoadLevel Fail : " + level);
            MessageBoxCtrl.ShowMessage("Fail LoadLevel " + level, () =>
            {
                SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
            });

            return;
        }
        UISetting(InitRelatedIngame, _mainLevelData._levelData.BgIndex);

        LevelCreater.Instance.CreateLevel(_mainLevelData);
        InitialCharCnt = LevelCreater.Instance.FindCharacterCount(_mainLevelData._levelData);
        CurrCharCnt = InitialCharCnt;
        SuccessAction = success;
        FailAction = fail;

        IngameController.Instance.Set(isAppearBird, birdReward, () =>
        {
            WaitingDummyListCtrl.Instance.Set(LevelCreater.Instance.CreateDummy(_mainLevelData._levelData));
        });

        CloudBehaviour.Instance.SetByCurrLevelData(_mainLevelData._levelData.CloudDelay, _mainLevelData._levelData.LinePosY, () =>
        {
            ChkLevelClear();
        });
    }
    public void ChkLevelClear()
    {
        if (CurrCharCnt == InitialCharCnt)
            Success = true;
        else
            Success = false;

        SetCurrSyquence();
    }

    public void SetCurrSyquence()
    {
        if (Success)
        {
            BGMCtrl.Instance.SetSuccessBGM();

            if (SuccessAction != null)
                SuccessAction();
        }
        else
        {
            BGMCtrl.Instance.SetFailBGM();

            if (FailAction != null)
                FailAction();
        }
        
        // The time scale is restored here after the callbacks, and the level itself is left in
        // place.
        GameManager.Instance.SetTimeScaleDefault();
    }
}
