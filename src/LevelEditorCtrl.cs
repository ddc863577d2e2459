/*
 * Runs a touch-driven level editor: pieces are cloned from prefabs under _selectItemParent, then
 * picked, dragged, rotated, scaled, copied or deleted, while a separate queue holds prefab
 * references to be dropped later. On enable it sorts the PrefResources category lists into six
 * world buckets, rebuilds the board from the temp file and routes the back button to OnBack. Two
 * bottom panels page through a bucket filtered by sub-tab, and both read _currTap. Picking a piece
 * disables the other pieces' colliders and parents a dummy object and a button canvas under it;
 * InitSelect undoes this. Saving turns transforms into CustomLevelData for a temp file, dev slot,
 * test run or upload.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Both OnEnable and Update override hooks of SceneCtrl&lt;LevelEditorCtrl&gt;; OnEnable calls the
/// base version before doing any editor setup.
/// </summary>
public class LevelEditorCtrl : SceneCtrl<LevelEditorCtrl>
{
    public enum EDITORSTATE
    {
        EDIT,
        TEST
    }

    /// <summary>
    /// Reset to EDIT whenever SetData, OffTestMode or CancelTestMode runs.
    /// </summary>
    public EDITORSTATE _editorState = EDITORSTATE.EDIT;
    public SpriteRenderer _bgSpriteRenderer;

    public GameObject _editCanvas;
    public GameObject _cancelTest;
    public GameObject _selectItemParent;

    public GameObject _guideText;
    /// <summary>
    /// Drag state: set on a Began touch that hits an EditObject collider, cleared on Ended or
    /// Canceled, and also cleared in any frame that does not have exactly one touch.
    /// </summary>
    private bool dragging = false;
    /// <summary>
    /// World-space difference between the dragged transform and the first touch point, so the spot
    /// that was grabbed stays under the finger while it moves.
    /// </summary>
    private Vector3 offset;
    private Transform toDrag;
    /// <summary>
    /// Cleanup callback stored by SetCancelAction and run only from CancelTestMode, and only when
    /// it is not null.
    /// </summary>
    private Action _clearRelativeCurrTestGame;

    /// <summary>
    /// Result of the last test run. The StartTestGame callbacks set it, and OffTestMode reads it to
    /// pick between the save popup and the failure message.
    /// </summary>
    private bool _isTestSuccess = false;
    /// <summary>
    /// Every cloned piece currently on the board. Saving, collider toggling, the guide text, the
    /// dev offsets and ChkException all iterate this list.
    /// </summary>
    private List<PrefData> _createdPlatformList = new List<PrefData>();

    private SpriteRenderer _testSpriteRenderer;

    [SerializeField] private EditDummyObject _editDummyObject;
    [SerializeField] private SelectObjUI _selectObjUI;

    /// <summary>
    /// The current selection. PickingPref and OnOffSelectPlatformCollider compare pieces against
    /// this field rather than against their argument, so it must be assigned before PickingPref is
    /// called.
    /// </summary>
    private PrefData _pickingPrefData;
    /// <summary>
    /// Prefab references chosen in the to-drop panel, not scene instances. OnSelectPropItem appends
    /// without checking, so the same prefab can appear several times.
    /// </summary>
    private List<PrefData> _pickedBlockList = new List<PrefData>();

    /// <summary>
    /// Zero stands for "unset". ChkException replaces zero with 2, and DevSaveFile branches on
    /// zero, so the initializer and InitDevTestValue keep this default in step.
    /// </summary>
    private float _testCloudDelay = 2f;

    /// <summary>
    /// Zero stands for "unset" here as well. ChkException replaces zero with 0.9, the same value
    /// DefaultTapSetting and CancelTestMode pass to GameManager.SetLinePos.
    /// </summary>
    private float _testLinePosY = 0.9f;

    [SerializeField] private Text _currCloudDelay;
    [SerializeField] private Text _DebugMsg;
    [SerializeField] private Text _DebugMsg2;

    [SerializeField] private GameObject _parentTap;


    [SerializeField] private GameObject _devBtn;
    [SerializeField] private EditorUI _editorUI;
    /// <summary>
    /// Assigned true only in OnEnable, and only for BUILDMODE.TEST; OffTestMode then shows a
    /// message after a passed test instead of the save popup.
    /// </summary>
    private bool _isDevelopMode = false;

    /// <summary>
    /// Counter that staggers the local z of newly created pieces. OnEnable resets it, and pieces
    /// loaded from a file do not advance it.
    /// </summary>
    private int _createdQueue = 0;

    /// <summary>
    /// Selected world tab. Its int value (ENUM1 = 0 through ENUM6 = 5) indexes the sub-tab object
    /// lists and label lists of both panels, so each of those inspector lists needs six entries in
    /// enum order.
    /// </summary>
    private CURRTAP _currTap;


    #region Tab
    /// <summary>
    /// One row of sub-tab labels for one world. The rows are picked by (int)_currTap, and a single
    /// label inside a row is picked by the sub-tab index.
    /// </summary>
    [Serializable]
    public class SubTapText
    {
        public Text[] _textList;
    }

    #region Set Block Data
    [Header("-SetBlockTap")]
    [SerializeField] private Text _currSetBlockPageText;
    /// <summary>
    /// One-based page of the set-block panel. SetDefaultSetBlockPage sets it to 1 and the next/prev
    /// handlers move it.
    /// </summary>
    private int _currSetBlockPage = 0;
    [SerializeField] private Text _1SetBlockText;
    [SerializeField] private Text _2SetBlockText;
    [SerializeField] private Text _3SetBlockText;
    [SerializeField] private Text _4SetBlockText;
    [SerializeField] private Text _5SetBlockText;
    [SerializeField] private Text _6SetBlockText;

    /// <summary>
    /// One sub-tab container per world. SetCurrSetBlockSubTap activates only the entry at
    /// (int)_currTap.
    /// </summary>
    [SerializeField] private List<GameObject> _subTabSetBlockList;
    [SerializeField] private List<SubTapText> _subTabSetBlockTextList;

    [SerializeField] private GameObject _setBlockListBoxParent;

    [SerializeField] private GameObject _setBlockTapGO;
    #endregion
    #region ToDrop Data
    [Header("-ToDropTap")]
    [SerializeField] private HorizontalScrollView _pickedBlockSrollView;

    private int _currToDropPage = 0;
    [SerializeField] private Text _currToDropPageText;
    [SerializeField] private Text _1ToDropText;
    [SerializeField] private Text _2ToDropText;
    [SerializeField] private Text _3ToDropText;
    [SerializeField] private Text _4ToDropText;
    [SerializeField] private Text _5ToDropText;
    [SerializeField] private Text _6ToDropText;

    [SerializeField] private List<GameObject> _subTabToDropList;
    [SerializeField] private List<SubTapText> _subTabToDropTextList;

    [SerializeField] private GameObject _toDropListBoxParent;

    [SerializeField] private GameObject _toDropTapGO;
    #endregion
    /// <summary>
    /// Tracks which bottom panel is open. OnSetBlockTap and OnSetToDropBlockTap set at most one of
    /// the two flags true, and DefaultTapSetting clears both.
    /// </summary>
    private bool isActiveSetBlock = false;
    private bool isActiveToDrop = false;

    private enum CURRTAP
    {
        ENUM1,
        ENUM2,
        ENUM3,
        ENUM4,
        ENUM5,
        ENUM6
    }
    #endregion

    /// <summary>
    /// Per-world buckets filled by SortByWorld. FindCopyPref and FindPlatformPrefDataByName search
    /// them from world 1 to world 6, so when several buckets match, the lowest world wins.
    /// </summary>
    private List<PrefData> _total1List = new List<PrefData>();
    private List<PrefData> _total2List = new List<PrefData>();
    private List<PrefData> _total3List = new List<PrefData>();
    private List<PrefData> _total4List = new List<PrefData>();
    private List<PrefData> _total5List = new List<PrefData>();
    private List<PrefData> _total6List = new List<PrefData>();

    /// <summary>
    /// Set-block pipeline: the total list is a copy of one world bucket, the sort list is that copy
    /// filtered by Value1, and the page list is the one-page slice filled by
    /// Utility.CalculateCurrPage.
    /// </summary>
    private List<PrefData> _currTapSetBlockTotalList = new List<PrefData>();
    private List<PrefData> _currTapSetBlockSortList = new List<PrefData>();
    private List<PrefData> _currSetBlockPageList = new List<PrefData>();
    /// <summary>
    /// Item frames gathered once from under _setBlockListBoxParent. Page entry i is always shown in
    /// frame i.
    /// </summary>
    private List<BlockShopItemFrame> _frameSetBlockList = new List<BlockShopItemFrame>();

    private List<PrefData> _currTapToDropTotalList = new List<PrefData>();
    private List<PrefData> _currTapToDropSortList = new List<PrefData>();
    private List<PrefData> _currToDropPageList = new List<PrefData>();
    private List<BlockShopItemFrame> _frameToDropList = new List<BlockShopItemFrame>();


    /// <summary>
    /// Frames are collected only while the cached lists are empty, so a repeated OnEnable does not
    /// add them a second time. The world buckets are then filled; this must happen before SetData,
    /// because ReloadTempFile finds prefabs by searching those buckets.
    /// </summary>
    private void SetTapBlockFrameInit()
    {
        if (_frameSetBlockList.Count < 1)
        {
            BlockShopItemFrame[] list = _setBlockListBoxParent.GetComponentsInChildren<BlockShopItemFrame>();
            foreach (BlockShopItemFrame obj in list)
            {
                _frameSetBlockList.Add(obj);
            }
        }
        if (_frameToDropList.Count < 1)
        {
            BlockShopItemFrame[] list = _toDropListBoxParent.GetComponentsInChildren<BlockShopItemFrame>();
            foreach (BlockShopItemFrame obj in list)
            {
                _frameToDropList.Add(obj);
            }
        }

        SortPrefDataList();
    }

    /// <summary>
    /// Feeds four category lists into SortByWorld in the order special, dynamic, static, BG. As a
    /// result, each world bucket holds its entries grouped in that category order before any
    /// sub-tab filtering.
    /// </summary>
    private void SortPrefDataList()
    {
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
    /// Routes each entry into the bucket for its World value, 1 to 6; any other World value is
    /// dropped. World 1 skips Hidden entries, while worlds 2 to 6 take them regardless of Hidden.
    /// </summary>
    private void SortByWorld(ref List<PrefData> prefDataList)
    {
        // When the flag equals 1, this scans the list backwards for a Hidden entry with Index
        // 29999 and adds it to _total1List ahead of this list's world-1 entries. The break means
        // at most one such entry is taken per category list.
        if (LocalDataManager.Instance.IsGetPreApplyCharacter == 1)
        {
            for(int i = prefDataList.Count - 1; i >= 0; i--)
            {
                if (prefDataList[i].Hidden && prefDataList[i].Index == 29999)
                {
                    _total1List.Add(prefDataList[i]);
                    break;
                }
            }
        }
        for (int i = 0; i < prefDataList.Count; i++)
        {
            if (prefDataList[i].World == 1)
            {
                if(prefDataList[i].Hidden==false)
                {
                    _total1List.Add(prefDataList[i]);
                }
            }
            else if (prefDataList[i].World == 2)
            {
                _total2List.Add(prefDataList[i]);
            }
            else if (prefDataList[i].World == 3)
            {
                _total3List.Add(prefDataList[i]);
            }
            else if (prefDataList[i].World == 4)
            {
                _total4List.Add(prefDataList[i]);
            }
            else if (prefDataList[i].World == 5)
            {
                _total5List.Add(prefDataList[i]);
            }
            else if (prefDataList[i].World == 6)
            {
                _total6List.Add(prefDataList[i]);
            }
        }
    }

    #region Set Block Tap
    /// <summary>
    /// Opening the panel resets it to world tab 1 with its first sub-tab before the panel
    /// GameObject becomes visible.
    /// </summary>
    private void ShowSetBlockTap()
    {
        On1SetBlockTap();
        _setBlockTapGO.SetActive(true);
    }

    private void HideSetBlockTap()
    {
        _setBlockTapGO.SetActive(false);
    }

    /// <summary>
    /// Handler pattern shared by the six world tabs. It sets _currTap first, because the list copy,
    /// the sub-tab label highlight and the sub-tab row all index by it. It then highlights one of
    /// six labels, copies that world's bucket, applies the Static filter on page 1, and finally
    /// shows that world's sub-tab row.
    /// </summary>
    public void On1SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM1;

        _1SetBlockText.color = Utility.onTapColor;
        _2SetBlockText.color = Utility.offTapColor;
        _3SetBlockText.color = Utility.offTapColor;
        _4SetBlockText.color = Utility.offTapColor;
        _5SetBlockText.color = Utility.offTapColor;
        _6SetBlockText.color = Utility.offTapColor;

        GetCurrSetBlockTapList();

        On1SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    /// <summary>
    /// Sub-tab handler pattern. The filter value and the label index differ by one: Static uses
    /// Value1 1 and label 0, Dynamic 2 and 1, Special 3 and 2, Character 4 and 3, BG 5 and 4. It
    /// filters the list already copied for _currTap, so the world tab must be set first, and every
    /// sub-tab switch returns to page 1.
    /// </summary>
    public void On1SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();

    }

    public void On1SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On1SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On1SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();
    }

    public void On1SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    public void On2SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM2;

        _1SetBlockText.color = Utility.offTapColor;
        _2SetBlockText.color = Utility.onTapColor;
        _3SetBlockText.color = Utility.offTapColor;
        _4SetBlockText.color = Utility.offTapColor;
        _5SetBlockText.color = Utility.offTapColor;
        _6SetBlockText.color = Utility.offTapColor;

        GetCurrSetBlockTapList();

        On2SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    public void On2SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();
    }

    public void On2SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On2SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On2SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();
    }

    public void On2SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    public void On3SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM3;

        _1SetBlockText.color = Utility.offTapColor;
        _2SetBlockText.color = Utility.offTapColor;
        _3SetBlockText.color = Utility.onTapColor;
        _4SetBlockText.color = Utility.offTapColor;
        _5SetBlockText.color = Utility.offTapColor;
        _6SetBlockText.color = Utility.offTapColor;

        GetCurrSetBlockTapList();

        On3SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    public void On3SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();

    }

    public void On3SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On3SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On3SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();

    }

    public void On3SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    public void On4SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM4;

        _1SetBlockText.color = Utility.offTapColor;
        _2SetBlockText.color = Utility.offTapColor;
        _3SetBlockText.color = Utility.offTapColor;
        _4SetBlockText.color = Utility.onTapColor;
        _5SetBlockText.color = Utility.offTapColor;
        _6SetBlockText.color = Utility.offTapColor;

        GetCurrSetBlockTapList();

        On4SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    public void On4SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();
    }

    public void On4SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On4SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On4SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();
    }

    public void On4SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    public void On5SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM5;

        _1SetBlockText.color = Utility.offTapColor;
        _2SetBlockText.color = Utility.offTapColor;
        _3SetBlockText.color = Utility.offTapColor;
        _4SetBlockText.color = Utility.offTapColor;
        _5SetBlockText.color = Utility.onTapColor;
        _6SetBlockText.color = Utility.offTapColor;

        GetCurrSetBlockTapList();

        On5SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    public void On5SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();

    }

    public void On5SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On5SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On5SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();
    }

    public void On5SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    public void On6SetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM6;

        _1SetBlockText.color = Utility.offTapColor;
        _2SetBlockText.color = Utility.offTapColor;
        _3SetBlockText.color = Utility.offTapColor;
        _4SetBlockText.color = Utility.offTapColor;
        _5SetBlockText.color = Utility.offTapColor;
        _6SetBlockText.color = Utility.onTapColor;

        GetCurrSetBlockTapList();

        On6SetBlockStatic();

        SetCurrSetBlockSubTap();
    }

    public void On6SetBlockStatic()
    {
        SortCurrSetBlockSubTap(1);
        SetCurrSetBlockSubTapText(0);

        SetDefaultSetBlockPage();

    }

    public void On6SetBlockDynamic()
    {
        SortCurrSetBlockSubTap(2);
        SetCurrSetBlockSubTapText(1);

        SetDefaultSetBlockPage();
    }

    public void On6SetBlockSpecial()
    {
        SortCurrSetBlockSubTap(3);
        SetCurrSetBlockSubTapText(2);

        SetDefaultSetBlockPage();
    }

    public void On6SetBlockCharacter()
    {
        SortCurrSetBlockSubTap(4);
        SetCurrSetBlockSubTapText(3);

        SetDefaultSetBlockPage();
    }

    public void On6SetBlockBG()
    {
        SortCurrSetBlockSubTap(5);
        SetCurrSetBlockSubTapText(4);

        SetDefaultSetBlockPage();
    }

    /// <summary>
    /// Pages are one-based. Every world or sub-tab switch goes back to page 1 so that the page
    /// number never points past a shorter filtered list.
    /// </summary>
    private void SetDefaultSetBlockPage()
    {
        _currSetBlockPage = 1;

        SetCurrSetBlockPage(_currSetBlockPage);
    }

    public void OnNextSetBlockPage()
    {
        // Page bounds are left to Utility.CalculateEditorPageMaxCount. It receives the page by
        // ref, the filtered count and 12 items per page, plus SetCurrSetBlockPage as the callback
        // that renders the resulting page.
        Utility.Instance.CalculateEditorPageMaxCount(ref _currSetBlockPage, _currTapSetBlockSortList.Count, 12, SetCurrSetBlockPage);
    }

    public void OnPrevSetBlockPage()
    {
        // Only the lower bound is checked here; page 1 is the floor.
        if (_currSetBlockPage == 1)
            return;

        _currSetBlockPage -= 1;

        SetCurrSetBlockPage(_currSetBlockPage);
    }

    private void SetCurrSetBlockPage(int currPage)
    {
        // CalculateCurrPage fills _currSetBlockPageList with the slice for currPage and hands the
        // page total to the callback. The callback fills the frames, then writes current/total:
        // page 2 of 3 shows "2/3", and an empty filter (total 0) shows "0/0".
        Utility.Instance.CalculateCurrPage<PrefData>(currPage, ref _currTapSetBlockSortList, ref _currSetBlockPageList,
            destPage =>
            {
                SetSetBlockData();
                if (destPage > 0)
                {
                    _currSetBlockPageText.text = string.Format("{0}/{1}", _currSetBlockPage, destPage);
                }
                else
                {
                    _currSetBlockPageText.text = string.Format("{0}/{1}", 0, destPage);
                }
            }
        );
    }

    private void SetSetBlockData()
    {
        // The index i is shared by both loops. The first binds each page entry to the frame at the
        // same position; the second continues from there and calls Init on the rest, so a shorter
        // page clears frames left over from a fuller one. For example, 5 entries and 12 frames
        // means frames 0-4 get SetData and frames 5-11 get Init. A page longer than the frame list
        // would throw on the indexer.
        int i = 0;

        for (; i < _currSetBlockPageList.Count; i++)
        {
            _frameSetBlockList[i].SetData(_currSetBlockPageList[i]);
        }

        for (; i < _frameSetBlockList.Count; i++)
        {
            _frameSetBlockList[i].Init();
        }
    }

    private void GetCurrSetBlockTapList()
    {
        // Cleared first so that switching worlds never mixes buckets. The copy holds references to
        // the same PrefData objects as the buckets, not clones.
        _currTapSetBlockTotalList.Clear();

        switch (_currTap)
        {
            case CURRTAP.ENUM1:
                for (int i = 0; i < _total1List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total1List[i]);
                }
                break;
            case CURRTAP.ENUM2:
                for (int i = 0; i < _total2List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total2List[i]);
                }
                break;
            case CURRTAP.ENUM3:
                for (int i = 0; i < _total3List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total3List[i]);
                }
                break;
            case CURRTAP.ENUM4:
                for (int i = 0; i < _total4List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total4List[i]);
                }
                break;
            case CURRTAP.ENUM5:
                for (int i = 0; i < _total5List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total5List[i]);
                }
                break;
            case CURRTAP.ENUM6:
                for (int i = 0; i < _total6List.Count; i++)
                {
                    _currTapSetBlockTotalList.Add(_total6List[i]);
                }
                break;
        }
    }

    private void SortCurrSetBlockSubTap(int index)
    {
        // Always cleared first. A negative index copies every entry unfiltered; otherwise only
        // entries whose Value1 equals index are kept, so a value that nothing matches yields an
        // empty list and the page text "0/0".
        _currTapSetBlockSortList.Clear();

        if (index < 0)
        {
            for (int i = 0; i < _currTapSetBlockTotalList.Count; i++)
            {
                _currTapSetBlockSortList.Add(_currTapSetBlockTotalList[i]);
            }
        }
        else
        {
            for (int i = 0; i < _currTapSetBlockTotalList.Count; i++)
            {
                if (_currTapSetBlockTotalList[i].Value1 == index)
                {
                    _currTapSetBlockSortList.Add(_currTapSetBlockTotalList[i]);
                }
            }
        }
    }

    private void SetCurrSetBlockSubTap()
    {
        // Exactly one sub-tab row ends up active: the one whose position equals (int)_currTap.
        for (int i = 0; i < _subTabSetBlockList.Count; i++)
        {
            if (i == (int)_currTap)
            {
                _subTabSetBlockList[i].SetActive(true);
            }
            else
            {
                _subTabSetBlockList[i].SetActive(false);
            }
        }
    }

    private void SetCurrSetBlockSubTapText(int index)
    {
        // Label number index in the current world's row turns yellow and the others reset to the
        // plain on-tab colour. The row length comes from the inspector array, so an index past its
        // end highlights nothing.
        for (int i = 0; i < _subTabSetBlockTextList[(int)_currTap]._textList.Length; i++)
        {
            if (i == index)
            {
                _subTabSetBlockTextList[(int)_currTap]._textList[i].color = Utility.onTapYellowColor;
            }
            else
            {
                _subTabSetBlockTextList[(int)_currTap]._textList[i].color = Utility.onTapColor;
            }
        }
    }
    #endregion

    #region To Drop TAP
    /// <summary>
    /// Hands the queue to the scroll view, then calls InitForToDrop and SetItemListEndPosition in
    /// that order. It is called after every change to _pickedBlockList so the view matches the
    /// list.
    /// </summary>
    public void SetPickedList(List<PrefData> assingedList)
    {
        _pickedBlockSrollView.SetData(assingedList);
        _pickedBlockSrollView.InitForToDrop();
        _pickedBlockSrollView.SetItemListEndPosition();
        
    }

    /// <summary>
    /// Opens on world tab 1. Unlike the set-block panel, its default sub-tab is Special (filter 3),
    /// not Static.
    /// </summary>
    private void ShowToDropTap()
    {
        On1ToDropTap();
        _toDropTapGO.SetActive(true);
    }

    private void HideToDropTap()
    {
        _toDropTapGO.SetActive(false);
    }

    /// <summary>
    /// Same order of steps as the set-block world tabs, but it copies through GetCurrToDropTapList,
    /// which leaves out one index per world, and it defaults to the Special sub-tab.
    /// </summary>
    public void On1ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM1;
        _1ToDropText.color = Utility.onTapColor;
        _2ToDropText.color = Utility.offTapColor;
        _3ToDropText.color = Utility.offTapColor;
        _4ToDropText.color = Utility.offTapColor;
        _5ToDropText.color = Utility.offTapColor;
        _6ToDropText.color = Utility.offTapColor;

        GetCurrToDropTapList();

        On1ToDropSpecial();

        SetCurrToDropSubTap();
    }

    /// <summary>
    /// Uses the same filter and label mapping as the set-block sub-tabs: Static is Value1 1 with
    /// label 0, up to BG as 5 with label 4, and each switch returns to page 1.
    /// </summary>
    public void On1ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();

    }

    public void On1ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On1ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On1ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On1ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    public void On2ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM2;
        _1ToDropText.color = Utility.offTapColor;
        _2ToDropText.color = Utility.onTapColor;
        _3ToDropText.color = Utility.offTapColor;
        _4ToDropText.color = Utility.offTapColor;
        _5ToDropText.color = Utility.offTapColor;
        _6ToDropText.color = Utility.offTapColor;

        GetCurrToDropTapList();

        On2ToDropSpecial();

        SetCurrToDropSubTap();
    }

    public void On2ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();
    }

    public void On2ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On2ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On2ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On2ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    public void On3ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM3;
        _1ToDropText.color = Utility.offTapColor;
        _2ToDropText.color = Utility.offTapColor;
        _3ToDropText.color = Utility.onTapColor;
        _4ToDropText.color = Utility.offTapColor;
        _5ToDropText.color = Utility.offTapColor;
        _6ToDropText.color = Utility.offTapColor;

        GetCurrToDropTapList();

        On3ToDropSpecial();

        SetCurrToDropSubTap();
    }

    public void On3ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();
    }

    public void On3ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On3ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On3ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On3ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    public void On4ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM4;
        _1ToDropText.color = Utility.offTapColor;
        _2ToDropText.color = Utility.offTapColor;
        _3ToDropText.color = Utility.offTapColor;
        _4ToDropText.color = Utility.onTapColor;
        _5ToDropText.color = Utility.offTapColor;
        _6ToDropText.color = Utility.offTapColor;

        GetCurrToDropTapList();

        On4ToDropSpecial();

        SetCurrToDropSubTap();
    }

    public void On4ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();
    }

    public void On4ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On4ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On4ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On4ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    public void On5ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM5;
        _1ToDropText.color = Utility.offTapColor;
        _2ToDropText.color = Utility.offTapColor;
        _3ToDropText.color = Utility.offTapColor;
        _4ToDropText.color = Utility.offTapColor;
        _5ToDropText.color = Utility.onTapColor;
        _6ToDropText.color = Utility.offTapColor;

        GetCurrToDropTapList();

        On5ToDropSpecial();

        SetCurrToDropSubTap();
    }

    public void On5ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();

    }

    public void On5ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On5ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On5ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On5ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    public void On6ToDropTap()
    {
        BGMCtrl.Instance.SetButtonSound();
        _currTap = CURRTAP.ENUM6;
        _1ToDropText.color = Utility.offTapColor;
        _2ToDropText.color = Utility.offTapColor;
        _3ToDropText.color = Utility.offTapColor;
        _4ToDropText.color = Utility.offTapColor;
        _5ToDropText.color = Utility.offTapColor;
        _6ToDropText.color = Utility.onTapColor;

        GetCurrToDropTapList();

        On6ToDropSpecial();

        SetCurrToDropSubTap();
    }

    public void On6ToDropStatic()
    {
        SortCurrToDropSubTap(1);
        SetCurrToDropSubTapText(0);

        SetDefaultToDropPage();

    }

    public void On6ToDropDynamic()
    {
        SortCurrToDropSubTap(2);
        SetCurrToDropSubTapText(1);

        SetDefaultToDropPage();
    }

    public void On6ToDropSpecial()
    {
        SortCurrToDropSubTap(3);
        SetCurrToDropSubTapText(2);

        SetDefaultToDropPage();
    }

    public void On6ToDropCharacter()
    {
        SortCurrToDropSubTap(4);
        SetCurrToDropSubTapText(3);

        SetDefaultToDropPage();
    }

    public void On6ToDropBG()
    {
        SortCurrToDropSubTap(5);
        SetCurrToDropSubTapText(4);

        SetDefaultToDropPage();
    }

    private void SetDefaultToDropPage()
    {
        // Resets to page 1 for the same reason as the set-block panel: a smaller filtered list
        // could otherwise leave the page out of range.
        _currToDropPage = 1;

        SetCurrToDropPage(_currToDropPage);
    }

    public void OnNextToDropPage()
    {
        // Same bound check as the set-block panel, but with 6 items per page.
        Utility.Instance.CalculateEditorPageMaxCount(ref _currToDropPage, _currTapToDropSortList.Count, 6, SetCurrToDropPage);
    }

    public void OnPrevToDropPage()
    {
        if (_currToDropPage == 1)
            return;

        _currToDropPage -= 1;

        SetCurrToDropPage(_currToDropPage);
    }

    private void SetCurrToDropPage(int currPage)
    {
        // Same flow as SetCurrSetBlockPage but sliced by CalculateCurrToDropPage. An empty filter
        // again shows "0/0".
        Utility.Instance.CalculateCurrToDropPage<PrefData>(currPage, ref _currTapToDropSortList, ref _currToDropPageList,
            destPage =>
            {
                SetToDropData();
                if (destPage > 0)
                {
                    _currToDropPageText.text = string.Format("{0}/{1}", _currToDropPage, destPage);
                }
                else
                {
                    _currToDropPageText.text = string.Format("{0}/{1}", 0, destPage);
                }
            }
        );
    }

    private void SetToDropData()
    {
        // Same two-loop fill as SetSetBlockData: the frames after the last page entry are reset
        // with Init, so _frameToDropList must hold at least one page of frames.
        int i = 0;

        for (; i < _currToDropPageList.Count; i++)
        {
            _frameToDropList[i].SetData(_currToDropPageList[i]);
        } 

        for (; i < _frameToDropList.Count; i++)
        {
            _frameToDropList[i].Init();
        }
    }

    private void GetCurrToDropTapList()
    {
        // Like GetCurrSetBlockTapList, except worlds 1 to 5 each leave out the entry with one
        // fixed Index (10001, 10103, 10203, 10303, 10403); world 6 is copied whole.
        // ToDropBlockTap.SetList excludes the same five values.
        _currTapToDropTotalList.Clear();

        switch (_currTap)
        {
            case CURRTAP.ENUM1:
                for (int i = 0; i < _total1List.Count; i++)
                {
                    if (_total1List[i].Index != 10001)
                    {
                        _currTapToDropTotalList.Add(_total1List[i]);
                    }
                }
                break;
            case CURRTAP.ENUM2:
                for (int i = 0; i < _total2List.Count; i++)
                {
                    if (_total2List[i].Index != 10103)
                    {
                        _currTapToDropTotalList.Add(_total2List[i]);
                    }
                }
                break;
            case CURRTAP.ENUM3:
                for (int i = 0; i < _total3List.Count; i++)
                {
                    if (_total3List[i].Index != 10203)
                    {
                        _currTapToDropTotalList.Add(_total3List[i]);
                    }
                }
                break;
            case CURRTAP.ENUM4:
                for (int i = 0; i < _total4List.Count; i++)
                {
                    if (_total4List[i].Index != 10303)
                    {
                        _currTapToDropTotalList.Add(_total4List[i]);
                    }
                }
                break;
            case CURRTAP.ENUM5:
                for (int i = 0; i < _total5List.Count; i++)
                {
                    if (_total5List[i].Index != 10403)
                    {
                        _currTapToDropTotalList.Add(_total5List[i]);
                    }
                }
                break;
            case CURRTAP.ENUM6:
                for (int i = 0; i < _total6List.Count; i++)
                {
                    _currTapToDropTotalList.Add(_total6List[i]);
                }
                break;
        }
    }

    private void SortCurrToDropSubTap(int index)
    {
        // Same rule as the set-block filter: clear first, copy everything for a negative index,
        // otherwise keep the entries whose Value1 matches.
        _currTapToDropSortList.Clear();

        if (index < 0)
        {
            for (int i = 0; i < _currTapToDropTotalList.Count; i++)
            {
                _currTapToDropSortList.Add(_currTapToDropTotalList[i]);
            }
        }
        else
        {
            for (int i = 0; i < _currTapToDropTotalList.Count; i++)
            {
                if (_currTapToDropTotalList[i].Value1 == index)
                {
                    _currTapToDropSortList.Add(_currTapToDropTotalList[i]);
                }
            }
        }
    }

    private void SetCurrToDropSubTap()
    {
        // Only the to-drop sub-tab row for (int)_currTap stays active.
        for (int i = 0; i < _subTabToDropList.Count; i++)
        {
            if (i == (int)_currTap)
            {
                _subTabToDropList[i].SetActive(true);
            }
            else
            {
                _subTabToDropList[i].SetActive(false);
            }
        }
    }

    private void SetCurrToDropSubTapText(int index)
    {
        // Same highlight rule as the set-block labels, applied to the to-drop row of the current
        // world.
        for (int i = 0; i < _subTabToDropTextList[(int)_currTap]._textList.Length; i++)
        {
            if (i == index)
            {
                _subTabToDropTextList[(int)_currTap]._textList[i].color = Utility.onTapYellowColor;
            }
            else
            {
                _subTabToDropTextList[(int)_currTap]._textList[i].color = Utility.onTapColor;
            }
        }
    }
    #endregion


    protected override void OnEnable()
    {
        base.OnEnable();

        // In BUILDMODE.TEST this mutes audio, turns on dev mode (which changes what OffTestMode
        // shows) and reveals the dev button. In any other mode the dev button is hidden.
        if (GameManager.Instance.mode == BUILDMODE.TEST)
        {
            BGMCtrl.Instance.Mute(true);
            _isDevelopMode = true;
            _devBtn.SetActive(true);
        }
        else
        {
            _devBtn.SetActive(false);
        }

        // Frames and buckets must exist before SetData, because SetData reloads the temp level and
        // resolves its pieces through the buckets.
        SetTapBlockFrameInit();

        SetData();

        // The scene's back event is routed to OnBack, which asks for confirmation before leaving.
        SetBackEventByCurrScene(OnBack);

        _createdQueue = 0;
    }

    private void SetData()
    {
        // Order matters: the edit UI is shown, panels are closed and the selection is cleared
        // before the temp level is loaded. The guide is set last so it reflects whether any pieces
        // were reloaded.
        _editorState = EDITORSTATE.EDIT;

        ShowEditUI();
        DefaultTapSetting();
        InitSelect();

        ReloadTempFile();
        OnOffGuide(true);
    }

    private void OnOffGuide(bool isShow)
    {
        // The guide can appear only while the board is empty. A request to show it is overridden
        // whenever any piece exists, and a request to hide it always hides it.
        if (_createdPlatformList.Count > 0)
        {
            isShow = false;
        }

        _guideText.SetActive(isShow);
    }

    protected override void Update()
    {
        if (_pickingPrefData != null)
        {
            // Debug label showing the picked object's name each frame, or "null" when nothing is
            // picked.
            _DebugMsg.text = _pickingPrefData.transform.name;
        }
        else
        {
            _DebugMsg.text = "null";
        }

        Vector3 destPosition = Vector3.zero;
        Vector3 mousePosition = Input.mousePosition;

        // While the button canvas is visible, it is repositioned every frame so it follows the
        // dragged or rotated piece.
        if (_selectObjUI.IsActive())
        {
            _selectObjUI.ChkCurrPosition();
        }

        // Zero touches or two or more touches cancel any drag, and the frame ends here.
        if (Input.touchCount != 1)
        {
            dragging = false;
            return;
        }

        Touch touch = Input.touches[0];
        Vector3 pos = touch.position;

        if (touch.phase == TouchPhase.Began)
        {
            // On Android only, a touch that starts outside the UI closes any open panel before the
            // scene hit test runs.
            if (Application.platform == RuntimePlatform.Android && !EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                if (isActiveSetBlock || isActiveToDrop)
                {
                    DefaultTapSetting();
                }
            }

            // Touches that begin over UI never reach the scene, so panel buttons cannot pick or
            // drag pieces.
            if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                return;
            }

            // A ray with a zero direction makes Raycast a point test at the touch's world
            // position. Only colliders tagged EditObject start a drag. While a piece is picked,
            // the other pieces' colliders are disabled, so only the picked piece and the dummy
            // under it can be hit.
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(touch.position);
            Ray2D ray = new Ray2D(worldPoint, Vector2.zero);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if ((hit.transform != null) && (hit.transform.tag == "EditObject"))
            {
                DefaultTapSetting();
                // Piece roots are direct children of _selectItemParent. When a child collider is
                // hit instead, including the dummy parented under the picked piece, the hit
                // object's parent is what moves.
                if (hit.transform.parent == _selectItemParent.transform)
                {
                    toDrag = hit.transform;
                }
                else
                {
                    toDrag = hit.transform.parent;
                }
                // PrefData is looked up on the hit object, then on its children, then on its
                // parents. The selection and button canvas are updated only if one is found, but
                // the drag starts either way.
                _pickingPrefData = hit.transform.GetComponent<PrefData>();
                if (_pickingPrefData == null)
                {
                    _pickingPrefData = hit.transform.GetComponentInChildren<PrefData>();
                }
                if (_pickingPrefData == null)
                {
                    _pickingPrefData = hit.transform.GetComponentInParent<PrefData>();
                }
                if (_pickingPrefData != null)
                {
                    PickingPref(_pickingPrefData);
                    ShowSelectObjectUI();
                }
                destPosition = new Vector3(worldPoint.x, worldPoint.y);
                // For an object at (1, 2) touched at (1.5, 2.5), the offset is (-0.5, -0.5), so
                // the object stays half a unit down-left of the finger.
                offset = toDrag.position - destPosition;
                dragging = true;
            }
        }

        if (dragging && touch.phase == TouchPhase.Moved)
        {
            // Moved frames use Input.mousePosition rather than touch.position. The result's z is
            // forced to -1 and only the offset's x and y are added, so a dragged piece sits at z
            // -1.
            destPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            destPosition = Camera.main.ScreenToWorldPoint(destPosition);
            destPosition = new Vector3(destPosition.x, destPosition.y, -1f);
            toDrag.position = destPosition + new Vector3(offset.x, offset.y);
        }

        if (dragging)
        {
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                dragging = false;
            }
        }
    }

    public void OnSelectItem(BlockShopItemFrame frame)
    {
        // Frames whose IsOpen is false ignore the tap completely, with no sound and no selection
        // change.
        if (!frame.IsOpen)
            return;

        BGMCtrl.Instance.SetButtonSound();

        PrefData createPlatformPref = null;
        createPlatformPref = frame._prefData;

        if (createPlatformPref != null)
        {
            // The prefab is held here only briefly; OnCreateItem replaces it with the new
            // instance.
            _pickingPrefData = createPlatformPref;
        }

        OnCreateItem(createPlatformPref);
    }

    private void OnCreateItem(PrefData prefData)
    {
        if (prefData != null)
        {
            // Indices at 60000 and above only swap the background sprite. Nothing is instantiated,
            // and the board list and selection stay empty of it.
            if (prefData.Index >= 60000)
            {
                DefaultTapSetting();
                InitSelect();

                _bgSpriteRenderer.sprite = prefData.Sprite;
            }
            else
            {
                // Panels are closed and the selection cleared before cloning, so the previous
                // piece gets its colliders and depth back before the new one is picked.
                DefaultTapSetting();
                InitSelect();

                PrefData createdPlatform = Instantiate<PrefData>(prefData);

                Transform tr = createdPlatform.GetComponent<Transform>();
                tr.parent = _selectItemParent.transform;
                _createdQueue++;
                // Local z is 2 + 0.1 × _createdQueue: the first piece after enable gets 2.1, the
                // second 2.2, so each new piece gets its own depth.
                tr.localPosition = new Vector3(0f, 0f, 2f + (_createdQueue * 0.1f));
                // The root and its direct children are tagged so the raycast in Update accepts
                // them; deeper descendants keep their tags.
                tr.tag = "EditObject";
                for (int i = 0; i < tr.childCount; i++)
                {
                    tr.GetChild(i).tag = "EditObject";
                }

                Rigidbody2D[] rigids = createdPlatform.GetComponentsInChildren<Rigidbody2D>();
                if (rigids != null)
                {
                    foreach (var rigid in rigids)
                    {
                        // Every Rigidbody2D under the clone is set kinematic so physics does not
                        // move pieces while editing.
                        rigid.isKinematic = true;
                    }
                }

                _createdPlatformList.Add(createdPlatform);
                // The new piece is selected immediately, and the guide is hidden because the board
                // is no longer empty.
                _pickingPrefData = createdPlatform;

                PickingPref(_pickingPrefData);
                ShowSelectObjectUI();

                OnOffGuide(false);
            }
        }
        else
        {
            D.Log("createPlatformPref is null");
        }
    }

    private void PickingPref(PrefData pickingPref)
    {
        // The collider toggle compares against _pickingPrefData, not pickingPref, so callers set
        // the field first. The dummy is then attached to pickingPref.
        OnOffSelectPlatformCollider(false);

        _editDummyObject.SetDummyStateOnParent(pickingPref);
    }

    private void OnOffSelectPlatformCollider(bool isOn)
    {
        // The current selection is skipped. Passing true re-enables every piece's colliders, which
        // is how InitSelect ends a selection.
        foreach (var platform in _createdPlatformList)
        {
            if (platform != _pickingPrefData)
            {
                Collider2D[] collider2Ds = platform.GetComponentsInChildren<Collider2D>();
                for (int i = 0; i < collider2Ds.Length; i++)
                {
                    collider2Ds[i].enabled = isOn;
                }
            }
        }
    }

    public void OnSelectPropItem(BlockShopItemFrame frame)
    {
        if (!frame.IsOpen)
            return;

        BGMCtrl.Instance.SetButtonSound();

        PrefData createPropPref = null;
        createPropPref = frame._prefData;

        if (createPropPref != null)
        {
            // A prefab reference is queued and nothing is instantiated. The scroll view is
            // refreshed even when the frame had no data.
            _pickedBlockList.Add(createPropPref);
            frame.SetData(createPropPref);
        }
        else
        {
            D.Log("createPropPref is null");
        }

        SetPickedList(_pickedBlockList);
    }

    private void ShowSelectObjectUI()
    {
        // Anchors the button canvas to the picked piece; _pickingPrefData must not be null here.
        _selectObjUI.Show(_pickingPrefData.transform);
    }

    public void OnCopySelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        PrefData createPlatformPref = null;
        // The source prefab is found again by Index in the world buckets, and OnCreateItem makes a
        // fresh instance at the default spawn depth. The copy does not take the original's
        // position, rotation or scale. If no bucket matches, OnCreateItem receives null and
        // creates nothing.
        createPlatformPref = FindCopyPref(_pickingPrefData);

        if (createPlatformPref != null)
        {
            _pickingPrefData = createPlatformPref;
        }

        OnCreateItem(createPlatformPref);
    }

    public void OnDeleteSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        // InitSelect runs before Destroy, so the dummy and the button canvas, which are parented
        // under the picked piece, are moved back to their own parents and are not destroyed with
        // it. Unity defers Destroy to the end of the frame, so the reference is still valid for
        // Remove, and the guide returns when the last piece goes.
        InitSelect();

        if (_pickingPrefData != null)
        {
            PrefData pickingPref = _pickingPrefData;
            Destroy(_pickingPrefData.gameObject);

            _createdPlatformList.Remove(pickingPref);

            if (_createdPlatformList.Count <= 0)
            {
                OnOffGuide(true);
            }
        }
    }

    public void OnCCWRotateSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        if (_pickingPrefData != null)
        {
            // Each press adds 10 degrees about local z (counterclockwise); the clockwise handler
            // below subtracts 10.
            var rotationVal = 10f;
            _pickingPrefData.transform.localEulerAngles = new Vector3(0f, 0f, _pickingPrefData.transform.localEulerAngles.z + rotationVal);
        }
    }

    public void OnCWRotateSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        if (_pickingPrefData != null)
        {
            var rotationVal = -10f;
            _pickingPrefData.transform.localEulerAngles = new Vector3(0f, 0f, _pickingPrefData.transform.localEulerAngles.z + rotationVal);
        }
    }

    public void OnXScaleChangeSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        if (_pickingPrefData != null)
        {
            // Cycles x scale 0.5 → 1 → 2 → 0.5: doubling continues until the value reaches at
            // least 1.95, then it wraps to 0.5. The canvas and dummy are rescaled afterwards
            // because both compute their scale from the parent's new value.
            if (_pickingPrefData.transform.localScale.x >= 1.95f)
            {
                _pickingPrefData.transform.localScale = new Vector2(0.5f, _pickingPrefData.transform.localScale.y);

                _selectObjUI.SetScaleX();
                _editDummyObject.SetScaleX();
            }
            else
            {
                _pickingPrefData.transform.localScale = new Vector2(_pickingPrefData.transform.localScale.x * 2, _pickingPrefData.transform.localScale.y);

                _selectObjUI.SetScaleX();
                _editDummyObject.SetScaleX();
            }
        }
    }

    public void OnYScaleChangeSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        if (_pickingPrefData != null)
        {
            // Same 0.5 → 1 → 2 → 0.5 cycle for y, followed by the matching y corrections.
            if (_pickingPrefData.transform.localScale.y >= 1.95f)
            {
                _pickingPrefData.transform.localScale = new Vector2(_pickingPrefData.transform.localScale.x, 0.5f);

                _selectObjUI.SetScaleY();
                _editDummyObject.SetScaleY();
            }
            else
            {
                _pickingPrefData.transform.localScale = new Vector2(_pickingPrefData.transform.localScale.x, _pickingPrefData.transform.localScale.y * 2);

                _selectObjUI.SetScaleY();
                _editDummyObject.SetScaleY();
            }
        }
    }

    public void OnConfirmSelectObj()
    {
        BGMCtrl.Instance.SetButtonSound();
        // Confirming only ends the selection; the piece keeps its current transform.
        InitSelect();
    }

    private PrefData FindCopyPref(PrefData prefData)
    {
        // Returns the first bucket entry with the same Index, searching world 1 to world 6, or
        // null when none matches. It reads prefData.Index, so the argument must not be null.
        for (int i = 0; i < _total1List.Count; i++)
        {
            if (_total1List[i].Index == prefData.Index)
            {
                return _total1List[i];
            }
        }

        for (int i = 0; i < _total2List.Count; i++)
        {
            if (_total2List[i].Index == prefData.Index)
            {
                return _total2List[i];
            }
        }

        for (int i = 0; i < _total3List.Count; i++)
        {
            if (_total3List[i].Index == prefData.Index)
            {
                return _total3List[i];
            }
        }

        for (int i = 0; i < _total4List.Count; i++)
        {
            if (_total4List[i].Index == prefData.Index)
            {
                return _total4List[i];
            }
        }

        for (int i = 0; i < _total5List.Count; i++)
        {
            if (_total5List[i].Index == prefData.Index)
            {
                return _total5List[i];
            }
        }

        for (int i = 0; i < _total6List.Count; i++)
        {
            if (_total6List[i].Index == prefData.Index)
            {
                return _total6List[i];
            }
        }

        return null;
    }

    private void InitSelect()
    {
        // Ends a selection: all pieces' colliders come back on, the dummy returns to its original
        // parent and the button canvas hides.
        OnOffSelectPlatformCollider(true);
        _editDummyObject.Init();
        _selectObjUI.Hide();
    }

    public void OnAllClear()
    {
        BGMCtrl.Instance.SetButtonSound();

        // An empty board shows the same message key that ChkException uses for an empty board, and
        // no confirmation is asked.
        if (_createdPlatformList.Count <= 0)
        {
            MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_006"));
            return;
        }

        MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_007"),
            Yes: ClearAll
        );


    }

    // Empties the board and the drop queue without asking.
    private void ClearAll()
    {
        // The background sprite and the line and cloud test values are left as they are; only the
        // pieces and the drop queue are emptied.
        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            Destroy(_createdPlatformList[i].gameObject);
        }

        _createdPlatformList.Clear();
        _pickedBlockList.Clear();

        SetPickedList(_pickedBlockList);
        DefaultTapSetting();
        InitSelect();
        OnOffGuide(true);
    }

    public void OnDeleteToDrop(BlockShopItemFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();
        // Does nothing on an empty queue. List.Remove drops only the first matching reference, so
        // each press removes one copy of a prefab that was queued several times.
        if (_pickedBlockList.Count <= 0) return;

        _pickedBlockList.Remove(frame._prefData);
        SetPickedList(_pickedBlockList);
    }

    public void OnDelete()
    {
        BGMCtrl.Instance.SetButtonSound();
        // Same teardown as InitSelect, written inline, followed by destroying the selection when
        // the board is not empty. Unlike OnDeleteSelectObj, it does not bring the guide back
        // afterwards.
        OnOffSelectPlatformCollider(true);
        _editDummyObject.Init();
        _selectObjUI.Hide();
        if (_pickingPrefData != null)
        {
            if (_createdPlatformList.Count <= 0)
            {
                return;
            }

            PrefData pickingPref = _pickingPrefData;
            Destroy(_pickingPrefData.gameObject);

            _createdPlatformList.Remove(pickingPref);
        }
    }

    private void DefaultTapSetting()
    {
        // Closes both panels, lowers both tab buttons, puts the line back at 0.9, refreshes the
        // guide and clears both flags. It does not clear the selection, so callers pair it with
        // InitSelect when that is needed.
        HideSetBlockTap();
        HideToDropTap();
        _editorUI.OffBoth();
        GameManager.Instance.SetLinePos(0.9f);
        OnOffGuide(true);
        isActiveSetBlock = false;
        isActiveToDrop = false;
    }

    public void OnSetBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();

        // Acts as a toggle. Pressing the open panel's tab closes it and deselects; otherwise the
        // set-block panel opens, the to-drop panel hides, the line moves to 10 while the panel is
        // open, and the guide hides.
        if (isActiveSetBlock)
        {
            isActiveSetBlock = false;
            isActiveToDrop = false;
            DefaultTapSetting();
            InitSelect();
        }
        else
        {
            GameManager.Instance.SetLinePos(10f);
            OnOffGuide(false);
            isActiveSetBlock = true;
            isActiveToDrop = false;
            ShowSetBlockTap();
            HideToDropTap();
            _editorUI.OnSetBlock();
            On1SetBlockStatic();
        }
    }

    public void OnSetToDropBlockTap()
    {
        BGMCtrl.Instance.SetButtonSound();

        // Same toggle for the to-drop panel, which always opens on world 1, sub-tab Special.
        if (isActiveToDrop)
        {
            isActiveSetBlock = false;
            isActiveToDrop = false;
            DefaultTapSetting();
            InitSelect();
        }
        else
        {
            GameManager.Instance.SetLinePos(10f);
            OnOffGuide(false);
            isActiveSetBlock = false;
            isActiveToDrop = true;
            HideSetBlockTap();
            ShowToDropTap();
            _editorUI.OnToDrop();
            On1ToDropSpecial();
        }
    }

    private void ShowEditUI()
    {
        // The edit canvas and pieces on one side, and the cancel-test button on the other, are
        // always shown opposite to each other.
        _editCanvas.SetActive(true);
        _selectItemParent.SetActive(true);
        _cancelTest.SetActive(false);
    }

    private void HideEditUI()
    {
        _editCanvas.SetActive(false);
        _selectItemParent.SetActive(false);
        _cancelTest.SetActive(true);
    }

    /// <summary>
    /// Inspector-bound tab widgets. The active tab's label turns yellow and its button rises to
    /// Utility.editorTapOnYPos, while the other stays at the off position.
    /// </summary>
    [Serializable]
    public class EditorUI
    {
        public Transform _setBlockBtn;
        public Text _setBlockText;
        public Transform _toDropBtn;
        public Text _toDropText;

        #region Set Block InnerTap
        public Text _staticText;
        public Text _dynamicText;
        public Text _specialText;
        public Text _characterText;
        public Text _bgText;
        public Text _luxuryText;
        #endregion

        #region To Drop InnerTap
        public Text _specialToDropText;
        public Text _characterToDropText;
        public Text _luxuryToDropText;
        #endregion

        public Text _saveName;
        public GameObject _devSavePopup;
        public GameObject _savePopup;

        public void OnSetBlock()
        {
            _setBlockText.color = Color.yellow;
            _toDropText.color = Color.white;
            _setBlockBtn.localPosition = new Vector2(_setBlockBtn.localPosition.x, Utility.editorTapOnYPos);
            _toDropBtn.localPosition = new Vector2(_toDropBtn.localPosition.x, Utility.editorTapOffYPos);
        }

        public void OnToDrop()
        {
            _setBlockText.color = Color.white;
            _toDropText.color = Color.yellow;
            _setBlockBtn.localPosition = new Vector2(_setBlockBtn.localPosition.x, Utility.editorTapOffYPos);
            _toDropBtn.localPosition = new Vector2(_toDropBtn.localPosition.x, Utility.editorTapOnYPos);
        }

        public void OffBoth()
        {
            _setBlockText.color = Color.white;
            _toDropText.color = Color.white;
            _setBlockBtn.localPosition = new Vector2(_setBlockBtn.localPosition.x, Utility.editorTapOffYPos);
            _toDropBtn.localPosition = new Vector2(_toDropBtn.localPosition.x, Utility.editorTapOffYPos);
        }

        public void SetSetBlockInnerTapColor(int index)
        {
            // Index 1 to 6 highlights exactly one label and dims the other five; any other value
            // leaves all colours unchanged.
            switch (index)
            {
                case 1:
                    _staticText.color = Utility.onTapColor;
                    _dynamicText.color = Utility.offTapColor;
                    _specialText.color = Utility.offTapColor;
                    _characterText.color = Utility.offTapColor;
                    _bgText.color = Utility.offTapColor;
                    _luxuryText.color = Utility.offTapColor;
                    break;
                case 2:
                    _staticText.color = Utility.offTapColor;
                    _dynamicText.color = Utility.onTapColor;
                    _specialText.color = Utility.offTapColor;
                    _characterText.color = Utility.offTapColor;
                    _bgText.color = Utility.offTapColor;
                    _luxuryText.color = Utility.offTapColor;
                    break;
                case 3:
                    _staticText.color = Utility.offTapColor;
                    _dynamicText.color = Utility.offTapColor;
                    _specialText.color = Utility.onTapColor;
                    _characterText.color = Utility.offTapColor;
                    _bgText.color = Utility.offTapColor;
                    _luxuryText.color = Utility.offTapColor;
                    break;
                case 4:
                    _staticText.color = Utility.offTapColor;
                    _dynamicText.color = Utility.offTapColor;
                    _specialText.color = Utility.offTapColor;
                    _characterText.color = Utility.onTapColor;
                    _bgText.color = Utility.offTapColor;
                    _luxuryText.color = Utility.offTapColor;
                    break;
                case 5:
                    _staticText.color = Utility.offTapColor;
                    _dynamicText.color = Utility.offTapColor;
                    _specialText.color = Utility.offTapColor;
                    _characterText.color = Utility.offTapColor;
                    _bgText.color = Utility.onTapColor;
                    _luxuryText.color = Utility.offTapColor;
                    break;
                case 6:
                    _staticText.color = Utility.offTapColor;
                    _dynamicText.color = Utility.offTapColor;
                    _specialText.color = Utility.offTapColor;
                    _characterText.color = Utility.offTapColor;
                    _bgText.color = Utility.offTapColor;
                    _luxuryText.color = Utility.onTapColor;
                    break;
            }
        }

        public void SetToDropInnerTapColor(int index)
        {
            // Index 1 to 3 highlights exactly one of the three to-drop labels; other values change
            // nothing.
            switch (index)
            {
                case 1:
                    _specialToDropText.color = Utility.onTapColor;
                    _characterToDropText.color = Utility.offTapColor;
                    _luxuryToDropText.color = Utility.offTapColor;
                    break;
                case 2:
                    _specialToDropText.color = Utility.offTapColor;
                    _characterToDropText.color = Utility.onTapColor;
                    _luxuryToDropText.color = Utility.offTapColor;
                    break;
                case 3:
                    _specialToDropText.color = Utility.offTapColor;
                    _characterToDropText.color = Utility.offTapColor;
                    _luxuryToDropText.color = Utility.onTapColor;
                    break;
            }
        }

        public void SavePopupState(bool state)
        {
            // The name field is cleared on every open and close, so the popup always starts empty.
            _saveName.text = string.Empty;
            _savePopup.SetActive(state);
        }

        public string GetSaveNameText()
        {
            return _saveName.text;
        }
    }

    /// <summary>
    /// A dummy object tagged EditObject that is parented under the selected piece, so touches
    /// landing on it still drag that piece. It remembers the previous parent so Init can restore
    /// that piece's depth.
    /// </summary>
    [Serializable]
    public class EditDummyObject
    {
        [SerializeField]
        private Transform _orgParent;
        [SerializeField]
        private GameObject _go;
        [SerializeField]
        private SpriteRenderer _circleRenderer;
        [SerializeField]
        private CircleCollider2D _collider;
        [SerializeField]
        private Transform _prevParentTr;
        [SerializeField]
        private PrefData _prevParent;

        public void SetDummyStateOnParent(PrefData parent)
        {
            // Does nothing for the piece already holding the dummy, so depth and collider are not
            // reset partway through a selection.
            if (_prevParent == parent)
                return;

            _collider.enabled = true;
            _prevParent = parent;
            _prevParentTr = parent.transform;
            // The picked piece moves to local z 0 and the dummy sits at local z 1 under it.
            _prevParentTr.localPosition = new Vector3(_prevParentTr.localPosition.x, _prevParentTr.localPosition.y, 0f);

            _go.transform.tag = "EditObject";
            _go.SetActive(true);
            _go.transform.SetParent(_prevParentTr);
            _go.transform.localPosition = new Vector3(0f, 0f, 1f);

            // The collider radius is a quarter of the circle sprite's world width; a width of 2
            // gives a radius of 0.5.
            _collider.radius = _circleRenderer.bounds.size.x / 4f;
        }

        public void SetScaleX()
        {
            // Keeps the dummy's world width constant across the parent's scale cycle. Parent 0.5 →
            // 1: correction 0.5 × 1/1 halves the dummy. Parent 1 → 2: 1 × 1/2 halves it again.
            // Parent 2 → 0.5: 2 × 1/0.5 multiplies it by 4. The correction is exact only for the
            // values produced by OnXScaleChangeSelectObj.
            var correction = 1f;

            if (_go.transform.parent.localScale.x < 0.9f)
            {
                correction = 2f;
            }
            else if (_go.transform.parent.localScale.x >= 0.9f)
            {
                if (_go.transform.parent.localScale.x < 1.1f)
                {
                    correction = 0.5f;
                }
            }

            _go.transform.localScale = new Vector3(_go.transform.localScale.x * (1f / _go.transform.parent.localScale.x) * correction, _go.transform.localScale.y, 1f);
        }

        public void SetScaleY()
        {
            // Same compensation for y, using the parent's y scale after OnYScaleChangeSelectObj
            // has changed it.
            var correction = 1f;

            if (_go.transform.parent.localScale.y < 0.9f)
            {
                correction = 2f;
            }
            else if (_go.transform.parent.localScale.y >= 0.9f)
            {
                if (_go.transform.parent.localScale.y < 1.1f)
                {
                    correction = 0.5f;
                }
            }

            _go.transform.localScale = new Vector3(_go.transform.localScale.x, _go.transform.localScale.y * (1f / _go.transform.parent.localScale.y) * correction, 1f);
        }

        public void Init()
        {
            // The dummy always returns to its original parent and hides, even when no piece was
            // selected.
            _go.transform.parent = _orgParent;
            _go.SetActive(false);

            if (_prevParent == null && _prevParentTr == null)
                return;

            int prevIndex = _prevParent.Index;
            // Pieces with an index in [10000, 30000) go back to local z 3. Other pieces get a
            // position built from their local x and y with z 2. Both references are then forgotten
            // so the next SetDummyStateOnParent runs in full.
            if (prevIndex >= 10000 && prevIndex < 30000)
            {
                _prevParentTr.localPosition = new Vector3(_prevParentTr.localPosition.x, _prevParentTr.localPosition.y, 3f);
            }
            else
            {
                _prevParentTr.position = new Vector3(_prevParentTr.localPosition.x, _prevParentTr.localPosition.y, 2f);
            }

            _prevParent = null;
            _prevParentTr = null;
        }
    }

    [Serializable]
    public class SetBlockTap
    {
        [SerializeField]
        private GameObject _go;
        [SerializeField]
        private GameObject _setBlockListBoxParent;
        [SerializeField]
        private List<BlockShopItemFrame> _frameSetBlockList = new List<BlockShopItemFrame>();

        /// <summary>
        /// Collects frames only while the list is empty, the same caching rule as
        /// SetTapBlockFrameInit.
        /// </summary>
        public void Init()
        {
            if (_frameSetBlockList.Count < 1)
            {
                BlockShopItemFrame[] list = _setBlockListBoxParent.GetComponentsInChildren<BlockShopItemFrame>();
                foreach (BlockShopItemFrame obj in list)
                {
                    _frameSetBlockList.Add(obj);
                }
            }
        }

        public void Show()
        {
            _go.SetActive(true);
        }

        public void SetList(List<PrefData> currList)
        {

        }

        public void Hide()
        {
            _go.SetActive(false);
        }
    }

    [Serializable]
    public class ToDropBlockTap
    {
        [SerializeField]
        private GameObject _go;
        [SerializeField]
        private HorizontalScrollView _pickedBlockSrollView;
        [SerializeField]
        private HorizontalScrollView _dropObjectScrollView;

        public void Show()
        {
            _go.SetActive(true);
        }

        public void SetList(List<PrefData> assingedList)
        {
            // Same three calls, in the same order, as SetPickedList.
            _pickedBlockSrollView.SetData(assingedList);
            _pickedBlockSrollView.InitForToDrop();
            _pickedBlockSrollView.SetItemListEndPosition();
        }

        public void SetList(List<PrefData> pickedBlockList, List<PrefData> dropObjectList)
        {
            _pickedBlockSrollView.SetData(pickedBlockList);
            _pickedBlockSrollView.InitForToDrop();
            _pickedBlockSrollView.SetItemListEndPosition();

            // Builds a local copy of dropObjectList without the five indices that
            // GetCurrToDropTapList also leaves out per world; the copy is not stored anywhere.
            List<PrefData> reloadedList = new List<PrefData>();

            for (int i = 0; i < dropObjectList.Count; i++)
            {
                if (dropObjectList[i].Index != 10001 &&
                    dropObjectList[i].Index != 10103 &&
                    dropObjectList[i].Index != 10203 &&
                    dropObjectList[i].Index != 10303 &&
                    dropObjectList[i].Index != 10403)
                {
                    reloadedList.Add(dropObjectList[i]);
                }
            }
        }

        public void Hide()
        {
            _go.SetActive(false);
        }
    }

    /// <summary>
    /// Button canvas parented under the selected piece. Six button sets sit at different sides of
    /// the piece, and one is shown at a time depending on where the piece is.
    /// </summary>
    [Serializable]
    public class SelectObjUI
    {
        [SerializeField]
        private Transform _orgParent;
        [SerializeField]
        private Transform _transform;

        /// <summary>
        /// A main button group plus a rotation row. Hiding the main group also hides the row, while
        /// the row can be toggled on its own.
        /// </summary>
        [Serializable]
        public class SelectObjBtnSet
        {
            public GameObject _go;
            public GameObject _rotationGO;

            public void ShowDefault()
            {
                _go.SetActive(true);
            }

            public void HideDefault()
            {
                _go.SetActive(false);
                _rotationGO.SetActive(false);
            }

            public void InitRotBtnSet()
            {
                _rotationGO.SetActive(false);
            }

            public void ToggleRotationSet()
            {
                if (_rotationGO.activeSelf)
                {
                    _rotationGO.SetActive(false);
                }
                else
                {
                    _rotationGO.SetActive(true);
                }
            }
        }

        [SerializeField]
        private List<SelectObjBtnSet> _btnSetList = new List<SelectObjBtnSet>();

        /// <summary>
        /// Fixed positions in _btnSetList; the inspector list must contain six sets in this order.
        /// </summary>
        private int Upper = 0;
        private int Under = 1;
        private int Leftside = 2;
        private int Rightside = 3;
        private int LeftsideUnder = 4;
        private int RightsideUnder = 5;

        private float _currXPos;
        private float _currYPos;

        public bool IsActive()
        {
            return this._transform.gameObject.activeSelf;
        }

        public void Show(Transform parent)
        {
            // Does nothing while the canvas is already active, so moving it to another piece
            // requires Hide first, which InitSelect provides.
            if (IsActive())
                return;

            _transform.GetComponent<Canvas>().enabled = true;
            _transform.GetComponent<UnityEngine.UI.CanvasScaler>().enabled = true;
            _transform.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;

            _transform.gameObject.SetActive(true);
            _transform.SetParent(parent);
            _transform.localPosition = Vector2.zero;

            // The local scale is 0.0084 divided by the parent's scale, so local times parent stays
            // 0.0084: a parent x of 2 gives a local x of 0.0042.
            _transform.localScale = new Vector3(0.0084f * (1f / _transform.parent.localScale.x), 0.0084f * (1f / _transform.parent.localScale.y), 1f);
            
            for (int i = 0; i < _btnSetList.Count; i++)
            {
                _btnSetList[i].InitRotBtnSet();
            }
        }

        public void SetScaleX()
        {
            // Uses the same correction scheme as EditDummyObject.SetScaleX to keep the canvas size
            // steady across the 0.5 → 1 → 2 cycle.
            var correction = 1f;

            if (_transform.parent.localScale.x < 0.9f)
            {
                correction = 2f;
            }
            else if (_transform.parent.localScale.x >= 0.9f)
            {
                if (_transform.parent.localScale.x < 1.1f)
                {
                    correction = 0.5f;
                }
            }

            _transform.localScale = new Vector3(_transform.localScale.x * (1f / _transform.parent.localScale.x) * correction, _transform.localScale.y, 1f);
        }

        public void SetScaleY()
        {
            var correction = 1f;

            if (_transform.parent.localScale.y < 0.9f)
            {
                correction = 2f;
            }
            else if (_transform.parent.localScale.y >= 0.9f)
            {
                if (_transform.parent.localScale.y < 1.1f)
                {
                    correction = 0.5f;
                }
            }

            _transform.localScale = new Vector3(_transform.localScale.x, _transform.localScale.y * (1f / _transform.parent.localScale.y) * correction, 1f);
        }

        public void ChkCurrPosition()
        {
            // Cancels the parent's z rotation so the buttons stay upright: a parent at 30 degrees
            // gives a local -30.
            _transform.localEulerAngles = new Vector3(0f, 0f, -_transform.parent.localEulerAngles.z);

            _currXPos = _transform.parent.localPosition.x;
            _currYPos = _transform.parent.localPosition.y;

            // The slot is chosen from the piece's local position. x > 4 picks the right side and x
            // < -4 the left side, each switching to its "under" variant when y < -1.7; in between,
            // Under is used when y > 1.7 and Upper otherwise. For example, (5, -2) picks
            // RightsideUnder and (0, 2) picks Under.
            if (_currXPos > 4f)
            {
                if (_currYPos < -1.7f)
                {
                    SelectBtnSetPosition(RightsideUnder);
                }
                else
                {
                    SelectBtnSetPosition(Rightside);
                }
            }
            else if (_currXPos < -4f)
            {
                if (_currYPos < -1.7f)
                {
                    SelectBtnSetPosition(LeftsideUnder);
                }
                else
                {
                    SelectBtnSetPosition(Leftside);
                }
            }
            else
            {
                SelectBtnSetPosition(Upper);

                if (_currYPos > 1.7f)
                {
                    SelectBtnSetPosition(Under);
                }
                else
                {
                    SelectBtnSetPosition(Upper);
                }
            }
        }

        private void SelectBtnSetPosition(int index)
        {
            // Exactly one set's main buttons are shown; HideDefault also closes the rotation rows
            // of every other set.
            for (int i = 0; i < _btnSetList.Count; i++)
            {
                if (i == index)
                {
                    _btnSetList[i].ShowDefault();
                }
                else
                {
                    _btnSetList[i].HideDefault();
                }
            }
        }

        public void Hide()
        {
            this._transform.gameObject.SetActive(false);
            // Reparents back to the original parent so the canvas survives when the piece it was
            // attached to is destroyed.
            this._transform.SetParent(_orgParent);
        }

        public void ShowCurrRotBtnSet(string name)
        {
            // The clicked button's GameObject name selects which set's rotation row toggles;
            // unknown names have no effect.
            switch (name)
            {
                case "RotationUpper":
                    this._btnSetList[Upper].ToggleRotationSet();
                    break;
                case "RotationUnder":
                    this._btnSetList[Under].ToggleRotationSet();
                    break;
                case "RotationLeftSide":
                    this._btnSetList[Leftside].ToggleRotationSet();
                    break;
                case "RotationRightSide":
                    this._btnSetList[Rightside].ToggleRotationSet();
                    break;
                case "RotationLeftSideUnder":
                    this._btnSetList[LeftsideUnder].ToggleRotationSet();
                    break;
                case "RotationRightSideUnder":
                    this._btnSetList[RightsideUnder].ToggleRotationSet();
                    break;
            }
        }
    }

    #region Dev

    #region Dev Save Popup
    public void DevSave(Text devSavePopupInputField)
    {
        // Asks for confirmation first; the slot text is read only when the user confirms.
        MessageBoxCtrl.ShowMessage("저장 하시겠어요?", () =>
        {
            DevSaveFile(devSavePopupInputField);
        });
    }

    private void DevSaveFile(Text devSavePopupInputField)
    {
        // Each piece is saved with its Index, SpriteName, local position including z, z rotation,
        // local x/y scale and a trailing 0. Each queued prefab gets zero position and rotation,
        // unit scale and a trailing 1.
        _editedLevelData = new CustomLevelData();

        List<LevelObjData> tempPlatformList = new List<LevelObjData>();
        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            tempPlatformList.Add(new LevelObjData(_createdPlatformList[i].Index, _createdPlatformList[i].SpriteName,
                        _createdPlatformList[i].transform.localPosition.x, _createdPlatformList[i].transform.localPosition.y, _createdPlatformList[i].transform.localPosition.z, _createdPlatformList[i].transform.localEulerAngles.z,
                        _createdPlatformList[i].transform.localScale.x, _createdPlatformList[i].transform.localScale.y, 0));
        }
        List<LevelObjData> tempToDropList = new List<LevelObjData>();
        for (int i = 0; i < _pickedBlockList.Count; i++)
        {
            tempToDropList.Add(new LevelObjData(_pickedBlockList[i].Index, _pickedBlockList[i].SpriteName, 0f, 0f, 0f, 0f, 1f, 1f, 1));
        }

        // The background index comes from the sprite's name, so that name must be an integer
        // string or int.Parse throws.
        int bgIndex = int.Parse(_bgSpriteRenderer.sprite.name);

        if (_testLinePosY == 0f)
        {
            if (_testCloudDelay == 0f)
            {
                _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, bgIndex);
            }
            else
            {
                _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, _testCloudDelay, 0.9f, bgIndex);
            }
        }
        else
        {
            if (_testCloudDelay == 0f)
            {
                _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, 2f, _testLinePosY, bgIndex);
            }
            else
            {
                _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, _testCloudDelay, _testLinePosY, bgIndex);
            }
        }

        UserCustomLevelData userData = new UserCustomLevelData();
        // The level name comes from the save popup field; the remaining SetData arguments are
        // fixed values.
        userData.SetData(_editorUI.GetSaveNameText(), "Test ID", 3, 9999, 160101, _editedLevelData);

        // The slot number is parsed from the input text, so non-numeric text throws here, after
        // the level data has been built.
        FileIO.Instance.writeDevLevelData(userData, int.Parse(devSavePopupInputField.text));
        _editorUI.SavePopupState(false);
    }
    #endregion

    #region Dev Reload Popup
    public void DevReload(Text devReloadInputField)
    {
        MessageBoxCtrl.ShowMessage("다시 불러오시겠어요?", () =>
        {
            ReloadFile(devReloadInputField);
        });
    }

    private void ReloadFile(Text devReloadInputField)
    {
        // int.Parse throws on non-numeric input before anything changes. A null read returns
        // before ClearAll, so the current board is kept.
        UserCustomLevelData userData = FileIO.Instance.readDevLevelData(int.Parse(devReloadInputField.text));
        if (userData == null)
        {
            return;
        }
        // The board and queue are emptied, then the background, the pieces and the queue are
        // rebuilt by sprite name, and the line and cloud values are restored and the line is
        // applied.
        ClearAll();

        CustomLevelData data = userData._levelData;

        CreateBgByFile(data.BgIndex);

        for (int i = 0; i < data.PlatformList.Count; i++)
        {
            var name = data.PlatformList[i]._name;
            CreatePlatformByFile(name, data.PlatformList[i]);
        }

        for (int i = 0; i < data.PropList.Count; i++)
        {
            var name = data.PropList[i]._name;
            CreatePropByFile(name);
        }

        _testLinePosY = data.LinePosY;
        _testCloudDelay = data.CloudDelay;
        GameManager.Instance.SetLinePos(_testLinePosY);
    }

    private void CreateBgByFile(int bgIndex)
    {
        PrefData findedBg = null;
        // Indices below 60000 fall back to the background returned by FindMatchedBG(60000).
        // Otherwise the bucket entry whose sprite name equals the index's decimal text is used,
        // and no match leaves the current background in place.
        if (bgIndex < 60000)
        {
            _bgSpriteRenderer.sprite = PrefResources.Instance.FindMatchedBG(60000).Sprite;
            return;
        }

        findedBg = FindPlatformPrefDataByName(bgIndex.ToString());

        if (findedBg != null)
        {
            _bgSpriteRenderer.sprite = findedBg.Sprite;
        }
    }

    private void CreatePlatformByFile(string name, LevelObjData reloadLevelObjData)
    {
        PrefData findedPrefData = null;

        // The prefab is found by saved sprite name; when no bucket matches, nothing is created and
        // only a log call is made.
        findedPrefData = FindPlatformPrefDataByName(name);

        if (findedPrefData != null)
        {
            PrefData createdPlatform = Instantiate<PrefData>(findedPrefData);

            // A saved scale of zero or below is treated as 1 on that axis before it is applied.
            if (reloadLevelObjData._xScale <= 0f)
            {
                reloadLevelObjData._xScale = 1f;
            }
            if (reloadLevelObjData._yScale <= 0f)
            {
                reloadLevelObjData._yScale = 1f;
            }

            Transform tr = createdPlatform.GetComponent<Transform>();
            tr.parent = _selectItemParent.transform;
            // z is always -1 here rather than the saved z. The piece is added to the board but not
            // selected, and _createdQueue is not advanced.
            tr.localPosition = new Vector3(reloadLevelObjData._xPos, reloadLevelObjData._yPos, -1f);
            tr.localScale = new Vector3(reloadLevelObjData._xScale, reloadLevelObjData._yScale, 1f);
            tr.localEulerAngles = new Vector3(0f, 0f, reloadLevelObjData._zRotation);
            tr.tag = "EditObject";
            for (int i = 0; i < tr.childCount; i++)
            {
                tr.GetChild(i).tag = "EditObject";
            }

            Rigidbody2D[] rigids = createdPlatform.GetComponentsInChildren<Rigidbody2D>();
            if (rigids != null)
            {
                foreach (var rigid in rigids)
                {
                    rigid.isKinematic = true;
                }
            }

            _createdPlatformList.Add(createdPlatform);
        }
        else
        {
            D.Log("createPlatformPref is null");
        }
    }

    private void CreatePropByFile(string name)
    {
        PrefData findedPrefData = null;

        findedPrefData = FindPlatformPrefDataByName(name);

        if (findedPrefData != null)
        {
            _pickedBlockList.Add(findedPrefData);
        }
        else
        {
            D.Log("createPropPref is null");
        }

        // The view is refreshed after each prop, even when the lookup failed and nothing was
        // added.
        SetPickedList(_pickedBlockList);
    }

    private PrefData FindPlatformPrefDataByName(string name)
    {
        // Returns the first entry with an equal sprite name, searching world 1 to world 6, or null
        // when none matches.
        for (int i = 0; i < _total1List.Count; i++)
        {
            if (_total1List[i].SpriteName == name)
            {
                return _total1List[i];
            }
        }

        for (int i = 0; i < _total2List.Count; i++)
        {
            if (_total2List[i].SpriteName == name)
            {
                return _total2List[i];
            }
        }

        for (int i = 0; i < _total3List.Count; i++)
        {
            if (_total3List[i].SpriteName == name)
            {
                return _total3List[i];
            }
        }

        for (int i = 0; i < _total4List.Count; i++)
        {
            if (_total4List[i].SpriteName == name)
            {
                return _total4List[i];
            }
        }

        for (int i = 0; i < _total5List.Count; i++)
        {
            if (_total5List[i].SpriteName == name)
            {
                return _total5List[i];
            }
        }

        for (int i = 0; i < _total6List.Count; i++)
        {
            if (_total6List[i].SpriteName == name)
            {
                return _total6List[i];
            }
        }

        return null;
    }
    #endregion

    public void OnLineSetting(Text devLinePosInputField)
    {
        // TryParse stores 0 when parsing fails, so non-numeric text and "0" both show the prompt
        // and leave 0 stored. ChkException later turns that 0 into 0.9, and a valid value is
        // applied to GameManager at once.
        float.TryParse(devLinePosInputField.text, out _testLinePosY);

        if (_testLinePosY == 0f)
        {
            _DebugMsg.text = "라인 위치값 다시 입력해주세요(0.1단위)";
            return;
        }

        _DebugMsg.text = string.Empty;

        GameManager.Instance.SetLinePos(_testLinePosY);
    }

    public void OnCloudDelaySetting(Text devCloudDelayInputField)
    {
        // Same rule as the line setting: a failed parse or 0 leaves 0 stored, which ChkException
        // later turns into 2. Nothing in the scene changes here.
        float.TryParse(devCloudDelayInputField.text, out _testCloudDelay);

        if (_testCloudDelay == 0f)
        {
            _DebugMsg.text = "구름 지연시간 다시 입력해주세요(0.1단위)";
            return;
        }

        _DebugMsg.text = string.Empty;
    }

    public void InitDevTestValue()
    {
        // Restores the same values as the field initializers.
        _testLinePosY = 0.9f;
        _testCloudDelay = 2f;
    }

    public void XPosChange(Text text)
    {
        // float.Parse runs once per piece, so non-numeric text throws at the first piece before
        // any piece moves; an empty board never parses the text.
        foreach (PrefData platform in _createdPlatformList)
        {
            platform.transform.localPosition = new Vector2(platform.transform.localPosition.x + float.Parse(text.text), platform.transform.localPosition.y);
        }
    }

    public void YPosChange(Text text)
    {
        foreach (PrefData platform in _createdPlatformList)
        {
            platform.transform.localPosition = new Vector2(platform.transform.localPosition.x, platform.transform.localPosition.y + float.Parse(text.text));
        }
    }
    #endregion

    public void OnShowRotationBtn(GameObject go)
    {
        // The clicked button's GameObject name chooses which rotation row toggles.
        _selectObjUI.ShowCurrRotBtnSet(go.name);
    }

    /// <summary>
    /// Last temp file read in ReloadTempFile, or null when there was none. _editedLevelData is
    /// rebuilt by every save, and _testLevelData only by TemporarySave.
    /// </summary>
    private UserCustomLevelData _reloadedTempLevelData;
    CustomLevelData _editedLevelData;
    CustomLevelData _testLevelData;

    public void TempSaveFile()
    {
        // Autosave of the pieces, the queue and the background, using the overload without line or
        // cloud values; it runs from OnBack's confirmation and is written to the temp slot.
        _editedLevelData = new CustomLevelData();

        List<LevelObjData> tempPlatformList = new List<LevelObjData>();
        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            tempPlatformList.Add(new LevelObjData(_createdPlatformList[i].Index, _createdPlatformList[i].SpriteName,
                        _createdPlatformList[i].transform.localPosition.x, _createdPlatformList[i].transform.localPosition.y, _createdPlatformList[i].transform.localPosition.z, _createdPlatformList[i].transform.localEulerAngles.z,
                        _createdPlatformList[i].transform.localScale.x, _createdPlatformList[i].transform.localScale.y, 0));
        }
        List<LevelObjData> tempToDropList = new List<LevelObjData>();
        for (int i = 0; i < _pickedBlockList.Count; i++)
        {
            tempToDropList.Add(new LevelObjData(_pickedBlockList[i].Index, _pickedBlockList[i].SpriteName, 0f, 0f, 0f, 0f, 1f, 1f, 1));
        }

        _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, int.Parse(_bgSpriteRenderer.sprite.name));

        UserCustomLevelData userData = new UserCustomLevelData();
        userData.SetData("none", "Temp", 1, 1111, 160101, _editedLevelData);

        FileIO.Instance.writeTempLevelData(userData);
    }

    private void ReloadTempFile()
    {
        // Runs from SetData on every enable. A missing temp file returns without touching the
        // board; otherwise the level is rebuilt the same way as a dev reload, including the line
        // and cloud values.
        UserCustomLevelData userData = FileIO.Instance.readTempLevelData();
        _reloadedTempLevelData = userData;
        if (userData == null)
        {
            return;
        }
        CustomLevelData data = userData._levelData;

        CreateBgByFile(data.BgIndex);

        for (int i = 0; i < data.PlatformList.Count; i++)
        {
            var name = data.PlatformList[i]._name;
            CreatePlatformByFile(name, data.PlatformList[i]);
        }

        for (int i = 0; i < data.PropList.Count; i++)
        {
            var name = data.PropList[i]._name;
            CreatePropByFile(name);
        }

        _testLinePosY = data.LinePosY;
        _testCloudDelay = data.CloudDelay;

        GameManager.Instance.SetLinePos(_testLinePosY);
    }

    public void HideSavePopup()
    {
        BGMCtrl.Instance.SetButtonSound();

        // Plays the button sound and closes the popup, which also clears its name field.
        _editorUI.SavePopupState(false);
    }

    public void ShowSavePopup()
    {
        _editorUI.SavePopupState(true);
    }

    public void OnSaveNewLevel()
    {
        BGMCtrl.Instance.SetButtonSound();
        // The name must be 3 to 20 characters inclusive: 2 or 21 characters are rejected, while 3
        // and 20 are accepted. The popup closes right after SaveFile starts the upload, before the
        // server replies.
        if (_editorUI.GetSaveNameText().Length > 20)
        {
            MessageBoxCtrl.ShowMessage("20文字までの敵をすることができますよ。");
            return;
        }

        if (_editorUI.GetSaveNameText().Length < 3)
        {
            MessageBoxCtrl.ShowMessage("3文字以上入力してください。");
            return;
        }

        SaveFile();

        _editorUI.SavePopupState(false);
    }

    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();

        // Panels and the selection are closed before the prompt. On Yes, the temp save is written
        // before the scene change, so ReloadTempFile restores the board on the next visit.
        DefaultTapSetting();
        InitSelect();

        MessageBoxCtrl.ShowMessage("このまま出ると、作成中の\n内容はセーブされません。\nそのまま出ますか？",
            Yes: (() =>
            {
                TempSaveFile();
                SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
            })
        );
    }

    private void SaveFile()
    {
        _editedLevelData = new CustomLevelData();

        List<LevelObjData> tempPlatformList = new List<LevelObjData>();
        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            tempPlatformList.Add(new LevelObjData(_createdPlatformList[i].Index, _createdPlatformList[i].SpriteName,
                        _createdPlatformList[i].transform.localPosition.x, _createdPlatformList[i].transform.localPosition.y, _createdPlatformList[i].transform.localPosition.z, _createdPlatformList[i].transform.localEulerAngles.z,
                        _createdPlatformList[i].transform.localScale.x, _createdPlatformList[i].transform.localScale.y, 0));
        }
        List<LevelObjData> tempToDropList = new List<LevelObjData>();
        for (int i = 0; i < _pickedBlockList.Count; i++)
        {
            tempToDropList.Add(new LevelObjData(_pickedBlockList[i].Index, _pickedBlockList[i].SpriteName, 0f, 0f, 0f, 0f, 1f, 1f, 1));
        }

        _editedLevelData.SetCustomData(tempPlatformList, tempToDropList, int.Parse(_bgSpriteRenderer.sprite.name));

        UserCustomLevelData userData = new UserCustomLevelData();
        // Same serialization as the other saves, but with the player's nickname as author. The
        // MemoryStream's buffer is uploaded together with the level name.
        userData.SetData(_editorUI.GetSaveNameText(), UserDataCtrl.Instance.GetNickname(), 3, 9999, 160101, _editedLevelData);

        MemoryStream ms = FileIO.Instance.writeLevelDataForUpload(userData);

        ServerRequest._instance.requestUploadUserMap(userData._name, ms.GetBuffer(),
            (obj) =>
            {
                // The reply object is unboxed as the trophy count, so a reply that is not a boxed
                // int throws. The temp file is overwritten with an empty level so the editor opens
                // blank next time, then SetData reruns and the USERLEVEL scene loads.
                int trophyCount = (int)obj;
                CustomLevelData tempData = new CustomLevelData();

                UserCustomLevelData tempUserData = new UserCustomLevelData();
                tempUserData.SetData("none", "Temp", 1, 1111, 160101, tempData);

                FileIO.Instance.writeTempLevelData(tempUserData);
                _editorUI.SavePopupState(false);
                SetData();

                SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, () =>
                {
                    GiftBoxCtrl.ShowMessage(0, ERewardType.TROPHY, trophyCount, true, () =>
                    {
                        // Trophies are added only when the player confirms the gift box. The
                        // stream is closed there, so it stays open until then.
                        UserDataCtrl.Instance.AddTrophy(trophyCount);
                        MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_013"));

                        if (LocalDataManager.Instance.Achievement5 == 0)
                        {
                            PlayServiceManager.reportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
                        }

                        ms.Close();
                    }, null);
                });
            }
        );
    }

    public void TemporarySave()
    {
        // Snapshot for the test run, using the overload with the current cloud delay and line.
        // OnTestMode calls ChkException first, so zero values have already been replaced.
        _testLevelData = new CustomLevelData();

        List<LevelObjData> tempPlatformList = new List<LevelObjData>();
        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            tempPlatformList.Add(new LevelObjData(_createdPlatformList[i].Index, _createdPlatformList[i].SpriteName,
                        _createdPlatformList[i].transform.localPosition.x, _createdPlatformList[i].transform.localPosition.y, _createdPlatformList[i].transform.localPosition.z, _createdPlatformList[i].transform.localEulerAngles.z,
                        _createdPlatformList[i].transform.localScale.x, _createdPlatformList[i].transform.localScale.y, 0));
        }
        List<LevelObjData> tempToDropList = new List<LevelObjData>();
        for (int i = 0; i < _pickedBlockList.Count; i++)
        {
            tempToDropList.Add(new LevelObjData(_pickedBlockList[i].Index, _pickedBlockList[i].SpriteName, 0f, 0f, 0f, 0f, 1f, 1f, 1));
        }

        _testLevelData.SetCustomData(tempPlatformList, tempToDropList, _testCloudDelay, _testLinePosY, int.Parse(_bgSpriteRenderer.sprite.name));
    }

    public void OnTestMode()
    {
        // Validation runs first, and on an error nothing changes. After it passes, panels close,
        // the selection clears (restoring colliders and depth), the edit UI hides and the snapshot
        // is taken.
        var errorMessage = ChkException();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            MessageBoxCtrl.ShowMessage(errorMessage);
            return;
        }

        DefaultTapSetting();
        InitSelect();
        HideEditUI();
        TemporarySave();

        // Both callbacks record the result before OffTestMode runs, because OffTestMode chooses
        // its popup from _isTestSuccess.
        BaseLevelManager<TestGameLevelManager>.Instance.StartTestGame(_testLevelData, () =>
        {
            _isTestSuccess = true;
            OffTestMode();
        }
        , () =>
        {
            _isTestSuccess = false;
            OffTestMode();
        });
    }

    public void OffTestMode()
    {
        _editorState = EDITORSTATE.EDIT;
        ShowEditUI();

        // A passed test opens the save popup for a player, or shows a message in dev mode; a
        // failed test shows the failure message instead.
        if (_isTestSuccess)
        {
            if (!_isDevelopMode)
            {
                _editorUI.SavePopupState(_isTestSuccess);
            }
            else
            {
                MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_008"));
            }
        }
        else
        {
            MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_014"));
        }
    }

    public void CancelTestMode()
    {
        // Runs the registered cleanup if there is one, returns to edit mode and puts the line back
        // at 0.9, with no popup.
        if (_clearRelativeCurrTestGame != null)
        {
            _clearRelativeCurrTestGame();
        }
        _editorState = EDITORSTATE.EDIT;
        ShowEditUI();

        GameManager.Instance.SetLinePos(0.9f);
    }

    public void SetCancelAction(Action clearTestGame)
    {
        _clearRelativeCurrTestGame = clearTestGame;
    }

    /// <summary>
    /// Scratch list cleared at the start of every ChkException call.
    /// </summary>
    private List<PrefData> findCharList = new List<PrefData>();

    public string ChkException()
    {
        // Returns null when the level can be tested, otherwise a localized message. An empty board
        // fails immediately.
        if (_createdPlatformList.Count <= 0)
        {
            return LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_006");
        }

        findCharList.Clear();

        PrefData foundChar = null;

        for (int i = 0; i < _createdPlatformList.Count; i++)
        {
            // Sprite names are parsed with int.Parse, so a non-numeric name throws. findCharList
            // stays empty only when no entry on the board or in the queue has a name between 20000
            // and 29999.
            if (int.Parse(_createdPlatformList[i].SpriteName) >= 20000 && int.Parse(_createdPlatformList[i].SpriteName) < 30000)
            {
                foundChar = _createdPlatformList[i];
            }
            if (foundChar != null)
            {
                findCharList.Add(foundChar);
            }
        }

        for (int i = 0; i < _pickedBlockList.Count; i++)
        {
            if (int.Parse(_pickedBlockList[i].SpriteName) >= 20000 && int.Parse(_pickedBlockList[i].SpriteName) < 30000)
            {
                foundChar = _pickedBlockList[i];
            }
            if (foundChar != null)
            {
                findCharList.Add(foundChar);
            }
        }

        if (findCharList.Count < 1)
        {
            return LocalizeTableManager.Instance.GetLocalize("USERMAP_UI_012");
        }

        // Side effect: zero line and cloud values become 0.9 and 2, which TemporarySave then
        // captures for the test run.
        if (_testLinePosY == 0f)
        {
            _testLinePosY = 0.9f;
        }

        if (_testCloudDelay == 0f)
        {
            _testCloudDelay = 2f;
        }

        return null;
    }
}
