/*
 * Offers the starter goods for purchase; _complete is called with null every time the box closes.
 * A purchase closes the box through OnCancel in the BuyConsumable callback, so buying and plainly
 * closing both reach the same callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarterSaleBoxCtrl : BoxCtrl<StarterSaleBoxCtrl>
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
	
	public void Show(System.Action<object> confirmAction)
	{
		_complete = confirmAction;
		_go.SetActive(true);
	}

	public void PurchaseCurrGoods()
	{
		BGMCtrl.Instance.SetButtonSound();
		
		Purchaser.BuyConsumable(Goods.STARTER, 
		                        (obj) =>
		                        {  
			OnCancel();
		});
	}

	public override void OnCancel()
	{
		base.OnCancel();
		BGMCtrl.Instance.SetButtonSound();
		
		// The callback is not cleared, so it runs on every close until a later Show replaces it;
		// it runs before the box hides.
		if (_complete != null) 
			_complete(null);
		
		_go.SetActive(false);
	}
	
	// public method
	public static void ShowMessage(System.Action<object> confirmAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/StarterSaleBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox) as GameObject;
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			StarterSaleBoxCtrl _box = createBox.GetComponent<StarterSaleBoxCtrl>();
			_box.Show(confirmAction);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(confirmAction);
		}
	}
}
