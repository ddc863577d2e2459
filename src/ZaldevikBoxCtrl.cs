/*
 * Shows a panel that can open a fixed sign-up page and take a number, which is sent to the server
 * together with the user's nickname. RequestRewardPoint needs at least 10 characters in _text.
 * Shorter input shows a fixed message and sends nothing. The request passes a null callback, and
 * the box stays open after sending. Cancel hides the box and runs _cancelAction once if it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZaldevikBoxCtrl : BoxCtrl<ZaldevikBoxCtrl>
{
	private System.Action _cancelAction;
	
	private GameObject _go;
	public GameObject _box;
	public Text _text;
	
	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}

	public void Show()
	{
		_go.SetActive(true);
	}

	public void JoinZaldevik()
	{
		Application.OpenURL("http://www.zaldevik.com/member/join.html");
	}

	public void RequestRewardPoint()
	{
		// Nine characters are rejected here, while ten are sent.
		if (_text.text.Length < 10)
		{
			MessageBoxCtrl.ShowMessage("10자리 이상 입력해주세요.");
			return;
		}

		ServerRequest._instance.requestZaldevikRewardPoint(UserDataCtrl.Instance.GetNickname(), _text.text, null);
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
	public static void ShowMessage()
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/ZaldevikBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			ZaldevikBoxCtrl box = createBox.GetComponent<ZaldevikBoxCtrl>();
			box.Show();
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show();
		}
	}
}
