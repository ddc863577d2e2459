using UnityEngine;
using System;

// In-app purchases: buys a product from the app store, then has the game server credit it.
public class Purchaser : MonoBehaviour
{
	private static Purchaser _instance;

	public static Purchaser Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Purchaser)) as Purchaser;
			}
			return _instance;
		}
	}

	// Store product ids in Goods (and GOODSINDEX) order.
	private static readonly string[] _productIds = { "heart40", "heart80", "heart200", "heart500", "heart1000", "heart2000", "goldpack", "vippack", "starter" };

	public void Init()
	{
		AppStore.Initialize(_productIds, (isReady) => { D.Log("Purchaser ready : " + isReady); });
	}

	public void RestorePurchases()
	{
		AppStore.Restore((isRestored) => { D.Log("RestorePurchases : " + isRestored); });
	}

	public string PullPrice(int index)
	{
		return AppStore.GetLocalizedPrice(_productIds[index]);
	}

	public static void BuyConsumable(Goods goods)
	{
		BuyConsumable(goods, null);
	}

	// Heart packs are eShopBasic.HEART with eShopHeart.CASE1..6; the packages are eShopBasic.SET
	// with eShopSet.CASE1 (vip, 400 hearts), CASE2 (gold, 200) and CASE3 (starter, 50).
	public static void BuyConsumable(Goods goods, Action<object> complete)
	{
		AppStore.Purchase(_productIds[(int)goods], (isPaid, receipt) => {
			if (!isPaid)
			{
				D.Log("Purchase failed : " + goods);
				MessageBoxCtrl.ShowMessage("購入できませんでした。");
				return;
			}

			switch (goods)
			{
				case Goods.VIPPACK:
					ServerRequest._instance.requestPurchaseWealth((int)eShopBasic.SET, (int)eShopSet.CASE1, receipt, complete);
					break;
				case Goods.GOLDPACK:
					ServerRequest._instance.requestPurchaseWealth((int)eShopBasic.SET, (int)eShopSet.CASE2, receipt, complete);
					break;
				case Goods.STARTER:
					ServerRequest._instance.requestPurchaseWealth((int)eShopBasic.SET, (int)eShopSet.CASE3, receipt, complete);
					break;
				default:
					ServerRequest._instance.requestPurchaseWealth((int)eShopBasic.HEART, (int)eShopHeart.CASE1 + (goods - Goods.HEART40), receipt, complete);
					break;
			}
		});
	}
}
