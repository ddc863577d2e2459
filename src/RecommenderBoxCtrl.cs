/*
 * Asks for a recommender code and sends it to the server. Either a successful send or a cancel
 * sets IsAlreadyGetRecommender to 1 and saves it. Show empties the input text and stores both
 * callbacks. Confirm keeps the box open for input shorter than two characters. Otherwise the
 * request callback saves the flag, hides the box and runs the confirm callback once. Cancel saves
 * the same flag, hides the box and runs the cancel callback once.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecommenderBoxCtrl : BoxCtrl<RecommenderBoxCtrl>
{
	[SerializeField] private Text _inputFieldText;
	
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
	
	public void Show(System.Action confirmAction, System.Action cancelAction)
	{
		_inputFieldText.text = string.Empty;
		_go.SetActive(true);
		_confirmAction = confirmAction;
		_cancelAction = cancelAction;
	}
	
	public void OnConfirm()
	{
		BGMCtrl.Instance.SetButtonSound();
		
		// A one-character entry shows a fixed message here and sends no request; two characters
		// pass.
		if (_inputFieldText.text.Length < 2)
		{
			MessageBoxCtrl.ShowMessage("2文字以上入力してください。");
			return;
		}

		ServerRequest._instance.requestRecommenderReward(_inputFieldText.text, (obj)=>
		                               {
			LocalDataManager.Instance.IsAlreadyGetRecommender = 1;
			LocalDataManager.Instance.SaveLocalData();
			_go.SetActive(false);
			
			if (_confirmAction != null) 
			{
				System.Action tempAction = _confirmAction;
				_confirmAction = null;
				
				tempAction();
			}
		});
	}

	public override void OnCancel()
	{
		base.OnCancel();
		BGMCtrl.Instance.SetButtonSound();
		// Skipping also marks the step as done, the same as a successful code.
		LocalDataManager.Instance.IsAlreadyGetRecommender = 1;
		LocalDataManager.Instance.SaveLocalData();
		_go.SetActive(false);
		
		if (_cancelAction != null) 
		{
			System.Action tempAction = _cancelAction;
			_cancelAction = null;
			
			tempAction();
		}
	}
	
	// public method
	public static void ShowMessage(System.Action confirmAction, System.Action cancelAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/RecommenderBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			RecommenderBoxCtrl box = createBox.GetComponent<RecommenderBoxCtrl>();
			box.Show(confirmAction, cancelAction);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(confirmAction, cancelAction);
		}
	}
}
