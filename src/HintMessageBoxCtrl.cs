/*
 * Asks the player how to get a hint, by spending a heart or by watching an ad, and hands the
 * choice back through callbacks. Show picks the one-button or two-button layout and stores the
 * three actions. Each button handler hides the popup and runs only its own action. ShowMessage
 * creates the popup once from a prefab, reuses it afterwards and brings it to the front.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HintMessageBoxCtrl : BoxCtrl<HintMessageBoxCtrl> {

    private Action _heartAction;
    private Action _adAction;
    private Action _cancelAction;

    private GameObject _go;

    [SerializeField]
    private GameObject _twoBtnGo;
    [SerializeField]
    private GameObject _oneBtnGo;

    public Text[] _spendHeartCountTextArr;

    private void Awake() {
        _instance = this;
        _go = this.gameObject;
    }

    private void OnDestroy() {
        _instance = null;
    }

    public void Show(Action heartAction, Action adAction, Action cancelAction) {

        _go.SetActive(true);

        // Utility fills the heart-cost labels through a reference to the array.
        Utility.Instance.SetHintHeartCountText(ref _spendHeartCountTextArr);

        // A null ad action selects the one-button layout, which has no ad option.
        if (adAction == null) {
            _oneBtnGo.SetActive(true);
            _twoBtnGo.SetActive(false);
        }
        else {
            _oneBtnGo.SetActive(false);
            _twoBtnGo.SetActive(true);
        }

        _heartAction = heartAction;

        _adAction = adAction;

        _cancelAction = cancelAction;
    }

    public void OnHintByHeart() {

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);

        // Each handler clears only its own action before running it. The other stored actions
        // remain until the next Show replaces them.
        var heartAction = _heartAction;
        _heartAction = null;

        if (heartAction != null) {
            heartAction();
        }
    }

    public void OnHintByAd() {

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);

        var adAction = _adAction;
        _adAction = null;

        if (adAction != null) {
            adAction();
        }
    }

    public override void OnCancel() {

        // The base handler runs before the popup hides and the cancel action is taken and cleared.
        base.OnCancel();

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);
   
        var cancelAction = _cancelAction;
        _cancelAction = null;

        if (cancelAction != null) {
            cancelAction();
        }
    }

    public static void ShowMessage(Action heartAction, Action adAction, Action cancelAction) {

        if (_instance == null) {

            GameObject popup = Resources.Load("UI/HintMessageBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(popup);

            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();

            HintMessageBoxCtrl box = (HintMessageBoxCtrl)go.GetComponent(typeof(HintMessageBoxCtrl));

            box.Show(heartAction, adAction, cancelAction);

        }
        else {
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(heartAction, adAction, cancelAction);
        }
    }
}
