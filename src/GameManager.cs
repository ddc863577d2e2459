/*
 * Central scene controller and global session holder. Start branches on BUILDMODE: TEST loads
 * tables and opens the editor, while RELEASE and RESET run the serverLogin coroutine, which waits
 * on each loader's callback in turn. Popups register through PushPopupBox and PopPopupBox, which
 * keep a stack of back actions. The top action becomes _backEvent, which Update fires on Escape.
 * The fader coroutines block UI input and Escape while the screen fades. The class also holds the
 * current world and stage, the guide line and the global time scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour 
{
	public const string kr = "kr";
	public const string us = "us";
	public const string jp = "jp";
	public const string etc = "etc";
	
	public BUILDMODE mode;

	/// <summary>
	/// Set false in Awake and true only at the end of serverLogin, so in TEST mode it stays false.
	/// </summary>
	public bool isReady { get; private set; }

	public string language;
	public string nation;
	public bool isShowDebugLog;

    [SerializeField]
    private Transform _mainCanvas;
    
    [SerializeField]
    private EventSystem _eventSystem;


    [SerializeField]
    private GameObject _relativeIngame;

    public SpriteRenderer _bg;
    public GameObject _line;

    [SerializeField]
    private ServerLoading _serverLoading;

	[System.Serializable]
	public class ServerLoading
	{
		public GameObject _loadingObj;
		public void Show()
		{
			_loadingObj.SetActive(true);
		}
		public void Hide()
		{
			_loadingObj.SetActive(false);
		}
	}



    private string _appURL;

    public int _speedUpPrice;
    public int _manualUpPrice;
    public int[] _heartPriceByCoin;

    public Image _fader;

    public GameObject _profilePrevObjParent;
    public Camera _userlevelPreviewCam;


    public System.Action _currBackEndBackAction;


    public List<WorldInfoData> _worldInfoDataList = new List<WorldInfoData>();

    [System.Serializable]
    public class WorldInfoData
    {
        public string _title;
        public Sprite _worldInfoSprite;
        public string _stageCount;
        public int _price;
    }


	/// <summary>
	/// These two lists are parallel stacks: index i of each belongs to the same open popup, and
	/// they are always added to and removed from together.
	/// </summary>
	public List<GameObject> _boxCtrlPool = new List<GameObject>();
	public List<System.Action> _backActionPool = new List<System.Action>();    

    //Global Item-------------------------------------
    private CURRWORLD _currEnterWorld;
    private int _currEnterStage;
    private int _currLocalStage;
    private bool _isPretest;


    public CURRWORLD CurrEnterWorld
	{
        get
        {
			return _currEnterWorld;
        }
        set
        {
            _currEnterWorld = value;
        }
	}
    public int CurrEnterStage
	{
        get
        {
			return _currEnterStage;
        }
        set
        {
            _currEnterStage = value;
        }
	}
    public int CurrLocalStage
	{
        get
        {
			return _currLocalStage;
        }
        set
        {
            _currLocalStage = value;
        }
	}
	public bool IsPretest
	{
		get
		{
			return _isPretest;
		}
		set
		{
			_isPretest = value;
		}
	}

    //---------------------------------------------



    public GameObject _snowEffect;


    public void OnSnow()
    {
        _snowEffect.SetActive(true);
    }

    public void OffSnow()
    {
        _snowEffect.SetActive(false);
    }    













    //++++++++poolEvent-------------------------------------------------------------------------------
    public void PushPopupBox(GameObject go, System.Action currBackAction)
    {
        // Pushing does not change the active Escape action; BoxCtrl.OnEnable calls
        // SetBackEventByCurrDepth right after this call to do that.
        _boxCtrlPool.Add(go);
		_backActionPool.Add(currBackAction);
		if(_currBackEndBackAction != null)
        	print(_currBackEndBackAction.Method.Name);
        
    }

    public void PopPopupBox()
    {
        // Removes the top popup and hands Escape to the popup below. With stack [A, B], popping B
        // makes A's action current; with [A], popping leaves it empty and the back-end action
        // applies. Nothing happens on an empty stack.
        int boxCount = _boxCtrlPool.Count;
        int backActionCount = 0;

        if(boxCount < 1)
            return;

		
		
        _boxCtrlPool.RemoveAt(_boxCtrlPool.Count - 1);
		_backActionPool.RemoveAt(_backActionPool.Count - 1);

		
		boxCount = _boxCtrlPool.Count;
		backActionCount = _backActionPool.Count;


        if(boxCount < 1)
        {
            SetBackEventByCurrDepth(_currBackEndBackAction);
        }
        else
        {
            SetBackEventByCurrDepth(_backActionPool[backActionCount-1]);
        }
    }

    public void SetBackEndBackAction(System.Action currBackAction)
    {
        // Only stores the fallback; _backEvent changes to it the next time PopPopupBox empties the
        // stack.
        _currBackEndBackAction = currBackAction;
    }
    //--boxBackEvent-------------------------------------------------------------------------------





    public static GameManager Instance = null;
	private void Awake()
	{
		// Instance is a plain static field set here rather than a lazy lookup, so other scripts
		// can reach it only after this Awake.
		Instance = this;
		
        isReady = false;

        // Keeps the device screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep; 
        D._isShow = isShowDebugLog;
        HideLine();
	}

	private void Start()
	{
		// RESET wipes saved files, the user key and local data before logging in, so the device
		// starts as a fresh user.
		if(mode == BUILDMODE.TEST)
		{
            LoadTable(); //.. Load The Resources;			
			_relativeIngame.SetActive(true);
			SceneMoveCtrl.Instance.GotoScene(GameScene.EDITOR, delegate(){ InitRelativeIngame(); });
		}
		else if(mode == BUILDMODE.RELEASE)
		{
			// The coroutine is started by its name as a string, so renaming serverLogin breaks
			// this call without a compile error.
			StartCoroutine("serverLogin");
		}
        else if(mode == BUILDMODE.RESET)
        {
			FileIO.Instance.DeleteFileInFolder(string.Empty);
			UserDataCtrl.setUser_key(null);
			LocalDataManager.Instance.Reset();
            StartCoroutine("serverLogin");
        }
	}

	/// <summary>
	/// Runs startup in order: ads and purchasing init, splash, local data and tables, localization,
	/// title scene, play services, then the server connection. UI input stays blocked from the
	/// splash until the connection callback.
	/// </summary>
	private IEnumerator serverLogin()
	{
		Instance = this;
		isReady = false;

		yield return null;

        UnityAdsManager.Init();
        Purchaser.Instance.Init();

        SceneMoveCtrl.Instance.GotoScene(GameScene.SPLASH);
        yield return new WaitForSeconds(1.5f);
        
		UIBlock(true);
        bool isComplete = false;
        bool loadLocalizeTable = false;
        bool waitTitleSceneLoad = false;
        
        // Assigned before LoadLocalData runs.
        LocalDataManager.Instance.SoundOn = 1; // BGM DEFAULT ON
		LocalDataManager.Instance.LoadLocalData();
        LoadTable();
		LocalizeTableManager.Instance.LoadResources(delegate(){ loadLocalizeTable = true;
			if(string.IsNullOrEmpty(LocalDataManager.Instance.currSettingLanguage))
			{
				LocalizeTableManager.Instance.SetCurrDefaultLanguage();
			}
			else
			{
	            SetLanguage(LocalDataManager.Instance.currSettingLanguage);
				SetNation(LocalDataManager.Instance.currSettingNation);
			}
		});
		// Each wait loop yields a frame until its callback sets the flag. Until every callback has
		// run, UI input stays disabled and isReady stays false.
		while (loadLocalizeTable == false) { yield return null; }
		SceneMoveCtrl.Instance.GotoScene(GameScene.TITLE, delegate(){ waitTitleSceneLoad = true; });
		while(waitTitleSceneLoad == false) { yield return null; }

		_relativeIngame.SetActive(true);

		bool waitResponsePlayService = false;
		UserDataCtrl.Instance.adid = null;
		PlayServiceManager.Instance.Init(delegate(){
			D.Log("playservice init call back");
			waitResponsePlayService = true;
		});
		D.Log("start response");
		while(waitResponsePlayService == false) { yield return null; }
		D.Log("end response");

		ServerRequest._instance.requestConnection(delegate(object returnvalue){
			D.Log("Connection Complete");
			isComplete = true;
            TitleSceneCtrl.Instance.SuccessConnection();
		});

		while(isComplete == false) { yield return null; }
        

        

        UIBlock(false);
        isReady = true;
	}



	/// <summary>
	/// The LevelCreater lookups (FindMatchedPlatform, FindMatchedBG and others) go through
	/// PrefResources, which is loaded here.
	/// </summary>
	private void LoadTable()
	{
		PrefResources.Instance.LoadResources();
        SoundTableManager.Instance.LoadResources();

		ThemaTableManager.Instance.LoadThemaPattern();
        AttendanceTableManager.Instance.LoadResources();
		MainLevelListCtrl.Instance.SetLevelListByFile();
	}


    public Camera UserLevelPreviewCam()
    {
        return _userlevelPreviewCam;
    }


	public Transform GetMainCanvas()
	{
		return _mainCanvas;
	}

	#region IngameControll-------------------------------------------------

	public void UIBlock(bool trigger)
	{
        // true disables the EventSystem, blocking all UI pointer input; false enables it again.
        _eventSystem.enabled = (trigger) ? false : true;
	}

    public bool GetUIBlockState()
    {
        // Returns true when UI input is enabled, which is the opposite of the trigger passed to
        // UIBlock.
        return _eventSystem.enabled;
    }

	public void InitRelativeIngame()
	{
		IngameController.Instance.Init();
		CloudBehaviour.Instance.Init();
		WaitingDummyListCtrl.Instance.Init();
		DummyBehaviour.Instance.Init();
	}

	public void SetLanguage(string languageCode)
	{
        //Single Language.
        language = jp;
        // languageCode is not read; the stored language is always jp.
        LocalDataManager.Instance.currSettingLanguage = language;
		LocalDataManager.Instance.SaveLocalData();
	}
	/// <summary>
	/// nationCode must be non-null because ToLower is called on it; e.g. "KR" is stored as "kr".
	/// </summary>
	public void SetNation(string nationCode)
	{
		// Apply only lower letter.
		nation = nationCode.ToLower();
		LocalDataManager.Instance.currSettingNation = nation;
		LocalDataManager.Instance.SaveLocalData();
	}


	public void SetLinePos(float posY)
	{
		// Sets the world position with fixed x 0 and z 7, then shows the line.
		_line.transform.position = new Vector3(0, posY, 7);
		ShowLine();
	}

	public float GetLinePos()
	{
		return _line.transform.position.y;
	}


	private void ShowLine()
	{
		_line.SetActive(true);
	}

	public void HideLine()
	{
		_line.SetActive(false);
	}


	public SpriteRenderer GetBG()
	{
		return _bg;
	}

	private void ShowBG()
	{
		_bg.enabled = true;
	}

    public void ShowServerLoading()
	{
		_serverLoading.Show();
	}

	public void HideServerLoading()
	{
		_serverLoading.Hide();
	}

    public GameObject GetProfilePrevObjParent()
    {
        return _profilePrevObjParent;
    }

    public void TurnOnFader(System.Action complete)
    {
        // The callback sits in a single field, so a second call before the fade ends replaces the
        // first callback.
        _fadeoutComplete = complete;
        StartCoroutine("FadeOut");
    }

    private System.Action _fadeoutComplete;
    private bool _isProcessSceneChange = false;
	IEnumerator FadeOut()
    {
        UIBlock(true);

        _isProcessSceneChange = true;
        _fader.enabled = true;

        float currAlpha = _fader.color.a;
        // The loop tests the colour already applied, one step behind currAlpha, so from 0 it takes
        // roughly twenty steps of 0.05, each at least a frame, then snaps to opaque white before
        // calling back. UI and Escape stay blocked until TurnOffFader's FadeOn finishes.
        while( _fader.color.a < 0.95f)
        {
            _fader.color = new Color(1, 1, 1, currAlpha);
            currAlpha += 0.05f;
            yield return new WaitForSeconds(0.01f);
        }
        _fader.color = Color.white;

        if(_fadeoutComplete != null)
        {
            _fadeoutComplete();
        }
    }



    public void TurnOffFader()
    {
        StartCoroutine("FadeOn");
    }
    
    IEnumerator FadeOn()
    {
        // The reverse fade; only this coroutine clears _isProcessSceneChange and re-enables UI, so
        // each FadeOut needs a matching TurnOffFader.
        float currAlpha =  _fader.color.a;
        while( _fader.color.a > 0.05f)
        {
            _fader.color = new Color(1, 1, 1, currAlpha);
            currAlpha -= 0.05f;            
            yield return new WaitForSeconds(0.01f);
        }
        _fader.color = Color.clear;
        _fader.enabled = false;
        _isProcessSceneChange = false;
        UIBlock(false);
    }

    public void SetAppURL(string url)
    {
        _appURL = url;
    }

    public string GetAppURL()
    {
        return _appURL;
    }

    #endregion

    #region BackEvent----------------------------------------------------------

    public bool offBackEvent;
    private System.Action _backEvent;

    void Update()
    {
        // Escape fires _backEvent only when an action is set, UI input is enabled, no fade is
        // running and offBackEvent is false.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(_backEvent != null)
            {
                if(GetUIBlockState())
                {
                    if(_isProcessSceneChange == false)
                    {
                        if(offBackEvent == false)
                        {
                            _backEvent();
                        }
                    }
                }
            }
        }
    }

    public void SetBackEventByCurrDepth(System.Action backBtn)
    {
        // There is one active back action at a time; this overwrites it without touching the popup
        // stacks.
        _backEvent = backBtn;
    }


    #endregion




    #region Time Scale
        public void SetTimeScaleDefault()
    {
        // WaitForSeconds runs on scaled time, so at double speed the fades and the level drop
        // sequence also finish in half the real time.
        Time.timeScale = 1f;
    }

    public void SetTimeScaleDouble()
    {
        Time.timeScale = 2f;
    }

    #endregion
    
}
