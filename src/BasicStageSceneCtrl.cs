using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// 스테이지 페이지.
/// </summary>
public class BasicStageSceneCtrl : SceneCtrl<BasicStageSceneCtrl>
{
    [SerializeField]
    private Sprite[] _worldMapBGArr;
    [SerializeField]
    private Image _worldMapImage;
    [SerializeField]
    private Text _worldNameText;
    [SerializeField]
	private UIFrameStageIcon _refUIFrameStageIcon;
	[SerializeField]
	private Vector2 _refUIFrameSize;
	[SerializeField]
	private Transform _parent;

	private List<int> _levelIndexList;
	private List<int> _currLevelIndexList;

	[SerializeField]
	private Text _currPageText;
	private int _currPage;

	private Vector3 _offsetXvector
	{
		get
		{
			return new Vector3(_refUIFrameSize.x, 0f, 0f);
		}
	}

	private Vector3 _offsetYvector
	{
		get
		{
			return new Vector3(0, _refUIFrameSize.y, 0);
		}
	}

    /// <summary>
    /// 스테이지에서 표시될 스테이지 아이템 20개 뿐다. 20개만 존재하고
    /// Page를 넘길때, 표시될 21~ 정보 아이템 리스트를 다시 넣어줌.
    /// </summary>
	private List<UIFrameStageIcon> _uiFrameStageIconList;


    /// <summary>
    /// Base OnEnable runs first so backgrounds are scaled before icons are made; icons are made
    /// again, in place of the earlier ones, each time the scene is enabled.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        SetBackEventByCurrScene(OnBack);
        CreateUIFrameStageIcon();

        if (UserDataCtrl.Instance.IsClearWorld(GameManager.Instance.CurrEnterWorld )){
            WorldClearBoxCtrl.ShowPopup(null, null);
        }
    }

	/// <summary>
	/// 월드별 스테이지 개수를 리턴하고 월드맵 배경과 이름을 설정.
	/// </summary>
	/// <returns>The stage count.</returns>
    private int GetStageCount(CURRWORLD currWorld)
	{
        int itemCount = 0;
        switch (currWorld)
        {
            case CURRWORLD.ONE:
                itemCount = 30;
                break;
            case CURRWORLD.TWO:
                itemCount = 20;
                break;
            case CURRWORLD.THR:
                itemCount = 20;
                break;
            case CURRWORLD.FOUR:
                itemCount = 20;
                break;
            case CURRWORLD.FIVE:
                itemCount = 10;
                break;
        }

        _worldMapImage.sprite = _worldMapBGArr[Utility.Instance.GetWorldIndex(currWorld)];
        _worldNameText.text = GameManager.Instance._worldInfoDataList[Utility.Instance.GetWorldIndex(currWorld)]._title;

        return itemCount;
	}

	/// <summary>
	/// UIFrameStageIcon을 생성.
	/// </summary>
	private void CreateUIFrameStageIcon()
	{
        // Only called for its background and title side effect; the returned count is not used.
        int itemCount = GetStageCount(GameManager.Instance.CurrEnterWorld);

        _currLevelIndexList = new List<int>();

        int startIdx = 0;
        int endIdx = 0;
        _levelIndexList = new List<int>();

        // Global stage numbers are contiguous across worlds: world two covers 31–50 once 1 is
        // added below. These bounds must match GetStageCount.
        switch (GameManager.Instance.CurrEnterWorld)
        {
            case CURRWORLD.ONE:
                startIdx = 0;
                endIdx = 30;
                break;
            case CURRWORLD.TWO:
                startIdx = 30;
                endIdx = 50;
                break;
            case CURRWORLD.THR:
                startIdx = 50;
                endIdx = 70;
                break;
            case CURRWORLD.FOUR:
                startIdx = 70;
                endIdx = 90;
                break;
            case CURRWORLD.FIVE:
                startIdx = 90;
                endIdx = 100;
                break;
        }

        for (int i = startIdx; i < endIdx; i++)
		{
			// Stored 1-based, so world one holds stages 1–30.
			_levelIndexList.Add(i + 1);
		}
			
		// Icons made by an earlier enable are removed before the page is made again.
		if (_uiFrameStageIconList != null)
		{
			for (int i = 0; i < _uiFrameStageIconList.Count; i++)
			{
				Destroy(_uiFrameStageIconList[i].gameObject);
			}
		}
		_uiFrameStageIconList = new List<UIFrameStageIcon>();

		//페이지가 표시 갯수만큼 생성한다.
		for (int i = 0; i < 20; i++)
		{
            // A fixed 20 icons make up one page (4 rows of 5) and are refilled on every page
            // change, so a page can never hold more than 20.
            GameObject go = GameObject.Instantiate(_refUIFrameStageIcon.gameObject);
			go.transform.SetParent(_parent);
            go.transform.SetAsLastSibling();
			go.transform.localScale = Vector3.one;
			go.name = "worldMapIcon" + i;
			_uiFrameStageIconList.Add(go.GetComponent<UIFrameStageIcon>());

			//UI FrameStageIconRefBox가 5개 단위일때 y값 설정, x는 0.
			if (i % 5 == 0)
			{
				// Each fifth icon starts a new row one frame height lower; i=7 sits in row 1, two
				// frames right of i=5.
				int row = (i / 5);
				//z는 depth 벨류값이므로 원형 유지. x와 y만 값 설정.
                go.transform.localPosition = new Vector3(0, 0, go.transform.localPosition.z) - (_offsetYvector) * row;
			}
			else {
				//UI FrameStageIconRefBox가 5개 이하일때 x값 설정, y는 동일
				Vector3 prevPos = _uiFrameStageIconList[i - 1].transform.localPosition;
				go.transform.localPosition = prevPos + _offsetXvector;
			}
		}

        SetDefaultPage();
	}

	/// <summary>
	/// UIFrameStageIcon을 currLevelIndexList 갯수만큼 표시.
	/// </summary>
	private void SetData()
	{
		for (int i = 0; i < _currLevelIndexList.Count; i++)
		{
            _uiFrameStageIconList[i].SetData(_currLevelIndexList[i]);
		}

		//나머지 안쓰는건 숨긴다.
		for (int i = _currLevelIndexList.Count; i < _uiFrameStageIconList.Count; i++)
		{
            _uiFrameStageIconList[i].Hide();
		}
	}

	/// <summary>
	/// 페이지 1로 설정.
	/// </summary>
	private void SetDefaultPage()
	{
		_currPage = 1;
		SetCurrPage(_currPage);
	}

	public void NextPage()
    {
        BGMCtrl.Instance.SetButtonSound();

        // The helper steps _currPage by reference, bounds it by the world's stage count, and calls
        // SetCurrPage when it changes.
        Utility.Instance.CalculateBasicStagePageMaxCount(ref _currPage, _levelIndexList.Count, SetCurrPage);
	}

	public void PrevPage()
    {
        BGMCtrl.Instance.SetButtonSound();

        if (_currPage == 1)
			return;
		_currPage--;
		SetCurrPage(_currPage);
	}

	public void SetCurrPage(int currPage)
	{
        // The helper fills _currLevelIndexList with this page's stages and passes the page total,
        // e.g. 30 stages give "1/2".
        Utility.Instance.CalculateBasicStagePage<int>(currPage, ref _levelIndexList, ref _currLevelIndexList, (int destPage) =>
        {
            //페이지에 맞게 표시될 스테이지 번호를 설정.
            SetData();
            _currPageText.text = string.Format("{0}/{1}", _currPage, destPage);
        });
    }

    /// <summary>
    /// 스테이지 아이콘 선택.
    /// </summary>
    /// <param name="uiFrameStageIcon">버튼 클릭 plz</param>
    public void OnEnterStage(UIFrameStageIcon uiFrameStageIcon)
    {
        BGMCtrl.Instance.SetButtonSound();
        GameManager.Instance.IsPretest = false;

        // Once stage 1 of world one is open, the intro counts as seen, so every later entry goes
        // straight to play.
        if (UserDataCtrl.Instance.IsOpenStage(CURRWORLD.ONE, 1))
        {
            LocalDataManager.Instance.AleadySeenIntro = 1;
            LocalDataManager.Instance.SaveLocalData();
        }

        if (LocalDataManager.Instance.AleadySeenIntro == 1)
        {
            GameManager.Instance.CurrEnterStage = uiFrameStageIcon.CurrIndex;
            // Local stage equals global index minus the stages in earlier worlds; global 35 in
            // world two gives 5 when that count is 30.
            GameManager.Instance.CurrLocalStage = GameManager.Instance.CurrEnterStage - (int)Utility.Instance.GetBeforeCURRWORLDElement(GameManager.Instance.CurrEnterWorld);
            SceneMoveCtrl.Instance.GotoScene(GameScene.PLAYGAME);
        }
        else
        {
            // The flag is saved before the scene changes so the intro plays only once even if the
            // app closes during it.
            LocalDataManager.Instance.AleadySeenIntro = 1;
            LocalDataManager.Instance.SaveLocalData();

            GameManager.Instance.CurrEnterStage = uiFrameStageIcon.CurrIndex;
            GameManager.Instance.CurrLocalStage = GameManager.Instance.CurrEnterStage - (int)Utility.Instance.GetBeforeCURRWORLDElement(GameManager.Instance.CurrEnterWorld);
            SceneMoveCtrl.Instance.GotoScene(GameScene.INTRO);
        }
    }

    public void OnBack()
	{
        BGMCtrl.Instance.SetButtonSound();
		SceneMoveCtrl.Instance.GotoScene(GameScene.WORLDMAP);
	}
}
