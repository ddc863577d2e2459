/*
 * Plays an editor level in test mode, optionally as a tutorial. It resets, builds the test level
 * and counts its characters, then arms the dummies and the cloud, whose finish callback compares
 * the counts and fires success or failure without changing the music.
 */
using UnityEngine;
using System;

public class TestGameLevelManager : BaseLevelManager<TestGameLevelManager>
{
	public void StartTestGame(CustomLevelData customLevelData, Action success, Action fail)
	{
        LevelMode.CurrMode = MODE.TEST;
		InitRelatedIngame();
		LoadLevel(customLevelData, success, fail, false);
	}
	
	public void StartTutoTestGame(CustomLevelData customLevelData, Action success, Action fail)
	{
        LevelMode.CurrMode = MODE.TEST;
		InitRelatedIngame();
		LoadLevel(customLevelData, success, fail, true);
	}
	
	public void LoadLevel(CustomLevelData customLevelData, Action success, Action fail, bool isTuto)
	{
		LevelCreater.Instance.CreateTestLevel(customLevelData);
		
		InitialCharCnt = LevelCreater.Instance.FindCharacterCount(customLevelData);
		
		CurrCharCnt = InitialCharCnt;
		SuccessAction = success;
		FailAction = fail;
        // The cancel action is registered only when a level editor scene controller exists.
        if(SceneCtrl<LevelEditorCtrl>.Instance != null)
		    SceneCtrl<LevelEditorCtrl>.Instance.SetCancelAction(() => {InitRelatedIngame();});

		IngameController.Instance.Set(false, null, () =>
		{
			WaitingDummyListCtrl.Instance.Set(LevelCreater.Instance.CreateDummy(customLevelData), isTuto);
		});
		
		CloudBehaviour.Instance.SetByCurrLevelData(customLevelData.CloudDelay, customLevelData.LinePosY, () =>
		{
			ChkLevelClear();
		});
	}
	
	public void ChkLevelClear()
	{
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
			if(SuccessAction != null)
				SuccessAction();
		}
		else
		{
			if(FailAction != null)
				FailAction();
		}
		
		InitRelatedIngame();
	}
	
	public override void InitRelatedIngame()
	{
        base.InitRelatedIngame();
		// This runs after the base reset, so every reset, including the one after a result, ends
		// with the line position at 0.9.
		GameManager.Instance.SetLinePos(0.9f);
	}
}
