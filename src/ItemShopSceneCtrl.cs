/*
 * Drives the item shop screen: on enable it opens the cash tab, registers OnBack as the back
 * handler and plays an opening sound through BGMCtrl. The two tab handlers recolour the tab labels
 * and swap which panel is active, and each purchase handler plays the button sound and passes one
 * Goods value to Purchaser.BuyConsumable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ItemShopSceneCtrl : SceneCtrl<ItemShopSceneCtrl> {
    public GameObject _adsBtn;

    [SerializeField]
    private Text _packageShopTapText;
    [SerializeField]
    private Text _cashShopTapText;
    [SerializeField]
    private GameObject _packageShop;
    [SerializeField]
    private GameObject _cashShop;

    protected override void OnEnable() {
        base.OnEnable();

        // Resetting to the cash tab here makes the shop reopen on that tab each time it is
        // enabled, and the call also plays the button sound on entry.
        OnCashShopTap();
        SetBackEventByCurrScene(OnBack);
        BGMCtrl.Instance.SetCrainOpenSound();
    }

    public void OnPackageShopTap() {
        BGMCtrl.Instance.SetButtonSound();

        // The selected tab's label gets Utility.onTapYellowColor and the other gets
        // Utility.onTapColor; OnCashShopTap mirrors this.
        _packageShopTapText.color = Utility.onTapYellowColor;
        _cashShopTapText.color = Utility.onTapColor;
        _packageShop.SetActive(true);
        _cashShop.SetActive(false);
    }

    public void OnCashShopTap() {
        BGMCtrl.Instance.SetButtonSound();

        _packageShopTapText.color = Utility.onTapColor;
        _cashShopTapText.color = Utility.onTapYellowColor;
        _packageShop.SetActive(false);
        _cashShop.SetActive(true);
    }

    /// <summary>
    /// Hands the request to restore earlier purchases to Purchaser.
    /// </summary>
    public void Restore() {
        Purchaser.Instance.RestorePurchases();
    }
    
    //인웹 결제 합니다...

    public void OnPurchaseHeart40byCash() {
        BGMCtrl.Instance.SetButtonSound();

        // The purchase handlers differ only in the Goods value they pass, and each plays the sound
        // before it sends the purchase request.
        Purchaser.BuyConsumable(Goods.HEART40);
    }

    public void OnPurchaseHeart80byCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.HEART80);
    }

    public void OnPurchaseHeart200byCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.HEART200);
    }

    public void OnPurchaseHeart500byCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.HEART500);
    }

    public void OnPurchaseHeart1000byCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.HEART1000);
    }

    public void OnPurchaseHeart2000byCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.HEART2000);
    }

    public void OnPurchaseVIPPackagebyCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.VIPPACK);
    }

    public void OnPurchaseGoldPackagebyCash() {
        BGMCtrl.Instance.SetButtonSound();

        Purchaser.BuyConsumable(Goods.GOLDPACK);
    }

    public void OnBack() {
        BGMCtrl.Instance.SetButtonSound();

        // 메인 씬으로 이동
        SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }
}
