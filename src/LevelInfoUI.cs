/*
 * Drives the in-level HUD: it shows the stage number, picks the pretest or normal panel, and
 * handles the pause menu with its replay, resume and scene-exit buttons. The four-argument Set
 * re-runs Init, stores the replay callback and last-chance object, and resets the one-time
 * purchase flags. It then calls the two-argument Set, which refreshes the label and disables the
 * speed-up buttons. Pausing pushes this object as a popup and sets Time.timeScale to zero; each
 * pause-menu button pops it and restores a time scale. Speed-up and manual-play purchases check
 * guest hearts locally and spend them in the server callback; manual play ends in a coroutine that
 * shows the last-chance object and queues one dummy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelInfoUI : BaseUI<LevelInfoUI>
{
	#region Inspector
	/// <summary>
	/// Both pause menus are switched on and off together; Init hides both.
	/// </summary>
	public GameObject _pauseMenu;
	public GameObject _preTestPauseMenu;
	/// <summary>
	/// After Init exactly one of these two panels is active, chosen by
	/// GameManager.Instance.IsPretest.
	/// </summary>
	public GameObject _nonPreTest;
	public GameObject _preTest;
	public Text _spendHeartCountText;
	public Text _levelIndexText;
	[SerializeField] private SpeedUpBtn _speeupBtn;
	/// <summary>
	/// True only after the speed-up purchase callback runs; OnReturn reads it to restore double
	/// speed instead of default after a pause.
	/// </summary>
	private bool _isSpeedUp;
	/// <summary>
	/// Overwritten by the object passed to the four-argument Set; LastChanceSyquence shows it for
	/// two seconds.
	/// </summary>
	[SerializeField] private GameObject _lastChanceGO;
	#endregion

	/// <summary>
	/// One-time purchase guards, set before the server request goes out so repeated taps during the
	/// request return early; only the four-argument Set resets them.
	/// </summary>
	private bool _isUseSpeedUp;
	private bool _isUseManualUp;

	/// <summary>
	/// Invoked before leaving the level from the replay, world or main buttons.
	/// </summary>
	private Action _clearRelativeCurrGameAction;
	/// <summary>
	/// When null, OnReplay loads the main menu scene instead of replaying.
	/// </summary>
	private Action _replay;

	public void Init()
	{
		_pauseMenu.SetActive(false);
		_preTestPauseMenu.SetActive(false);
		
		_nonPreTest.SetActive(false);
		_preTest.SetActive(false);

		if( GameManager.Instance.IsPretest )
		{
			_nonPreTest.SetActive(false);
			_preTest.SetActive(true);
		}
		else
		{
			_nonPreTest.SetActive(true);
			_preTest.SetActive(false);
		}

		Show();
	}

	public void Set(Action clearRelativeCurrGame, int levelIndex, Action replay, GameObject lastChance)
	{
		// Init runs first, so panel visibility and Show happen before the callbacks are stored.
		Init();
		
		_replay = replay;
		_lastChanceGO = lastChance;

		_isUseSpeedUp = false;
		_isUseManualUp = false;

		// The shorter overload leaves _replay, _lastChanceGO and the purchase flags untouched.
		Set(clearRelativeCurrGame, levelIndex);
	}

	public void Set(Action clearRelativeCurrGame, int levelIndex)
	{
		_clearRelativeCurrGameAction = clearRelativeCurrGame;

		_pauseMenu.SetActive(false);

		// Non-guest members are passed as premium; both buttons start disabled until
		// ActiveSpeedupBtn enables speed-up.
		_speeupBtn.SetPremiumUser(UserDataCtrl.Instance.getMemberType() != (int)eMemberType.GUEST);
		_speeupBtn.DisableBtn();
		_speeupBtn.DisableManualBtn();
		
		_isSpeedUp = false;
		
		int currStageIndex = 0;
		// The shown number is levelIndex minus the value GetBeforeCURRWORLDElement returns for the
		// current world, e.g. 27 minus 20 shows 7.
		currStageIndex = levelIndex - (int)Utility.Instance.GetBeforeCURRWORLDElement(GameManager.Instance.CurrEnterWorld);
		_levelIndexText.text = string.Format("ステージ{0}", currStageIndex);
	}

	public void OnPause()
	{
		// OnReturn is registered as both the popup close and the back action, so a back press
		// resumes the game.
		GameManager.Instance.PushPopupBox( gameObject, OnReturn );
		GameManager.Instance.SetBackEventByCurrDepth( OnReturn );
				
		BGMCtrl.Instance.SetButtonSound();

		// Set true while paused; OnReturn resumes through DelayStart and the manual-play callback
		// sets it false.
		IngameController.Instance.WaitGameStart = true;
		
		_pauseMenu.SetActive(true);		
		_preTestPauseMenu.SetActive(true);
		
		// Zero time scale also stalls scaled waits such as WaitForSeconds until a button restores
		// it.
		Time.timeScale = 0.0f;
	}

	public void OnReplay()
	{	
		// Time is reset before the clearing callback, so a replay starts at normal speed.
		GameManager.Instance.PopPopupBox();
		
		GameManager.Instance.SetTimeScaleDefault();
		
		// Sound
		BGMCtrl.Instance.SetButtonSound();

		if(_clearRelativeCurrGameAction != null)
			_clearRelativeCurrGameAction();
			
		if( _replay != null )
		{
			_replay();
		}
		else
		{
			SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);		
		}
	}

	public void OnReturn()
	{
		GameManager.Instance.PopPopupBox();
		
		// Sound
		BGMCtrl.Instance.SetButtonSound();

		// Resumes through the controller's delayed start rather than clearing WaitGameStart here.
		IngameController.Instance.DelayStart();
			
		_pauseMenu.SetActive(false);		
		_preTestPauseMenu.SetActive(false);
		
		// OnPause zeroed the time scale, so double speed is re-applied only if it was bought.
		if( _isSpeedUp )
			GameManager.Instance.SetTimeScaleDouble();
		else
			GameManager.Instance.SetTimeScaleDefault();
	}

	/// <summary>
	/// Leaves the level for the BASICSTAGE scene; OnMain runs the same steps but loads WORLDMAP.
	/// </summary>
	public void OnWorld()
	{
		GameManager.Instance.PopPopupBox();
		
		GameManager.Instance.SetTimeScaleDefault();		

		// Sound
		BGMCtrl.Instance.SetButtonSound();
		BGMCtrl.Instance.SetMainMenuBGM();
		
		if(_clearRelativeCurrGameAction != null)
			_clearRelativeCurrGameAction();
		
		SceneMoveCtrl.Instance.GotoScene(GameScene.BASICSTAGE);
	}

	public void OnMain()
	{
		GameManager.Instance.PopPopupBox();
		
		GameManager.Instance.SetTimeScaleDefault();		

		// Sound
		BGMCtrl.Instance.SetButtonSound();
		BGMCtrl.Instance.SetMainMenuBGM();
		
		if(_clearRelativeCurrGameAction != null)
			_clearRelativeCurrGameAction();
				
		SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);		
	}

	public void ActiveSpeedupBtn()
	{
		// In manual play both buttons stay disabled and speed-up is not offered.
		if( IngameController.Instance.IsManual )
		{	
			_speeupBtn.DisableBtn();
			_speeupBtn.DisableManualBtn();		
			return;
		}

		_speeupBtn.EnableSpeedup();
	}

	public void OnSpeedup()
	{
		BGMCtrl.Instance.SetButtonSound();
		
		// Already faster than normal, e.g. timeScale 2 after an earlier purchase, so nothing is
		// charged.
		if( Time.timeScale > 1.0f )
			return;

		// 이미 구매 했을래 패스
		if( _isUseSpeedUp )
			return;

		// 실패시 패스
		if( UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST && !UserDataCtrl.Instance.ChkHeart(GameManager.Instance._speedUpPrice) )
		{
			// Guests short of the heart price get a localized message; non-guests skip the heart
			// check.
			MessageBoxCtrl.ShowMessage( LocalizeTableManager.Instance.GetLocalize("WORLDMAP_006") );
			return;
		}

		_isUseSpeedUp = true;

		// 서버 업데이트
		ServerRequest._instance.requestPurchaseWealth((int)eWealthType.VITA, 0, "0", (obj) => { 

			// Hearts are deducted only for guests and only once the server responds.
			if( UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST )
			{
				// 하트 깍고
				UserDataCtrl.Instance.PaymentHeart(GameManager.Instance._speedUpPrice);
			}

			// 다시 물어보지 않기 플래그 set
			LocalDataManager.Instance.AleadyShowSpeedUpGuide = 1;
			LocalDataManager.Instance.SaveLocalData();

			// 처리
			GameManager.Instance.SetTimeScaleDouble();
			
			// Kept so OnReturn re-applies double speed after a pause.
			_isSpeedUp = true;

			_speeupBtn.DisableBtn();
			_speeupBtn.DisableManualBtn();
			} );
	}
	
	/// <summary>
	/// Only the time scale is reset; _isSpeedUp keeps its value for OnReturn.
	/// </summary>
	public void OffSpeedup()
	{
		GameManager.Instance.SetTimeScaleDefault();
	}

	/// <summary>
	/// Same guard-then-purchase steps as OnSpeedup with the manual price and purchase type, but
	/// without the time-scale check.
	/// </summary>
	public void OnManual()
	{
		BGMCtrl.Instance.SetButtonSound();
		
		// 이미 구매 했을래 패스
		if( _isUseManualUp )
			return;

		// 실패시 패스
		if( UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST && !UserDataCtrl.Instance.ChkHeart(GameManager.Instance._manualUpPrice) )
		{
			MessageBoxCtrl.ShowMessage( LocalizeTableManager.Instance.GetLocalize("WORLDMAP_006") );
			return;
		}

		_isUseManualUp = true;

		// 서버 업데이트
		ServerRequest._instance.requestPurchaseWealth((int)eWealthType.VITA, (int)ePurchaseType.MANUALPLAY, "0", (obj) => { 
		
			if( UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST )
			{
				// 하트 깍고
				UserDataCtrl.Instance.PaymentHeart(GameManager.Instance._manualUpPrice);
			}

			// 다시 물어보지 않기 플래그 set
			LocalDataManager.Instance.AleadyShowManualUpGuide = 1;
			LocalDataManager.Instance.SaveLocalData();

			// 처리
			IngameController.Instance.IsManual = true;
		
			// Cloud movement stops and the game hold is released before the last-chance sequence
			// starts.
			CloudBehaviour.Instance.StopMove();
			IngameController.Instance.WaitGameStart = false;
			
			StartCoroutine( "LastChanceSyquence" );
				
			} );
	}	

	/// <summary>
	/// Shows the last-chance object, then hands WaitingDummyListCtrl a one-element list from
	/// FindAddDummy and disables both buttons again.
	/// </summary>
	private IEnumerator LastChanceSyquence()
	{
		_lastChanceGO.SetActive(true);
		// Scaled time: at double speed this lasts one real second.
		yield return new WaitForSeconds(2.0f);
		_lastChanceGO.SetActive(false);
		
		List<GameObject> addList = new List<GameObject>();
		addList.Add( PrefResources.Instance.FindAddDummy() );
		WaitingDummyListCtrl.Instance.Set( addList );
		
		_speeupBtn.DisableBtn();
		_speeupBtn.DisableManualBtn();			
	}
}
