/*
 * Popup that offers to open a world. It shows the world's title, stage count, preview and price
 * from the world info list, and lets the player buy it, try a pretest stage or cancel. ShowMessage
 * creates the box from a prefab on first use, otherwise reuses the instance, and brings it to the
 * front. Confirming checks the balance, sends the purchase and runs the confirm callback, while
 * cancelling runs the cancel callback. Each callback is cleared before it runs, so it fires at
 * most once per Show.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ThemaOpenBoxCtrl : BoxCtrl<ThemaOpenBoxCtrl>
{
    [SerializeField]
    Text _titleText;
    [SerializeField]
    Text _countText;
    [SerializeField]
    Image _themaReviewImage;
    [SerializeField]
    Text _themaReviewImageDesc;
    [SerializeField]
    Text _priceText;
    [SerializeField]
    GameObject _pretestBtnGO;

    Action _confirmAction, _cancelAction;

    GameObject _go;
    CURRWORLD _world;
    /// <summary>
    /// When true the pretest button is hidden.
    /// </summary>
    bool _isCallPretest;

    private void Awake()
    {
        _instance = this;
        _go = gameObject;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public void Show(CURRWORLD world, bool isCallPretest, Action confirmAction, Action cancelAction)
    {
        _world = world;
        _isCallPretest = isCallPretest;
        _go.SetActive(true);
        _confirmAction = confirmAction;
        _cancelAction = cancelAction;
        _pretestBtnGO.SetActive(!_isCallPretest);

        _titleText.text = GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._title;
        _countText.text = string.Format("全{0}ステージ", GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._stageCount);
        _themaReviewImageDesc.text = string.Format("{0}ワールドの\n     スペシャルブロックがもらえます。", GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._title);
        _themaReviewImage.sprite = GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._worldInfoSprite;

        _priceText.text = string.Format("{0}個", GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._price);
    }

    /// <summary>
    /// Starts the world's first stage as a pretest: sets the flag, the world and the global stage
    /// number, then derives the local stage by subtracting GetBeforeCURRWORLDElement for that
    /// world. For example, TWO enters global stage 31. Unknown worlds fall back to stage 1.
    /// </summary>
    public void OnPretest()
    {
        _go.SetActive(false);

        int enterStage = 0;

        switch (_world)
        {
            case CURRWORLD.ONE: enterStage = 1; break;
            case CURRWORLD.TWO: enterStage = 31; break;
            case CURRWORLD.THR: enterStage = 51; break;
            case CURRWORLD.FOUR: enterStage = 71; break;
            case CURRWORLD.FIVE: enterStage = 91; break;
            default: enterStage = 1; break;
        }

        GameManager.Instance.IsPretest = true;
        GameManager.Instance.CurrEnterWorld = _world;
        GameManager.Instance.CurrEnterStage = enterStage;
        GameManager.Instance.CurrLocalStage = GameManager.Instance.CurrEnterStage - (int)Utility.Instance.GetBeforeCURRWORLDElement(GameManager.Instance.CurrEnterWorld);

        SceneMoveCtrl.Instance.GotoScene(GameScene.PLAYGAME);
    }

    public void OnConfirm()
    {
        BGMCtrl.Instance.SetButtonSound();

        // When the balance is short of the price, the box closes through OnCancel, which also runs
        // the cancel callback, and a message offers a trip to the item shop.
        if(!UserDataCtrl.Instance.ChkHeart(GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(_world)]._price))
        {
            OnCancel();
            MessageBoxCtrl.ShowMessage("キャンディが足りません。\nキャンディを購入してください。", () => {
                SceneMoveCtrl.Instance.GotoScene(GameScene.ITEMSHOP);
            });

            return;
        }

        ServerRequest._instance.requestPurchaseWealth((int)eShopBasic.BEACH, Utility.Instance.GetPurchaseIndex(_world), "0", (obj)=> {
            
            _go.SetActive(false);
            // The callback is copied and cleared before it runs, so a repeated response cannot
            // invoke it twice.
            Action action = _confirmAction;
            _confirmAction = null;
            if (action != null)
            {
                action();
            }
        });
        
    }

    /// <summary>
    /// Closes the box, then runs and clears the cancel callback; it also runs when the balance
    /// check fails.
    /// </summary>
    public override void OnCancel()
    {
        base.OnCancel();
        BGMCtrl.Instance.SetButtonSound();
        _go.SetActive(false);

        Action action = _cancelAction;
        _cancelAction = null;

        if (action != null)
        {
            action();
        }
    }
    /// <summary>
    /// Creates the box under the main canvas on first use, where Awake registers the instance.
    /// Later calls reuse that instance and move it to the front before refilling it.
    /// </summary>
    public static void ShowMessage(CURRWORLD world, bool isCallPretest, Action confirmAction, Action cancelAction)
    {
        if (_instance == null)
        {
            GameObject prefab = Resources.Load("UI/ThemaOpenBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();
            ThemaOpenBoxCtrl instance = go.GetComponent<ThemaOpenBoxCtrl>();
            instance.Show(world, isCallPretest, confirmAction, cancelAction);
        }
        else
        {
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(world, isCallPretest, confirmAction, cancelAction);
        }
    }

    /// <summary>
    /// Confirm-only overload: the pretest button stays visible and there is no cancel callback.
    /// </summary>
    public static void ShowMessage(CURRWORLD world, Action confirmAction)
    {
        ShowMessage(world, false, confirmAction, null);
    }
}
