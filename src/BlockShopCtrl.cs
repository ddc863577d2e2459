/*
 * Builds a paged shop list of PrefData items, grouped into six main tabs by each item's World
 * value and filtered within a tab by its Value1 sub-tab. OnEnable rebuilds six per-world buckets
 * from the four PrefResources lists, caches the item frames, then opens tab 1. Each step narrows
 * the data: a tab copies its bucket into _currTapTotalList, a sub-tab filters that into
 * _currTapSortList, and Utility slices one page into _currPageList for the frames. _currTap is
 * shared state that the tab, sub-tab and label code all read, so a tab handler sets it before
 * anything else.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BlockShopCtrl : SceneCtrl<BlockShopCtrl>
{
    /// <summary>
    /// Serializable so each tab's row of sub-tab labels can be set as a nested list in the
    /// inspector; _subTabTextList holds one of these per tab, indexed by the CURRTAP ordinal.
    /// </summary>
    [Serializable]
    public class SubTapText
    {
        public List<Text> _textList;
    }

    // game object
    public Text _1Text;
    public Text _2Text;
    public Text _3Text;
    public Text _4Text;
    public Text _5Text;
    public Text _6Text;

    /// <summary>
    /// One sub-tab bar per main tab, in CURRTAP order; SetCurrSubTap activates only the entry whose
    /// index equals the current tab's ordinal.
    /// </summary>
    public List<GameObject> _subTabList;
    public List<SubTapText> _subTabTextList;

    public GameObject _listBoxParent;

    // Default Data
    private enum CURRTAP
    {
        /// <summary>
        /// Ordinals 0 to 5 index _subTabList and _subTabTextList, and ENUMn selects bucket
        /// _totalnList in GetCurrTapList.
        /// </summary>
        ENUM1,
        ENUM2,
        ENUM3,
        ENUM4,
        ENUM5,
        ENUM6,
    }

    // local field
    private CURRTAP _currTap;
    /// <summary>
    /// These six buckets are refilled from the resource lists on each OnEnable.
    /// </summary>
    private List<PrefData> _total1List = new List<PrefData>();
    private List<PrefData> _total2List = new List<PrefData>();
    private List<PrefData> _total3List = new List<PrefData>();
    private List<PrefData> _total4List = new List<PrefData>();
    private List<PrefData> _total5List = new List<PrefData>();
    private List<PrefData> _total6List = new List<PrefData>();
    /// <summary>
    /// Copy of the selected tab's bucket, rebuilt by GetCurrTapList on each tab change.
    /// </summary>
    private List<PrefData> _currTapTotalList = new List<PrefData>();
    /// <summary>
    /// Items of the current tab whose Value1 matches the chosen sub-tab; its count drives paging.
    /// </summary>
    private List<PrefData> _currTapSortList = new List<PrefData>();
    /// <summary>
    /// The items for the displayed page, filled by ref in Utility.CalculateCurrPage and read by
    /// SetData.
    /// </summary>
    private List<PrefData> _currPageList = new List<PrefData>();

    // Page
    private int _currPage;
    [SerializeField]
    private Text _currPageText;

    // local ref
    private Action _backToBlockshop;

    /// <summary>
    /// Filled once by Init from the list box children; SetData fills these frames in order, so
    /// their count caps how many items one page can show.
    /// </summary>
    private List<BlockShopItemFrame> _frameList = new List<BlockShopItemFrame>();

    #region On Scene Wake Up
    /// <summary>
    /// Order matters: frames must be cached and buckets filled before On1Tap, because On1Tap copies
    /// a bucket and ends in SetData, which indexes _frameList.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
        SortPrefDataList();
        SetBackEventByCurrScene(OnBack);
        On1Tap();
        BGMCtrl.Instance.SetCrainOpenSound();
    }

    /// <summary>
    /// Clears all six buckets first so that a repeated OnEnable does not append duplicates, then
    /// distributes the special, dynamic, static and BG lists in that order, so within a bucket
    /// items keep that source order.
    /// </summary>
    private void SortPrefDataList()
    {
        _total1List.Clear(); _total2List.Clear(); _total3List.Clear();
        _total4List.Clear(); _total5List.Clear(); _total6List.Clear();
        List<PrefData> specialList = PrefResources.Instance.SpecialList;
        SortByWorld(ref specialList);
        List<PrefData> dynamicList = PrefResources.Instance.DynamicList;
        SortByWorld(ref dynamicList);
        List<PrefData> staticList = PrefResources.Instance.StaticList;
        SortByWorld(ref staticList);
        List<PrefData> bgList = PrefResources.Instance.BGList;
        SortByWorld(ref bgList);
    }
    /// <summary>
    /// Appends items in source order; a World value outside 1 to 6 matches no case and the item
    /// appears in no tab.
    /// </summary>
    private void SortByWorld(ref List<PrefData> prefDataList)
    {
        for (int i = 0; i < prefDataList.Count; i++)
        {
            switch(prefDataList[i].World)
            {
                case 1:
                    _total1List.Add(prefDataList[i]);
                    break;
                case 2:
                    _total2List.Add(prefDataList[i]);
                    break;
                case 3:
                    _total3List.Add(prefDataList[i]);
                    break;
                case 4:
                    _total4List.Add(prefDataList[i]);
                    break;
                case 5:
                    _total5List.Add(prefDataList[i]);
                    break;
                case 6:
                    _total6List.Add(prefDataList[i]);
                    break;

            }
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// Collects the frames only while the cache is empty, so later enables reuse it;
    /// GetComponentsInChildren without includeInactive returns only frames on active objects at
    /// that moment.
    /// </summary>
    private void Init()
    {
        if (_frameList.Count < 1)
        {
            BlockShopItemFrame[] items = _listBoxParent.GetComponentsInChildren<BlockShopItemFrame>();
            foreach (var item in items)
            {
                _frameList.Add(item);
            }
        }
    }
    #endregion

    #region Back
    /// <summary>
    /// Registered as the scene's back event in OnEnable; plays the button sound and goes to the
    /// main menu.
    /// </summary>
    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();
        SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
    }
    #endregion

    #region On1Tap
    /// <summary>
    /// Main tab handler: highlights the tab 1 label, copies bucket 1, applies sub-tab 1 with page
    /// 1, then shows tab 1's sub-tab bar.
    /// </summary>
    public void On1Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        // Set first because GetCurrTapList, SetCurrSubTapText and SetCurrSubTap all read _currTap.
        _currTap = CURRTAP.ENUM1;
        _1Text.color = Utility.onTapColor;
        _2Text.color = Utility.offTapColor;
        _3Text.color = Utility.offTapColor;
        _4Text.color = Utility.offTapColor;
        _5Text.color = Utility.offTapColor;
        _6Text.color = Utility.offTapColor;
        GetCurrTapList();
        On1Static();
        SetCurrSubTap();
    }

    /// <summary>
    /// Sub-tab handlers pass a Value1 filter from 1 to 5 and that number minus one as the label
    /// index; they act on _currTap, so the tab number in the method name does not change what they
    /// do.
    /// </summary>
    public void On1Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On1Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On1Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On1Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On1BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }

    #endregion

    #region On2Tap
    /// <summary>
    /// Same sequence as On1Tap for tab 2.
    /// </summary>
    public void On2Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM2;
        _1Text.color = Utility.offTapColor;
        _2Text.color = Utility.onTapColor;
        _3Text.color = Utility.offTapColor;
        _4Text.color = Utility.offTapColor;
        _5Text.color = Utility.offTapColor;
        _6Text.color = Utility.offTapColor;
        GetCurrTapList();
        On2Static();
        SetCurrSubTap();
    }

    public void On2Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On2Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On2Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On2Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On2BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }

    #endregion

    #region On3Tap
    /// <summary>
    /// Same sequence as On1Tap for tab 3.
    /// </summary>
    public void On3Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM3;
        _1Text.color = Utility.offTapColor;
        _2Text.color = Utility.offTapColor;
        _3Text.color = Utility.onTapColor;
        _4Text.color = Utility.offTapColor;
        _5Text.color = Utility.offTapColor;
        _6Text.color = Utility.offTapColor;
        GetCurrTapList();
        On3Static();
        SetCurrSubTap();
    }

    public void On3Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On3Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On3Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On3Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On3BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }

    #endregion

    #region On4Tap
    /// <summary>
    /// Same sequence as On1Tap for tab 4.
    /// </summary>
    public void On4Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM4;
        _1Text.color = Utility.offTapColor;
        _2Text.color = Utility.offTapColor;
        _3Text.color = Utility.offTapColor;
        _4Text.color = Utility.onTapColor;
        _5Text.color = Utility.offTapColor;
        _6Text.color = Utility.offTapColor;
        GetCurrTapList();
        On4Static();
        SetCurrSubTap();
    }

    public void On4Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On4Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On4Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On4Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On4BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }
    #endregion

    #region On5Tap
    /// <summary>
    /// Same sequence as On1Tap for tab 5.
    /// </summary>
    public void On5Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM5;
        _1Text.color = Utility.offTapColor;
        _2Text.color = Utility.offTapColor;
        _3Text.color = Utility.offTapColor;
        _4Text.color = Utility.offTapColor;
        _5Text.color = Utility.onTapColor;
        _6Text.color = Utility.offTapColor;
        GetCurrTapList();
        On5Static();
        SetCurrSubTap();
    }

    public void On5Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On5Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On5Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On5Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On5BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }

    #endregion

    #region On6Tap
    /// <summary>
    /// Same sequence as On1Tap for tab 6.
    /// </summary>
    public void On6Tap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM6;
        _1Text.color = Utility.offTapColor;
        _2Text.color = Utility.offTapColor;
        _3Text.color = Utility.offTapColor;
        _4Text.color = Utility.offTapColor;
        _5Text.color = Utility.offTapColor;
        _6Text.color = Utility.onTapColor;
        GetCurrTapList();
        On6Static();
        SetCurrSubTap();
    }

    public void On6Static()
    {
        SortCurrSubTap(1);
        SetCurrSubTapText(0);
        SetDefaultPage();
    }

    public void On6Dynamic()
    {
        SortCurrSubTap(2);
        SetCurrSubTapText(1);
        SetDefaultPage();
    }

    public void On6Special()
    {
        SortCurrSubTap(3);
        SetCurrSubTapText(2);
        SetDefaultPage();
    }

    public void On6Character()
    {
        SortCurrSubTap(4);
        SetCurrSubTapText(3);
        SetDefaultPage();
    }

    public void On6BG()
    {
        SortCurrSubTap(5);
        SetCurrSubTapText(4);
        SetDefaultPage();
    }

    #endregion

    #region Define Page
    /// <summary>
    /// Any tab or sub-tab change replaces _currTapSortList, so paging restarts at page 1.
    /// </summary>
    private void SetDefaultPage()
    {
        _currPage = 1;
        SetCurrPage(_currPage);
    }
    /// <summary>
    /// Hands the current page by ref, the filtered item count and SetCurrPage as callback to
    /// Utility, which decides whether the page advances.
    /// </summary>
    public void NextPage()
    {
        Utility.Instance.CalculateUserMapPageMaxCount(
            ref _currPage, _currTapSortList.Count, SetCurrPage);
    }
    /// <summary>
    /// Pages are 1-based; on page 1 nothing happens, otherwise the page drops by one and is
    /// redrawn.
    /// </summary>
    public void PrevPage()
    {
        if (_currPage == 1)
        {
            return;
        }
        _currPage--;
        SetCurrPage(_currPage);
    }
    /// <summary>
    /// Utility fills _currPageList for the requested page and reports the page count as destPage;
    /// the callback then refreshes the frames and the label.
    /// </summary>
    public void SetCurrPage(int currPage)
    {
        Utility.Instance.CalculateCurrPage<PrefData>(currPage, ref _currTapSortList,
            ref _currPageList, (destPage) =>
            {
                SetData();

                // The label uses the _currPage field, not the argument; callers set the field
                // first. Example: on page 2 of 3 it reads 2/3; with no pages (destPage 0) it reads
                // 0/0.
                if (destPage > 0)
                {
                    _currPageText.text =
                        string.Format("{0}/{1}", _currPage, destPage);
                }
                else
                {
                    _currPageText.text =
                        string.Format("{0}/{1}", 0, destPage);
                }
            });
    }

    /// <summary>
    /// Assumes the page holds no more items than there are frames.
    /// </summary>
    private void SetData()
    {
        int i = 0;
        for (; i < _currPageList.Count; i++)
        {
            _frameList[i].SetData(_currPageList[i]);
        }

        // Frames past the last item on the page are reset with Init, so a short last page leaves
        // no stale items from the previous page.
        for (; i < _frameList.Count; i++)
        {
            _frameList[i].Init();
        }
    }
    #endregion

    /// <summary>
    /// Copies rather than aliasing the bucket, so clearing _currTapTotalList later never empties a
    /// bucket.
    /// </summary>
    private void GetCurrTapList()
    {
        _currTapTotalList.Clear();

        switch (_currTap)
        {
            case CURRTAP.ENUM1:
                for (int i = 0; i < _total1List.Count; i++)
                {
                    _currTapTotalList.Add(_total1List[i]);
                }
                break;
            case CURRTAP.ENUM2:
                for (int i = 0; i < _total2List.Count; i++)
                {
                    _currTapTotalList.Add(_total2List[i]);
                }
                break;
            case CURRTAP.ENUM3:
                for (int i = 0; i < _total3List.Count; i++)
                {
                    _currTapTotalList.Add(_total3List[i]);
                }
                break;
            case CURRTAP.ENUM4:
                for (int i = 0; i < _total4List.Count; i++)
                {
                    _currTapTotalList.Add(_total4List[i]);
                }
                break;
            case CURRTAP.ENUM5:
                for (int i = 0; i < _total5List.Count; i++)
                {
                    _currTapTotalList.Add(_total5List[i]);
                }
                break;
            case CURRTAP.ENUM6:
                for (int i = 0; i < _total6List.Count; i++)
                {
                    _currTapTotalList.Add(_total6List[i]);
                }
                break;
        }
    }

    /// <summary>
    /// Keeps items whose Value1 equals index; the shown callers pass 1 to 5. Example: index 2 keeps
    /// every Value1 == 2 item of the current tab.
    /// </summary>
    private void SortCurrSubTap(int index)
    {
        _currTapSortList.Clear();
        // A negative index copies the whole tab list unfiltered.
        if(index < 0)
        {
            for (int i = 0; i < _currTapTotalList.Count; i++)
            {
                _currTapSortList.Add(_currTapTotalList[i]);
            }
            return;
        }
        for (int i = 0; i < _currTapTotalList.Count; i++)
        {
            if (_currTapTotalList[i].Value1 == index)
                _currTapSortList.Add(_currTapTotalList[i]);
        }
    }

    /// <summary>
    /// Shows only the sub-tab bar for the current tab and hides the rest; requires _subTabList
    /// order to match CURRTAP.
    /// </summary>
    private void SetCurrSubTap()
    {
        for (int i = 0; i < _subTabList.Count; i++)
        {
            if (i == (int)_currTap)
                _subTabList[i].SetActive(true);
            else
                _subTabList[i].SetActive(false);
        }
    }

    /// <summary>
    /// In the current tab's label row, the label at index gets onTapYellowColor and the others
    /// onTapColor; an index past the row highlights none.
    /// </summary>
    private void SetCurrSubTapText(int index)
    {
        for (int i = 0; i < _subTabTextList[(int)_currTap]._textList.Count; i++)
        {
            if (i == index)
                _subTabTextList[(int)_currTap]._textList[i].color = 
                    Utility.onTapYellowColor;
            else
                _subTabTextList[(int)_currTap]._textList[i].color = Utility.onTapColor;
        }
    }
}
