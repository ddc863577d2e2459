/*
 * Shows the level-start popup, creating it from the UI/LevelStartBox resource on first use and
 * reusing the registered instance afterwards. ShowPopup is the entry point; Show sets the theme
 * sprites and ingame music, hides every section and stores the confirm and cancel callbacks. It
 * then either plays the basic-world intro coroutine or fills in the user-map title and profile
 * icon. Confirm and cancel hide the popup and run their stored callback once, clearing the field
 * before invoking it; in a theme world confirm first plays a finish animation and runs the
 * callback after 0.7 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class LevelStartBoxCtrl : BoxCtrl<LevelStartBoxCtrl>
{
	#region Inspector
	[SerializeField][Header("-BasicWorld")]
	private GameObject _basicGO;
	[SerializeField] private GameObject _startGO;
	[SerializeField] private GameObject _loopGO;
	[SerializeField] private GameObject _finishGO;
	[SerializeField] private GameObject _btnGO;
	[SerializeField] private Image[] _bgImageArr;
	[SerializeField] private Image[] _charImageArr;
	[SerializeField][Header("-UserWorld")]
	private GameObject _userGO;
	[SerializeField] private Text _usermapTitle;
	[SerializeField] private ProfileIcon _profileIcon;
	#endregion

	private Action _confirmAction;
	private Action _cancelAction;

	private GameObject _go;

	/// <summary>
	/// Set on each Show; picks the music overload, the intro coroutine, and whether OnConfirm waits
	/// for the finish animation.
	/// </summary>
	private bool _isThemaWorld;

	/// <summary>
	/// Registers the shared instance so ShowPopup reuses it; OnDestroy clears it so the next call
	/// loads the prefab again.
	/// </summary>
	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	private void Show(bool isThemaWorld, System.Action confirmAction, System.Action cancelAction)
	{
		_isThemaWorld = isThemaWorld;
		
		// _charImageArr is indexed with the background loop counter, so it needs at least as many
		// entries as _bgImageArr.
		for(int i=0; i<_bgImageArr.Length; ++i)
		{
			_bgImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaBG( GameManager.Instance.CurrEnterWorld );
			_charImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaChar( GameManager.Instance.CurrEnterWorld );
		}

		if( _isThemaWorld )
		{
			BGMCtrl.Instance.SetIngameBGM( GameManager.Instance.CurrEnterStage );
		}
		else
		{
			BGMCtrl.Instance.SetIngameBGM();
		}

		// Every section starts hidden so a reused instance drops the previous popup's state.
		_basicGO.SetActive(false);
		_startGO.SetActive(false);
		_loopGO.SetActive(false);
		_finishGO.SetActive(false);
		_btnGO.SetActive(false);
		_userGO.SetActive(false);
		
		_go.SetActive(true);
		
		this._confirmAction = confirmAction;
		this._cancelAction = cancelAction;

		if( isThemaWorld )
		{
			StartCoroutine( "BasicStartDirection" );
		}
		else
		{
			_userGO.SetActive(true);
			// Title, nickname and image URL all come from UserLevelSceneCtrl's current user map
			// data.
			_usermapTitle.text = SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._title;
			_profileIcon.SetOtherProfileIcon( SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._nickname
			, SceneCtrl<UserLevelSceneCtrl>.Instance.GetCurrUsermapData()._imgURL
			, null );
		}
	}

	private IEnumerator BasicStartDirection()
	{
		_basicGO.SetActive(true);
		_startGO.SetActive(true);

		// After one scaled second the start animation gives way to the loop and the buttons
		// appear.
		yield return new WaitForSeconds(1.0f);
		
		_startGO.SetActive(false);
		_loopGO.SetActive(true);
		_btnGO.SetActive(true);
	}

	public void OnConfirm()
	{
		BGMCtrl.Instance.SetButtonSound();
		
		if( _isThemaWorld )
		{
			StartCoroutine( "BasicFinishDirection" );
		}
		else
		{
			_go.SetActive(false);
			
			// The callback is cleared before it runs, so a repeated confirm cannot invoke it
			// twice.
			Action tempAction = _confirmAction;
			_confirmAction = null;
			
			if(tempAction != null)
				tempAction();
		}
	}

	/// <summary>
	/// Buttons are hidden first, so confirm cannot be pressed again during the 0.7 second finish
	/// animation.
	/// </summary>
	private IEnumerator BasicFinishDirection()
	{
		_btnGO.SetActive(false);
		_loopGO.SetActive(false);
		_finishGO.SetActive(true);

		// 깜박거림 방지.
		yield return new WaitForSeconds(0.7f);
		
		_go.SetActive(false);
		
		Action tempAction = _confirmAction;
		_confirmAction = null;
		
		if(tempAction != null)
			tempAction();
	}
	
	public override void OnCancel()
	{
		// Base cancel handling runs before hiding and invoking the cancel callback, which defaults
		// to null.
		base.OnCancel();
		
		BGMCtrl.Instance.SetButtonSound();
		
		_go.SetActive(false);
		
		Action tempAction = _cancelAction;
		_cancelAction = null;
		
		if(tempAction != null)
			tempAction();
	}
	
	static public void ShowPopup(bool isThemaWorld, System.Action confirmAction, System.Action cancelAction = null)
	{
		if( _instance == null ) 
		{
			// The new object's Awake sets _instance; it is parented under the main canvas without
			// keeping its world position.
			GameObject prefab = Resources.Load("UI/LevelStartBox", typeof(GameObject)) as GameObject;
			
			GameObject newGo = Instantiate(prefab);
			newGo.transform.SetParent( GameManager.Instance.GetMainCanvas() , false );
			newGo.transform.SetAsLastSibling();
		
			LevelStartBoxCtrl script = newGo.GetComponent<LevelStartBoxCtrl>();
			script.Show(isThemaWorld, confirmAction, cancelAction);
		}
		else
		{
			// The existing popup is moved to the front before it is shown again.
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(isThemaWorld, confirmAction, cancelAction);
		}
	}
}
