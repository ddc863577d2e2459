/*
 * A one- or two-button message dialog that is built from the UI/MessageBox resource on first use
 * and reused after that. ShowMessage either instantiates the box under the main canvas or moves
 * the existing one to the front. Show then picks the button set, sets the text and stores both
 * callbacks. Confirm and cancel hide the box and run one stored callback once, clearing the field
 * first so that a callback which reopens the box keeps its new callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxCtrl : BoxCtrl<MessageBoxCtrl>
{
	[SerializeField] private GameObject _oneBtnGo;
	[SerializeField] private GameObject _twoBtnGo;
	[SerializeField] private Text _msg;
	
	private System.Action _confirmAction;
	private System.Action _cancelAction;

	private GameObject _go;

	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	public void Show(string msg, bool isOneBtn, System.Action confirmAction, System.Action cancelAction)
	{
		if (isOneBtn == true)
		{
			_oneBtnGo.SetActive(true);
			_twoBtnGo.SetActive(false);
		}
		else
		{
			_oneBtnGo.SetActive(false);
			_twoBtnGo.SetActive(true);
		}

		_go.SetActive(true);
		_msg.text = msg;

		_confirmAction = confirmAction;
		_cancelAction = cancelAction;
	}

	public void OnConfirm()
	{
		BGMCtrl.Instance.SetButtonSound();
		_go.SetActive(false);

		if (_confirmAction != null) 
		{
			System.Action tempAction = _confirmAction;
			_confirmAction = null;
			
			tempAction();
		}
	}

	/// <summary>
	/// With only the one-button set showing, cancel acts as confirm: it runs the confirm callback,
	/// and the cancel callback is left untouched.
	/// </summary>
	public override void OnCancel()
	{
		if(_oneBtnGo.activeSelf)
		{
			base.OnCancel();
			BGMCtrl.Instance.SetButtonSound();
			_go.SetActive(false);

			if (_confirmAction != null) 
			{
				System.Action tempAction = _confirmAction;
				_confirmAction = null;

				tempAction();
			}
		}
		else
		{
			base.OnCancel();
			BGMCtrl.Instance.SetButtonSound();
			_go.SetActive(false);

			if (_cancelAction != null) 
			{
				System.Action tempAction = _cancelAction;
				_cancelAction = null;

				tempAction();
			}
		}
	}

	// public method
	public static void ShowMessage(string msg, bool isOneBtn, System.Action confirmAction, System.Action cancelAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/MessageBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			MessageBoxCtrl _box = createBox.GetComponent<MessageBoxCtrl>();
			_box.Show(msg, isOneBtn, confirmAction, cancelAction);
		}
		else
		{
			// The reused box is moved to the last sibling so that it draws above other children of
			// the canvas.
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(msg, isOneBtn, confirmAction, cancelAction);
		}
	}
	
	/// <summary>
	/// These overloads fill the full form; a one-button box with null callbacks just hides on
	/// close.
	/// </summary>
	public static void ShowMessage(string msg)
	{
		ShowMessage(msg, true, null, null);
	}

	public static void ShowMessage(string msg, System.Action Yes)
	{
		ShowMessage(msg, true, Yes, null);
	}

	public static void ShowMessage(string msg, bool isOneBtn, System.Action confirmAction)
	{
		ShowMessage(msg, isOneBtn, confirmAction, null);
	}
}
