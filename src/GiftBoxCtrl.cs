/*
 * Shows a reward popup in one of three ways: an instant open that lists the reward count, an
 * animated present the player must tap, or an animated trophy reveal that confirms itself.
 * ShowPreapplyCaracter adds a fourth path, which plays the tap-to-open animation and ends on a
 * character panel instead of a count. Both static entry points create the popup from the GiftBox
 * prefab the first time and reuse the live instance after that, and each Show starts from a reset
 * state. Closing by confirm or cancel hides the popup and runs the stored confirm action at most
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class GiftBoxCtrl : BoxCtrl<GiftBoxCtrl> {

    [SerializeField]
    private GameObject _boxGO;

    [SerializeField]
    private GameObject _presentStart;
    [SerializeField]
    private GameObject _presentIdle;
    [SerializeField]
    private GameObject _presentTouch;
    [SerializeField]
    private GameObject _presentBoomEffect;
    [SerializeField]
    private GameObject _presentOpen;
    
    [SerializeField]
    private GameObject _trophyOpen;
    
    [SerializeField]
    private GameObject _preApplyCharacter;
    [SerializeField]
    private GameObject _presentGetBtn;
    [SerializeField]
    private GameObject _confirmBtn;
    [SerializeField]
    private GameObject _preapplyConfirmBtn;
    [SerializeField]
    private Text _confirmText;
    [SerializeField]
    private Text _countText;
    [SerializeField]
    private Text _trophyCountText;

    private Action _confirmAction;
    private Action _cancelAction;

    private GameObject _go;

    /// <summary>
    /// _isGetReward is the tap signal that the present and pre-apply sequences poll each frame.
    /// Each Show resets it to false.
    /// </summary>
    private int _rewardCount = 0;
    private bool _isGetReward = false;

    private ERewardType _rewardType;
    
    private void Awake() {
        _instance = this;
        _go = this.gameObject;
    }

    private void OnDestroy() {
        _instance = null;
    }
    
    public void Show(int index, ERewardType type, int count, bool isRandomBox, Action confirmAction, Action cancelAction) {

        _isGetReward = false;

        _presentStart.SetActive(false);
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(false);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);
        
        _trophyOpen.SetActive(false);
        
        _preApplyCharacter.SetActive(false);
        _presentGetBtn.SetActive(false);
        _confirmBtn.SetActive(false);
        _countText.enabled = false;
        _trophyCountText.enabled = false;
        _preapplyConfirmBtn.SetActive(false);

        _go.SetActive(true);

        _rewardCount = count;
        _confirmAction = confirmAction;
        _cancelAction = cancelAction;

        _rewardType = type;
        
        //랜덤박스가 아니면 비활성 처리하고 바로 리워드 박스를 연다.
        if (isRandomBox == false) {
            _presentOpen.SetActive(true);
            _confirmBtn.SetActive(true);
            _countText.enabled = true;
            _countText.text = string.Format("+{0}個", _rewardCount.ToString());
            _confirmText.text = "オッケー";
        }
        else {
            // For random boxes, TROPHY gets the self-confirming reveal and every other type gets
            // the tap-to-open present.
            if (_rewardType == ERewardType.TROPHY) {
                StartCoroutine("TrophySyquence");
            }
            else {
                StartCoroutine("PresentSyquence");
            }
        }
    }

    /// <summary>
    /// Timeline: 0.95 s of opening, then idle with the get button until OnGetPresent, then 0.75 s
    /// of touch animation, the burst effect, and 0.3 s later the opened present with its count and
    /// confirm button.
    /// </summary>
    private IEnumerator PresentSyquence() {

        _presentStart.SetActive(true);

        yield return new WaitForSeconds(0.95f);

        _presentStart.SetActive(false);
        _presentIdle.SetActive(true);
        _presentTouch.SetActive(false);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);

        _presentGetBtn.SetActive(true);

        // Polls once per frame. If the popup is deactivated before a tap, Unity stops the
        // coroutine with it and the open state is never reached.
        while (_isGetReward == false) {
            yield return null;
        }

        _presentGetBtn.SetActive(false);
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(true);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);

        yield return new WaitForSeconds(0.75f);

        _presentBoomEffect.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        _presentTouch.SetActive(false);
        _presentOpen.SetActive(true);

        _countText.enabled = true;

        _countText.text = string.Format("+{0}個", _rewardCount);

        _confirmBtn.SetActive(true);
        _confirmText.text = "受け取りました！";
    }
    
     /// <summary>
     /// Same timing as the present but with no tap: idle is shown and hidden in the same frame, the
     /// trophy count appears after the burst, and OnConfirm runs by itself 3 s later.
     /// </summary>
     private IEnumerator TrophySyquence() {

        _presentStart.SetActive(true);

        yield return new WaitForSeconds(0.95f);

        _presentStart.SetActive(false);
        _presentIdle.SetActive(true);
        
        
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(true);
        
        
        yield return new WaitForSeconds(0.75f);

        _presentBoomEffect.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        _presentTouch.SetActive(false);
        _trophyOpen.SetActive(true);
        
        _trophyCountText.enabled = true;

        _trophyCountText.text = string.Format("トロフィー<color=yellow>{0}</color>個獲得！", _rewardCount);

        yield return new WaitForSeconds(3.0f);
        OnConfirm();
    }

    /// <summary>
    /// Wired to the get button. It only sets the flag that the running sequence waits for.
    /// </summary>
    public void OnGetPresent() {
        _isGetReward = true;
    }

    public void OnConfirm() {

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);
  
        // The action is taken and cleared before it runs, so a second confirm does nothing, and a
        // new action stored by a nested ShowMessage inside the callback is not wiped.
        var confirmAction = _confirmAction;
        _confirmAction = null;

        if (confirmAction != null) {
            confirmAction();
        }
    }

    public override void OnCancel() {

        // Cancel takes the same path as OnConfirm and runs the stored confirm action.
        base.OnCancel();

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);
      
        var confirmAction = _confirmAction;
        _confirmAction = null;

        if (confirmAction != null) {
            confirmAction();
        }
    }

    /// <summary>
    /// The pre-apply path resets every visual part too, the trophy ones included, because a reused
    /// instance may still show the previous reward.
    /// </summary>
    public void Show() {
        _isGetReward = false;

        _presentStart.SetActive(false);
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(false);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);
        
        _trophyOpen.SetActive(false);
        
        _preApplyCharacter.SetActive(false);
        _presentGetBtn.SetActive(false);
        _confirmBtn.SetActive(false);
        _countText.enabled = false;
        _trophyCountText.enabled = false;
        _preapplyConfirmBtn.SetActive(false);

        _go.SetActive(true);

        // The pre-apply sequence ends on the character panel and its own confirm button, not on a
        // count.
        StartCoroutine("PreApplySyquence");
    }

    private IEnumerator PreApplySyquence() {

        _presentStart.SetActive(true);

        yield return new WaitForSeconds(0.95f);

        _presentStart.SetActive(false);
        _presentIdle.SetActive(true);
        _presentTouch.SetActive(false);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);

        _presentGetBtn.SetActive(true);

        while (_isGetReward == false) {
            yield return null;
        }

        _presentGetBtn.SetActive(false);
        _presentIdle.SetActive(false);
        _presentTouch.SetActive(true);
        _presentBoomEffect.SetActive(false);
        _presentOpen.SetActive(false);

        yield return new WaitForSeconds(0.75f);

        _presentBoomEffect.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        _presentTouch.SetActive(false);

        _preApplyCharacter.SetActive(true);

        _preapplyConfirmBtn.SetActive(true);
    }

    public static void ShowPreapplyCaracter() {

        if (_instance == null) {

            GameObject popup = Resources.Load("UI/GiftBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(popup);

            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);

            GiftBoxCtrl box = (GiftBoxCtrl)go.GetComponent(typeof(GiftBoxCtrl));

            box.Show();
        }
        else {
            _instance.Show();
        }
    }

    public static void ShowMessage(int index, ERewardType type, int count, bool isRandomBox, Action confirmAction, Action cancelAction) {

        // The prefab is instantiated only when no instance is live. Otherwise the existing
        // instance is reset and replayed.
        if (_instance == null) {

            GameObject popup = Resources.Load("UI/GiftBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(popup);

            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);

            GiftBoxCtrl box = (GiftBoxCtrl)go.GetComponent(typeof(GiftBoxCtrl));

            box.Show(index, type, count, isRandomBox,confirmAction, cancelAction);
        }
        else {
            _instance.Show(index, type, count, isRandomBox,confirmAction, cancelAction);
        }
    }
}
