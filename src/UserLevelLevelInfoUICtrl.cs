/*
 * Runs the in-level HUD for user-made levels: pause, leaving to the main menu or the level
 * browser, replay, speed-up and a paid manual mode. OnPause pushes the pause panel onto the
 * GameManager popup stack with OnReturn as its back handler and sets the time scale to zero. Each
 * way out of the pause pops that popup before it moves on. OnManual charges through a server
 * request, and its callback switches the level to manual play and starts LastChanceSyquence.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine;

public class UserLevelLevelInfoUICtrl : MonoBehaviour {

	public GameObject _go;
	public GameObject _pauseBtn;
	public GameObject _pauseUI;
	public SpeedUpBtn _speedUpBtn;

	[SerializeField]
	private GameObject _lastChanceGO;

	private bool _isUseSpeedUp = false;
	private bool _isUseManualUp = false;

	/// <summary>
	/// Clears both once-per-level flags so each new run can use speed-up and manual play again, and
	/// hides any pause panel left open.
	/// </summary>
	public void Show () {
		_isUseSpeedUp = false;
		_isUseManualUp = false;
		_speedUpBtn.Show();
		_pauseUI.SetActive(false);
		_go.SetActive(true);
	}

	public void Hide () {
		_go.SetActive(false);
	}

	public void OnPause () {
		GameManager.Instance.PushPopupBox(_pauseUI , OnReturn);
		GameManager.Instance.SetBackEventByCurrDepth(OnReturn);
		BGMCtrl.Instance.SetButtonSound();			
		// Holds the ingame controller in its waiting state while paused; OnReturn hands the
		// restart to DelayStart.
		IngameController.Instance.WaitGameStart = true;
		_pauseUI.SetActive(true);
		Time.timeScale = 0;
	}

	public void OnMain () {
		GameManager.Instance.PopPopupBox();
		GameManager.Instance.SetTimeScaleDefault();
		BGMCtrl.Instance.SetButtonSound();
		BaseLevelManager<CustomGameLevelManager>.Instance.InitRelatedIngame();
		SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
	}

	public void OnBrowser () {
		GameManager.Instance.PopPopupBox();
		GameManager.Instance.SetTimeScaleDefault();
		BGMCtrl.Instance.SetButtonSound();
		GameManager.Instance.SetBackEventByCurrDepth(SceneCtrl<UserLevelSceneCtrl>.Instance.OnBack);
		BGMCtrl.Instance.SetMainMenuBGM ();
		BaseLevelManager<CustomGameLevelManager>.Instance.InitRelatedIngame();
		SceneCtrl<UserLevelSceneCtrl>.Instance.SelectCurrTap();
	}

	public void OnReturn () {
		GameManager.Instance.PopPopupBox();
		BGMCtrl.Instance.SetButtonSound();			
		IngameController.Instance.DelayStart();
		_pauseUI.SetActive(false);

		// OnPause forced the scale to zero, so this restores double or normal speed according to
		// the speed-up button's state.
		if(_speedUpBtn.IsSpeedUp)
		{
			GameManager.Instance.SetTimeScaleDouble();
		}
		else
		{
			GameManager.Instance.SetTimeScaleDefault();
		}
	}

	public void OnReplay () {
		GameManager.Instance.PopPopupBox();
		GameManager.Instance.SetTimeScaleDefault();
		BGMCtrl.Instance.SetButtonSound();
		// Blocks UI input before the scene controller is asked to replay the level.
		GameManager.Instance.UIBlock (true);
		SceneCtrl<UserLevelSceneCtrl>.Instance.ReplaySubmitLevel ();
	}

	public void OnSpeedUp()
	{
		if (_isUseSpeedUp) {
			return;
		}

		_speedUpBtn.Speedup();
	}

	public void ActiveSpeedUpBtn()
	{
		// Once manual play is on, both buttons are disabled instead of re-enabling speed-up.
		if (IngameController.Instance.IsManual) {
			_speedUpBtn.DisableBtn();
			_speedUpBtn.DisableManualBtn();
		} else {
			_speedUpBtn.EnableSpeedup();
		}
	}

	public void OnManual()
	{
		BGMCtrl.Instance.SetButtonSound();

		if (_isUseManualUp) {
			return;
		}

		// Only guests are checked here: without enough hearts for the manual price they get a
		// localized message and no request is sent.
		if( UserDataCtrl.Instance.getMemberType() == (int)eMemberType.GUEST && 
			!UserDataCtrl.Instance.ChkHeart(GameManager.Instance._manualUpPrice)) {
			MessageBoxCtrl.ShowMessage (LocalizeTableManager.Instance.GetLocalize ("WORLDMAP_006"));
			return;
		}

		// Set before the request is sent, so a second tap while it is in flight returns at the
		// check above.
		_isUseManualUp = true;
		ServerRequest._instance.requestPurchaseWealth ((int)eWealthType.VITA, 
			(int)ePurchaseType.MANUALPLAY, 
			"0",delegate(object obj){
			// Guests' hearts are deducted locally, and only once the server callback runs.
			if(UserDataCtrl.Instance.getMemberType () == (int)eMemberType.GUEST) {
				UserDataCtrl.Instance.PaymentHeart(GameManager.Instance._manualUpPrice);
			}
			
			IngameController.Instance.IsManual = true;
			CloudBehaviour.Instance.StopMove();
			IngameController.Instance.WaitGameStart = false;
			
			StartCoroutine("LastChanceSyquence");
		});

	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so if the level is paused at time scale zero the
	/// two-second banner stays up until play resumes.
	/// </summary>
	IEnumerator LastChanceSyquence()
	{
		_lastChanceGO.SetActive(true);

		yield return new WaitForSeconds(2);
		
		_lastChanceGO.SetActive(false);
		List<GameObject> addList = new List<GameObject>();
		addList.Add (PrefResources.Instance.FindAddDummy ());
		WaitingDummyListCtrl.Instance.Set(addList);
		_speedUpBtn.DisableBtn();
		_speedUpBtn.DisableManualBtn();
	}
}
