/*
 * Runs a user-made level in browser mode. It resets, builds the level and its counts, and then,
 * after the start popup, wires up the UI, the waiting dummies and the cloud, whose finish callback
 * decides success or failure.
 */
using UnityEngine;
using System;

public class CustomGameLevelManager : BaseLevelManager<CustomGameLevelManager>
{
	public override void FinishToDroppingProp()
	{
		SceneCtrl<UserLevelSceneCtrl>.Instance.ActiveSpeedUpBtn();
		base.FinishToDroppingProp();
	}
	
	public void StartCustomGame(UserCustomLevelData userCustomLevelData, Action success, Action fail)
	{
        LevelMode.CurrMode = MODE.BROWSER;
		InitRelatedIngame();
		LoadLevel(userCustomLevelData, success, fail);
	}
	
	public void LoadLevel(UserCustomLevelData userCustomLevelData, Action success, Action fail)
	{
		GameManager.Instance.offBackEvent = true;
		// The scene's background renderer field is passed by ref, so CreateLevel may replace the
		// field itself.
		LevelCreater.Instance.CreateLevel(userCustomLevelData, ref SceneCtrl<UserLevelSceneCtrl>.Instance._bgSpriteRenderer);
		InitialCharCnt = LevelCreater.Instance.FindCharacterCount(userCustomLevelData._levelData);
		CurrCharCnt = InitialCharCnt;
		SuccessAction = success;
		FailAction = fail;

        LevelStartBoxCtrl.ShowPopup(false, () =>
            {

                SceneCtrl<UserLevelSceneCtrl>.Instance.SetUserLevelUI(() =>
                {
                    InitRelatedIngame();
                });

                IngameController.Instance.Set(false, null, () =>
                {
                    WaitingDummyListCtrl.Instance.Set(LevelCreater.Instance.CreateDummy(userCustomLevelData._levelData));
                });

                CloudBehaviour.Instance.SetByCurrLevelData(userCustomLevelData._levelData.CloudDelay, userCustomLevelData._levelData.LinePosY, () =>
                {
                    GameManager.Instance.SetTimeScaleDefault();
                    ChkLevelClear();
                });
            });
	}
	
	public void ChkLevelClear()
	{
		// Success means no character died: with 3 characters and one death, the current count of 2
		// differs from 3 and the level fails.
		if(CurrCharCnt == InitialCharCnt)
			Success = true;
		else
			Success = false;
		
		SetCurrSyquence();
	}
	
	public void SetCurrSyquence()
	{
		if(Success)
		{
			BGMCtrl.Instance.SetSuccessBGM();
		
			if(SuccessAction != null)
				SuccessAction();
		}
		else
		{
			BGMCtrl.Instance.SetFailBGM();
			
			if(FailAction != null)
				FailAction();
		}

        // The result callbacks run synchronously before this reset, so they still run while the
        // played level exists.
        InitRelatedIngame();
	}
	
}
