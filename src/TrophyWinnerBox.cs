/*
 * Popup that lists trophy winners, each with a profile icon and a trophy count. ShowMessage
 * creates it from a prefab on first use or reuses the registered instance. Show fills one
 * TrophyWinner slot per entry and makes the box visible, and HideBox closes it through OnCancel
 * when an instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TrophyWinnerBox : BoxCtrl<TrophyWinnerBox>
{
    GameObject _go;

    [SerializeField]
    TrophyWinner[] _winnerList;

    bool _isCanClose;

    private void Awake()
    {
        _instance = this;
        _go = gameObject;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public void Show(WinnerTrophy[] winnerTrophy)
    {
        // Expects no more entries than _winnerList has slots; any unused slots keep their earlier
        // data.
        for (int i = 0; i < winnerTrophy.Length; i++)
        {
            _winnerList[i].SetData(winnerTrophy[i]);
        }
        _go.SetActive(true);

        // Show is the only place that sets this flag, and it is set to true.
        _isCanClose = true;
    }

    public override void OnCancel()
    {
        base.OnCancel();

        if (!_isCanClose)
            return;

        BGMCtrl.Instance.SetButtonSound();
        _go.SetActive(false);
    }

    public static void ShowMessage(WinnerTrophy[] winnerTrophy)
    {
        if (_instance == null)
        {
            GameObject prefab = Resources.Load("UI/TrophyWinnerBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();
            TrophyWinnerBox instance = go.GetComponent<TrophyWinnerBox>();
            instance.Show(winnerTrophy);
        }
        else
        {
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(winnerTrophy);
        }
    }

    public static void HideBox()
    {
        if(_instance != null)
        {
            _instance.OnCancel();
        }
    }

    /// <summary>
    /// Inspector-filled slot that pairs a profile icon with a trophy count label.
    /// </summary>
    [Serializable]
    public class TrophyWinner
    {
        public ProfileIcon _profile;
        public Text _trophyCountText;

        public void SetData(WinnerTrophy winnerData)
        {
            _profile.SetOtherProfileIcon(winnerData.NICKNAME, winnerData.IMG_URL, null);
            _trophyCountText.text = string.Format("{0}", winnerData.TROPY_COUNT);
        }
    }
}
