/*
 * Shows the list box for a theme index, with the theme's character sprite and the item list looked
 * up from that index, and stores one callback. Cancel and confirm behave the same: each hides the
 * box and runs that callback once, clearing it before the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewBlockListBoxCtrl : BoxCtrl<NewBlockListBoxCtrl>
{
	[SerializeField] private NewItemScrollView _scrollView;
	
	private System.Action _confirmAction;
	
	private GameObject _go;
	
	[SerializeField] private Image _charImage;
	
	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	public void Show(int themaIndex, System.Action confirmAction)
	{
		// The index is first turned into a world value by Utility before the popup sprite is
		// looked up.
		_charImage.sprite = SpriteResources.Instance.GetPopupThemaChar(Utility.Instance.GetIndexToWorld(themaIndex));
		
		// The list data is set before InitForToDrop runs, so the scroll view starts from this
		// theme's items.
		_scrollView.SetData(PrefResources.Instance.FindMatchedCurrThemaItemList(themaIndex));
		_scrollView.InitForToDrop();

		_go.SetActive(true);
		_confirmAction = confirmAction;
	}

	public override void OnCancel()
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

	// public method
	public static void ShowMessage(int themaIndex, System.Action confirmAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/NewBlockListBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			// Unlike the other boxes, this one is not moved to the last sibling, either here or in
			// the reuse branch.
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			
			NewBlockListBoxCtrl box = createBox.GetComponent<NewBlockListBoxCtrl>();
			box.Show(themaIndex, confirmAction);
		}
		else
		{
			_instance.Show(themaIndex, confirmAction);
		}
	}

}
