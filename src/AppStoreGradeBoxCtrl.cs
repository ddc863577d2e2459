using UnityEngine;

// Asks the player to rate the game in the store. OK opens the store page and remembers that the
// player rated; either way the callback runs when the box closes.
public class AppStoreGradeBoxCtrl : BoxCtrl<AppStoreGradeBoxCtrl>
{
	private GameObject _go;
	private System.Action<object> _complete;

	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void Show(System.Action<object> complete)
	{
		_complete = complete;
		_go.SetActive(true);
	}

	public void OnConfirm()
	{
		BGMCtrl.Instance.SetButtonSound();

		LocalDataManager.Instance.IsGradeAppStoreRating = 1;
		LocalDataManager.Instance.SaveLocalData();
		Application.OpenURL(GameManager.Instance.GetAppURL());

		Close(true);
	}

	public override void OnCancel()
	{
		base.OnCancel();
		BGMCtrl.Instance.SetButtonSound();

		Close(false);
	}

	private void Close(bool isGraded)
	{
		_go.SetActive(false);

		System.Action<object> tempAction = _complete;
		_complete = null;

		if (tempAction != null)
			tempAction(isGraded);
	}

	// public method
	public static void ShowMessage(System.Action<object> complete)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/AppStoreGradeBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);

			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();

			AppStoreGradeBoxCtrl box = createBox.GetComponent<AppStoreGradeBoxCtrl>();
			box.Show(complete);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(complete);
		}
	}
}
