/*
 * Shows stage hints inside a popup and tears them down on cancel. ShowMessage creates the popup
 * from a prefab once, reuses it afterwards and moves it in front of its siblings. Show loads the
 * hint prefab for the stage under _box, and OnCancel hides the popup and runs the combined cancel
 * chain.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HintBoxCtrl : BoxCtrl<HintBoxCtrl> {

    private Action _cancelAction;

    private GameObject _go;

    public GameObject _box;

    private void Awake() {
        _instance = this;
        _go = this.gameObject;
    }

    private void OnDestroy() {
        _instance = null;
    }

    public void Show(int stageLevelIndex, Action confirmAction, Action cancelAction) {

        // The hint prefab is picked by stage index, so stage 12 loads hint_12 from the Hint_JP
        // folder.
        GameObject popup = Resources.Load(string.Format("prefabs/Hint_JP/hint_{0}", stageLevelIndex), typeof(GameObject)) as GameObject;
        GameObject createObj = Instantiate(popup);

        createObj.transform.SetParent(_box.transform, false);
        createObj.transform.SetAsLastSibling();

        _go.SetActive(true);

        // The created hint is destroyed on cancel. If Show is called again before a cancel, the
        // new chain is added to the previous one, so the cancel destroys every hint shown and
        // calls every cancel action.
        cancelAction += () => {
            Destroy(createObj);
        };

        _cancelAction += cancelAction;
    }

    public override void OnCancel() {

        base.OnCancel();

        BGMCtrl.Instance.SetButtonSound();

        _go.SetActive(false);
    
        // The chain is cleared before it runs, so a Show called from inside a cancel action starts
        // a new chain.
        var cancelAction = _cancelAction;
        _cancelAction = null;

        if (cancelAction != null) {
            cancelAction();
        }
    }

    public static void ShowMessage(int stageLevelIndex, Action confirmAction, Action cancelAction) {

        if (_instance == null) {

            GameObject popup = Resources.Load("UI/HintBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(popup);

            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();

            HintBoxCtrl box = (HintBoxCtrl)go.GetComponent(typeof(HintBoxCtrl));

            box.Show(stageLevelIndex, confirmAction, cancelAction);

        }
        else {
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(stageLevelIndex, confirmAction, cancelAction);
        }


    }
}
