/*
 * Plays a world-cleared popup in stages: a start animation for one second, then a loop animation
 * that waits for the player. Confirm switches to the finish animation, hides the box one second
 * later, and only then runs the confirm callback. Cancel hides the box at once and runs the cancel
 * callback. ShowPopup creates the box from a Resources prefab or reuses the registered instance,
 * and in both cases moves it to the top of its parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class WorldClearBoxCtrl : BoxCtrl<WorldClearBoxCtrl>
{
	[SerializeField] private GameObject _startGO;
	[SerializeField] private GameObject _loopGO;
	[SerializeField] private GameObject _finishGO;

	[SerializeField] private Image[] _charImageArr;


	private System.Action		_confirmAction;
	private System.Action       _cancelAction;


	private GameObject			_go;
	
	private void Awake()
	{
		_instance = this;
		_go = gameObject;
	}
	
	private void OnDestroy()
	{
		_instance = null;
	}

	private void Show(System.Action confirmAction, System.Action cancelAction)	
	{
		for(int i =0, len = this._charImageArr.Length; i < len; i ++)
		{
			// Every character image takes the popup sprite for the world the player has currently
			// entered.
			this._charImageArr[i].sprite = SpriteResources.Instance.GetPopupThemaChar(GameManager.Instance.CurrEnterWorld);
		}

		// All three stages are hidden first, so a reused box starts again from the start stage.
		_startGO.SetActive(false);
		_loopGO.SetActive(false);
		_finishGO.SetActive(false);

		_go.SetActive (true);
		_confirmAction = confirmAction;
		_cancelAction = cancelAction;

		StartCoroutine("StartDirection");
	}

	private IEnumerator StartDirection()
	{
		_startGO.SetActive(true);
		yield return new WaitForSeconds(1f);
		_startGO.SetActive(false);
		_loopGO.SetActive(true);
	}

	public void OnConfirm()
	{
		BGMCtrl.Instance.SetButtonSound ();

		StartCoroutine("FinishDirection");
	}

	private IEnumerator FinishDirection()
	{
		_loopGO.SetActive(false);
		_finishGO.SetActive(true);
		yield return new WaitForSeconds(1f);
		_go.SetActive (false);
		
		// The callback is taken and cleared before it runs, so it fires at most once per showing.
		System.Action tempAction = _confirmAction;
		
		_confirmAction = null;
		
		if(tempAction != null)
			tempAction();
	}
	
	public override void OnCancel ()
	{
		base.OnCancel ();

		BGMCtrl.Instance.SetButtonSound ();

		_go.SetActive (false);
		
		System.Action tempAction = _cancelAction;
		
		_cancelAction = null;
		
		if(tempAction != null)
			tempAction();
	}

	public static void ShowPopup(System.Action confirmAction, System.Action cancelAction)	
	{
		if(_instance == null)
		{
			GameObject prefab = Resources.Load("UI/WorldClearBox", typeof(GameObject)) as GameObject;
			GameObject go = GameObject.Instantiate(prefab); 
			go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			go.transform.SetAsLastSibling ();

			WorldClearBoxCtrl comp = go.GetComponent<WorldClearBoxCtrl>();			
			comp.Show(confirmAction, cancelAction);
		}
		else
		{ 
			_instance._go.transform.SetAsLastSibling ();
			_instance.Show(confirmAction, cancelAction);
		}
	}
}
