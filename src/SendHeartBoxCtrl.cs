/*
 * Sends a heart, with an optional short message, to the user number stored by Show. Show clears
 * both the InputField and the displayed Text before storing the target and the callbacks. Confirm
 * checks the length of _inputFieldText, sends the request and then, in its callback, hides the
 * box, runs the confirm callback once and shows a localized notice. Cancel hides the box and runs
 * the cancel callback once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendHeartBoxCtrl : BoxCtrl<SendHeartBoxCtrl>
{
	public InputField _inputField;
	[SerializeField] private Text _inputFieldText;
	
	private System.Action _confirmAction;
	private System.Action _cancelAction;

	private GameObject _go;
	private int _usernum;

	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void Show(int usernum, System.Action confirmAction, System.Action cancelAction)
	{
		_inputField.text = string.Empty;
		_inputFieldText.text = string.Empty;

		_usernum = usernum;
		_go.SetActive(true);
		_confirmAction = confirmAction;
		_cancelAction = cancelAction;
	}

	public void OnConfirm()
	{
		var giftMessage = "선물";
		BGMCtrl.Instance.SetButtonSound();

		// 21 characters are rejected and the box stays open; 20 are sent as typed; an empty field
		// sends the default giftMessage.
		if (_inputFieldText.text.Length > 20)
		{
			MessageBoxCtrl.ShowMessage("보낼 메세지는 20글자까지 가능해요.");
			return;
		}

		if (_inputFieldText.text.Length > 0)
			giftMessage = _inputFieldText.text;

		ServerRequest._instance.requestSendHeart(_usernum, giftMessage, (obj)=>
		                                         {
			_go.SetActive(false);
			
			if (_confirmAction != null) 
			{
				System.Action tempAction = _confirmAction;
				_confirmAction = null;
				
				tempAction();
			}

			// The notice is shown after the confirm callback, so the message box, moved to the
			// last sibling, ends up above anything that callback opened.
			MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("PROFILE_011"));
		});
	}

	public override void OnCancel()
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

	// public method
	public static void ShowMessage(int usernum, System.Action confirmAction, System.Action cancelAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/SendHeartBox", typeof(GameObject)) as GameObject;

			GameObject createBox = GameObject.Instantiate(prefabBox);
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			SendHeartBoxCtrl box = createBox.GetComponent<SendHeartBoxCtrl>();
			box.Show(usernum, confirmAction, cancelAction);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(usernum, confirmAction, cancelAction);
		}
	}
}
