/*
 * Runs the browser scene for user-made levels. Category buttons switch between a category panel, a
 * ranking list and other filtered lists, and a chosen map is previewed, loaded by URL and played.
 * Each OnSubmitLevel overload records the map's source in _currLoad and in a matching field, so
 * GetCurrMapKey, ReplaySubmitLevel and the fail UI's reload callback can find the same map again.
 * ReadLevelData downloads the level, calls requestStageEnter, then starts the custom game with
 * SuccessSyquence and FailSyquence as result callbacks. After a result, GradeFlow and
 * OnGradeRating show the rating popup, send the grade and hand control back through a stored
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class UserLevelSceneCtrl : SceneCtrl<UserLevelSceneCtrl>
{
    /// <summary>
    /// The panel now showing. SelectTap turns it into panel visibility, and OnBack reads it to
    /// decide where back leads; OnBack has branches only for CATEGORY, RANKING and ELSE.
    /// </summary>
    public enum CURRVIEW
    {
        CATEGORY,
        RANKING,
        ELSE,
        PLAY,
    }

    /// <summary>
    /// The source of the map being played. It picks which of _currRankingFrame, _currElseFrame,
    /// _currRecData, _currUserInfodata or the _currChallenge fields is read for the map key and for
    /// reloading.
    /// </summary>
    public enum CURRLOAD
    {
        RANKINGFRAME,
        ELSEFRAME,
        USERINFO,
        RECOMMEND,
        CHALLENGE,
    }

    public CURRVIEW _prevViewToPlay;
    public CURRVIEW _currView = CURRVIEW.CATEGORY;
    public CURRLOAD _currLoad = CURRLOAD.RANKINGFRAME;
    
    public SpriteRenderer _bgSpriteRenderer;
    public GameObject _browserUI;
    public GameObject _categoryUI;
    public UserLevelRankingUICtrl _rankingUICtrl;
    public UserLevelElseUICtrl _elseUICtrl;
    public UserLevelLevelInfoUICtrl _levelInfoUICtrl;
    public GameObject _ratingPopup;
    public InputField _ratingReviewInputField;
    public GameCurrencyInfo _gameCurrencyInfo;

    public RatingBox _ratingBox;

    private bool _isSpeedUp = false;
    /// <summary>
    /// Trophy count carried from the preview box into the play. Overloads that take no count reuse
    /// the last value, and the success UI reads it through the callback set in SetUserLevelUI.
    /// </summary>
    private int _currMapTrophyCount = 0;

    /// <summary>
    /// Invoked at the end of OnEnable, after the category panel is shown, when it has been set.
    /// </summary>
    public System.Action _completeLoad;
    /// <summary>
    /// When set, OnBack from the category panel runs it before going to the main menu, instead of
    /// hiding the recommend box.
    /// </summary>
    public System.Action _backAction;

    /// <summary>
    /// Stored by GradeFlow. OnGradeRating calls it once the grade is sent, passing either the
    /// challenge back action or null. It is cleared only on the map list refresh path.
    /// </summary>
    private System.Action<System.Action> _completeGradeAtFail = null;
    private string _convertFileName;
    private BrowserUIFrame _currRankingFrame;
    private MapListBoxFrame _currElseFrame;
    private UserMapListData _currRecData;
    private ProfileMap _currUserInfodata;
    /// <summary>
    /// Nickname, image URL and title of the previewed map. The preview methods set it, and the
    /// seven-argument OnSubmitLevel overwrites these three fields.
    /// </summary>
    private UserMapData _currUsermapData = new UserMapData();
    /// <summary>
    /// Together with the next two fields, set by DelaySceneChange and read back whenever _currLoad
    /// is CHALLENGE.
    /// </summary>
    private string _currChallengeURL;
    private int _currChallengeMapKey;
    private string _currChallengeTitle;
    private bool _isAlreadyGrade = false;
    /// <summary>
    /// Back action given to the seven-argument OnSubmitLevel. The three-argument overload passes
    /// the stored value in again, so a reload keeps it.
    /// </summary>
    private System.Action _currChallengeBackAction;

    /// <summary>
    /// Registers OnBack for the back event, then resets to the category view before notifying
    /// _completeLoad, so every enable starts on the category panel.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        SetBackEventByCurrScene(OnBack);

        OnCategoryTap();
        if (_completeLoad != null)
            _completeLoad();
    }
    public void SetBackSyquence(System.Action backAction)
    {
        _backAction = backAction;
    }


    public void OnTrophy()
    {
        BGMCtrl.Instance.SetButtonSound();
        SceneMoveCtrl.Instance.GotoScene(GameScene.TROPHY);
    }

    /// <summary>
    /// Opens the ranking list and calls SortByMyMap on it. Unlike OnCategoryRanking, it leaves the
    /// currency info display as it is.
    /// </summary>
    public void OnMyMap()
    {
        BGMCtrl.Instance.SetCrainOpenSound();

        _currView = CURRVIEW.RANKING;
        _rankingUICtrl.Show();
        _rankingUICtrl.SortByMyMap();
    }

    private void OnCategoryTap()
    {
        _currView = CURRVIEW.CATEGORY;

        SelectTap();
    }

    public void OnCategoryRanking()
    {
        BGMCtrl.Instance.SetCrainOpenSound();

        _currView = CURRVIEW.RANKING;
        _gameCurrencyInfo.HideGameCurrecyInfo();

        _rankingUICtrl.Show();
    }

    /// <summary>
    /// The view changes only inside the callback, after requestUserMapList has fetched the DAILY
    /// list; the callback then reads that list back from UserDataCtrl. The other category list
    /// methods below follow the same pattern, each with its own category.
    /// </summary>
    public void OnCategoryDaily()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.DAILY);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.DAILY, null, action);
    }

    public void OnCategoryHotIssue()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.HOTISSUE);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.HOTISSUE, null, action);
    }

    public void OnCategoryHard()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.HARD);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.HARD, null, action);
    }

    public void OnCategoryNormal()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.NORMAL);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.NORMAL, null, action);
    }

    public void OnCategoryEasy()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.EASY);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.EASY, null, action);
    }

    public void OnCategoryBest()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.BEST);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.BEST, null, action);
    }

    public void OnCategoryHelp()
    {
        System.Action<object> action = (remainTime) =>
        {
            _currView = CURRVIEW.ELSE;
            _gameCurrencyInfo.HideGameCurrecyInfo();

            _elseUICtrl.Show(UserDataCtrl.Instance.GetUserMapList(), (int)UserLevelElseUICtrl.CURRCATEGORY.HELP);
        };

        ServerRequest._instance.requestUserMapList((int)UserLevelElseUICtrl.CURRCATEGORY.HELP, null, action);
    }

    public void ActiveSpeedUpBtn()
    {
        _levelInfoUICtrl.ActiveSpeedUpBtn();
    }

    public void ShowSuccess()
    {
        BaseUI<SuccessUI>.Create(GameScene.USERLEVEL).StartSyquence();
    }

    public void HideSuccess()
    {
        BaseUI<SuccessUI>.Create(GameScene.USERLEVEL).Hide();
    }

    /// <summary>
    /// Besides showing the fail UI, reports a FAIL result for the current map through
    /// requestStageClear. The key comes from GetCurrMapKey, so _currLoad must still point at the
    /// played map.
    /// </summary>
    public void ShowFail()
    {
        BaseUI<FailUI>.Create(GameScene.USERLEVEL).StartSyquence();

        ServerRequest._instance.requestStageClear(1,
              (int)GAMERESULT.FAIL, 0, GetCurrMapKey(), 0, 0, 0, null);
    }

    public void HideFail()
    {
        BaseUI<FailUI>.Create(GameScene.USERLEVEL).Hide();
    }

    /// <summary>
    /// Reads the key from the source that _currLoad names. For example, after
    /// OnSubmitLevel(ProfileMap) _currLoad is USERINFO, so the key is _currUserInfodata.KEY. The
    /// result stays 0 only if _currLoad holds none of the five listed values.
    /// </summary>
    public int GetCurrMapKey()
    {
        int currMapKey = 0;

        if (_currLoad == CURRLOAD.RANKINGFRAME)
            currMapKey = _currRankingFrame._userMapData._userMapKey;
        else if (_currLoad == CURRLOAD.ELSEFRAME)
            currMapKey = _currElseFrame.CurrMapData._userMapKey;
        else if (_currLoad == CURRLOAD.RECOMMEND)
            currMapKey = _currRecData.KEY;
        else if (_currLoad == CURRLOAD.USERINFO)
            currMapKey = _currUserInfodata.KEY;
        else if (_currLoad == CURRLOAD.CHALLENGE)
            currMapKey = _currChallengeMapKey;

        return currMapKey;
    }

    /// <summary>
    /// The fail UI gets three callbacks: one reloads the current map through the same _currLoad
    /// dispatch as ReplaySubmitLevel, one goes to the main menu, and one is
    /// _levelInfoUICtrl.OnBrowser. The success UI gets a main menu callback, one that calls
    /// OnBrowser and then hides itself, and one that sets its trophy count from _currMapTrophyCount
    /// when it runs. clearRelativeCurrGame is passed to both UIs.
    /// </summary>
    public void SetUserLevelUI(System.Action clearRelativeCurrGame)
    {
        BaseUI<FailUI>.Create(GameScene.USERLEVEL)
          .Set(1, clearRelativeCurrGame,
                () => 
                {
                    if (_currLoad == CURRLOAD.RANKINGFRAME)
                        OnSubmitLevel(_currRankingFrame);
                    else if (_currLoad == CURRLOAD.ELSEFRAME)
                        OnSubmitLevel(_currElseFrame);
                    else if (_currLoad == CURRLOAD.RECOMMEND)
                        OnSubmitLevel(_currRecData);
                    else if (_currLoad == CURRLOAD.USERINFO)
                        OnSubmitLevel( _currUserInfodata );
                    else if (_currLoad == CURRLOAD.CHALLENGE)
                        OnSubmitLevel(_currChallengeURL, _currChallengeMapKey, _currChallengeTitle);
                }, 
                () => { SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU); }, _levelInfoUICtrl.OnBrowser
        );

        BaseUI<SuccessUI>.Create(GameScene.USERLEVEL)
            .Set(1, clearRelativeCurrGame, null,
                 () => { SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU); },
                 () => { _levelInfoUICtrl.OnBrowser(); HideSuccess(); },
                 () => { BaseUI<SuccessUI>.Create(GameScene.USERLEVEL).SetTrophyCount(_currMapTrophyCount); }
        );
    }

    /// <summary>
    /// Stores complete before branching so that OnGradeRating can call it later. If the map was
    /// already graded, complete runs at once with null. Otherwise the success UI is hidden and the
    /// rating popup opens with three stars preselected and an empty review.
    /// </summary>
    public void GradeFlow(System.Action<System.Action> complete)
    {
        _completeGradeAtFail = complete;

        if(_isAlreadyGrade)
        {
            if (_completeGradeAtFail != null)
                _completeGradeAtFail(null);
        } 
        else
        {
            HideSuccess();

            OnSelectRating(3);
            _ratingReviewInputField.text = string.Empty;
            _ratingPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Given to StartCustomGame as the result callback, like FailSyquence below. Each one shows one
    /// result UI and hides the other.
    /// </summary>
    public void SuccessSyquence()
    {
        ShowSuccess();
        HideFail();
    }

    public void FailSyquence()
    {
        HideSuccess();
        ShowFail();
    }

    public UserMapData GetCurrUsermapData()
    {
        return _currUsermapData;
    }

    /// <summary>
    /// Reloads a challenge by passing the stored trophy count, the _currUsermapData details and
    /// _currChallengeBackAction back into the seven-argument overload, so those values survive the
    /// reload.
    /// </summary>
    public void OnSubmitLevel(string mapURL, int mapKey, string title)
    {
        OnSubmitLevel(mapURL, mapKey, _currMapTrophyCount, _currUsermapData._nickname, _currUsermapData._imgURL ,_currUsermapData._title, _currChallengeBackAction);
    }

    /// <summary>
    /// Stores the caller's details and blocks UI input, then defers the load to DelaySceneChange,
    /// which lifts the block.
    /// </summary>
    public void OnSubmitLevel(string mapURL, int mapKey, int trophyCnt, string nickname, string imgURL, string title, System.Action complete )
    {
        _currMapTrophyCount = trophyCnt;
        _currChallengeBackAction = complete;
        _currUsermapData._nickname = nickname;
        _currUsermapData._imgURL = imgURL;
        _currUsermapData._title = title;

        GameManager.Instance.UIBlock(true);

        StartCoroutine(DelaySceneChange(mapURL, mapKey, title));
    }

    /// <summary>
    /// After 0.1 s, marks the load as CHALLENGE and stores the URL, key and title. These must be
    /// set before ReadLevelData, because its callback gets the key through GetCurrMapKey.
    /// </summary>
    private IEnumerator DelaySceneChange(string mapURL, int mapKey, string title)
    {
        yield return new WaitForSeconds(0.1f);

        _currLoad = CURRLOAD.CHALLENGE;
        _currChallengeURL = mapURL;
        _currChallengeMapKey = mapKey;
        _currChallengeTitle = title;
		ReadLevelData(_currChallengeURL);
		
		
        GameManager.Instance.UIBlock(false);
    }

    /// <summary>
    /// Each source type has a pair of overloads. The one without a count reuses _currMapTrophyCount
    /// and serves reloads; the one with a count is called after the preview box. Both set _currLoad
    /// and the source field before calling ReadLevelData.
    /// </summary>
    public void OnSubmitLevel(BrowserUIFrame frame)
    {
        OnSubmitLevel(frame, _currMapTrophyCount);
    }

    public void OnSubmitLevel(BrowserUIFrame frame, int trophyCnt)
    {
        _currLoad = CURRLOAD.RANKINGFRAME;
        _currRankingFrame = frame;
        _currMapTrophyCount = trophyCnt;
        ReadLevelData(_currRankingFrame._userMapData._mapURL);
    }

    public void OnSubmitLevel(MapListBoxFrame frame)
    {
        OnSubmitLevel(frame, _currMapTrophyCount);
    }

    public void OnSubmitLevel(MapListBoxFrame frame, int trophyCnt)
    {
        _currLoad = CURRLOAD.ELSEFRAME;
        _currElseFrame = frame;
        _currMapTrophyCount = trophyCnt;
		ReadLevelData(_currElseFrame.CurrMapData._mapURL);
    }

    public void OnSubmitLevel(UserMapListData data)
    {
        OnSubmitLevel(data, _currMapTrophyCount);
    }

    public void OnSubmitLevel(UserMapListData data, int trophyCnt)
    {
        _currLoad = CURRLOAD.RECOMMEND;
        _currRecData = data;
        _currMapTrophyCount = trophyCnt;
        ReadLevelData(_currRecData.MAP_URL);
    }

    public void OnSubmitLevel(ProfileMap data)
    {
        OnSubmitLevel(data, _currMapTrophyCount);
    }

    public void OnSubmitLevel(ProfileMap data, int trophyCnt)
    {
        _currLoad = CURRLOAD.USERINFO;
        _currUserInfodata = data;
        _currMapTrophyCount = trophyCnt;
        ReadLevelData(_currUserInfodata.MAP_URL);
    }

    public void OnSetIsAlreadyGrade(bool isAlreadyGrade)
    {
        _isAlreadyGrade = isAlreadyGrade;
    }

    /// <summary>
    /// Loads and starts a map in three chained steps. readCustomLevelDataByURL fetches the level
    /// under a local file name. Its callback shows the level info UI and calls requestStageEnter.
    /// That response sets the already-graded flag, registers OnBack at the current depth, starts
    /// the custom game and switches to the PLAY view. Both result UIs are hidden first, which
    /// clears whatever a previous play left on screen.
    /// </summary>
    void ReadLevelData(string mapURL)
    {
        GameManager.Instance.IsPretest = false;

        HideSuccess();
        HideFail();

        // The local name is the URL's last path segment, cut at its first dot, plus .bytes. For
        // example, a URL ending in /maps/abc.txt gives abc.bytes, and a segment with no dot is
        // kept whole.
        string[] splitURL = mapURL.Split('/');
        string urlFileName = splitURL[splitURL.Length - 1];
        string[] splitMapID = urlFileName.Split('.');
        string currMapID = splitMapID[0];
        _convertFileName = currMapID + ".bytes";

        System.Action<object> readLevelDataEvent = (mapData) => {
            _levelInfoUICtrl.Show();

            System.Action<object> action = (s) =>
            {
                Response129 res = (Response129)s;

                // A PLAY_INFO of 1 marks the map as already graded, so GradeFlow later skips the
                // rating popup. Any other value lets the popup open.
                if (res.PLAY_INFO == 1) {
                    OnSetIsAlreadyGrade(true);
                }
                else {
                    OnSetIsAlreadyGrade(false);
                }

                GameManager.Instance.SetBackEventByCurrDepth(OnBack);

                CustomGameLevelManager.Instance.StartCustomGame((UserCustomLevelData)mapData, SuccessSyquence, FailSyquence);
                _currView = CURRVIEW.PLAY;
                SelectTap();
            };

            ServerRequest._instance.requestStageEnter(1, 0, GetCurrMapKey(), action);
        };

        FileIO.Instance.readCustomLevelDataByURL(mapURL, _convertFileName, readLevelDataEvent);
    }

    /// <summary>
    /// Records the frame and its map data and builds the local file name, then opens the preview
    /// box. The box's callback waits 0.5 s in DelaySubmitLevel, then calls OnSubmitLevel with the
    /// trophy count the box returns.
    /// </summary>
    public void OnPreviewSubmitLevel(BrowserUIFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();
        _currRankingFrame = frame;
        _currUsermapData = _currRankingFrame._userMapData;
        GetConvertMapFileName(frame._userMapData._mapURL);

        UserLevelPreviwBoxCtrl.ShowMessage(_currRankingFrame._userMapData._userMapKey, _currRankingFrame._userMapData._imgURL, _currRankingFrame._userMapData._mapURL, _currRankingFrame._userMapData._nickname, _currRankingFrame._userMapData._title, _currRankingFrame._userMapData._successCnt, _currRankingFrame._userMapData._failCtn, _currRankingFrame._userMapData._rating, _convertFileName, (trophyCnt) =>
        {
            StartCoroutine(DelaySubmitLevel(() => { OnSubmitLevel(frame, trophyCnt); }));
        }, null);

    }

    public void OnPreviewSubmitLevel(MapListBoxFrame frame)
    {
        BGMCtrl.Instance.SetButtonSound();
        _currElseFrame = frame;
        _currUsermapData = _currElseFrame.CurrMapData;
        GetConvertMapFileName(frame.CurrMapData._mapURL);

        UserLevelPreviwBoxCtrl.ShowMessage(frame.CurrMapData._userMapKey, frame.CurrMapData._imgURL, frame.CurrMapData._mapURL, frame.CurrMapData._nickname, frame.CurrMapData._title, frame.CurrMapData._successCnt, frame.CurrMapData._failCtn, frame.CurrMapData._rating, _convertFileName, (trophyCnt) =>
        {
            StartCoroutine(DelaySubmitLevel(() => { OnSubmitLevel(frame, trophyCnt); }));
        }, null);
    }

    /// <summary>
    /// Unlike the frame overloads, this one plays no button sound. The map details are copied from
    /// the recommended list entry.
    /// </summary>
    public void OnPreviewSubmitLevel(UserMapListData data)
    {
        _currRecData = data;

        // A new instance: the field may still hold a list frame's own data, which must not change.
        _currUsermapData = new UserMapData();

        _currUsermapData._nickname = _currRecData.NICKNAME;
        _currUsermapData._imgURL = _currRecData.IMG_URL;
        _currUsermapData._title = _currRecData.TITLE;

        GetConvertMapFileName(_currRecData.MAP_URL);

        UserLevelPreviwBoxCtrl.ShowMessage(data.KEY, _currRecData.IMG_URL, _currRecData.MAP_URL, 
            _currRecData.NICKNAME, _currRecData.TITLE,
            _currRecData.SUCCESS_COUNT, _currRecData.FAIL_COUNT, _currRecData.RATING, _convertFileName, (trophyCnt) =>
        {
            StartCoroutine(DelaySubmitLevel(() => { OnSubmitLevel(data, trophyCnt); }));
        }, null );
    }


    /// <summary>
    /// The image URL and nickname come from the arguments, not from data. The title and the counts
    /// come from the profile entry.
    /// </summary>
    public void OnPreviewSubmitLevel(ProfileMap data, string imgURL, string nickname )
    {
        _currUserInfodata = data;

        // A new instance: the field may still hold a list frame's own data, which must not change.
        _currUsermapData = new UserMapData();

        _currUsermapData._nickname = nickname;
        _currUsermapData._imgURL = imgURL;
        _currUsermapData._title = _currUserInfodata.TITLE;

        GetConvertMapFileName(_currUserInfodata.MAP_URL);

        UserLevelPreviwBoxCtrl.ShowMessage(data.KEY, imgURL, _currUserInfodata.MAP_URL,
               nickname, _currUserInfodata.TITLE,
               _currUserInfodata.SUCCESS_COUNT, _currUserInfodata.FAIL_COUNT, _currUserInfodata.RATING, _convertFileName, (trophyCnt) =>
               {
                   StartCoroutine(DelaySubmitLevel(() => { OnSubmitLevel(data, trophyCnt); }));
               }, null);
    }

    IEnumerator DelaySubmitLevel( System.Action complete)
    {
        yield return new WaitForSeconds(0.5f);
        complete();
    }

    /// <summary>
    /// Uses the same derivation as ReadLevelData. The preview box receives the result as the file
    /// name.
    /// </summary>
    void GetConvertMapFileName(string url)
    {
        string[] splitURL = url.Split('/');
        string urlFileName = splitURL[splitURL.Length - 1];
        string[] splitMapID = urlFileName.Split('.');
        string currMapID = splitMapID[0];
        _convertFileName = currMapID + ".bytes";
    }

    /// <summary>
    /// Reloads the last map from the source that _currLoad names, using the overloads that reuse
    /// the stored trophy count. A CHALLENGE reload goes through the delayed path and blocks UI
    /// input for a short time.
    /// </summary>
    public void ReplaySubmitLevel()
    {
        if (_currLoad == CURRLOAD.RANKINGFRAME)
            OnSubmitLevel(_currRankingFrame);
        else if (_currLoad == CURRLOAD.ELSEFRAME)
            OnSubmitLevel(_currElseFrame);
        else if (_currLoad == CURRLOAD.RECOMMEND)
            OnSubmitLevel(_currRecData);
        else if (_currLoad == CURRLOAD.USERINFO)
            OnSubmitLevel(_currUserInfodata);
        else if (_currLoad == CURRLOAD.CHALLENGE)
            OnSubmitLevel(_currChallengeURL, _currChallengeMapKey, _currChallengeTitle);
    }

    /// <summary>
    /// Only PLAY turns snow off and shows the level info panel with the in-game currency display.
    /// CATEGORY shows the category panel with the lobby display, and RANKING and ELSE show their
    /// own list with the currency info hidden. Both result UIs are hidden in every case.
    /// </summary>
    void SelectTap()
    {
        switch (_currView)
        {
            case CURRVIEW.CATEGORY:
                GameManager.Instance.OnSnow();
                _categoryUI.SetActive(true);
                _rankingUICtrl.Hide();
                _elseUICtrl.Hide();
                _levelInfoUICtrl.Hide();
                _gameCurrencyInfo.OnUserLobbyGO();
                break;
            case CURRVIEW.RANKING:
                GameManager.Instance.OnSnow();
                _categoryUI.SetActive(false);
                _rankingUICtrl.Show();
                _elseUICtrl.Hide();
                _levelInfoUICtrl.Hide();
                _gameCurrencyInfo.HideGameCurrecyInfo();
                break;
            case CURRVIEW.ELSE:
                GameManager.Instance.OnSnow();
                _categoryUI.SetActive(false);
                _rankingUICtrl.Hide();
                _elseUICtrl.Show();
                _levelInfoUICtrl.Hide();
                _gameCurrencyInfo.HideGameCurrecyInfo();
                break;
            case CURRVIEW.PLAY:
                GameManager.Instance.OffSnow();
                _categoryUI.SetActive(false);
                _rankingUICtrl.Hide();
                _elseUICtrl.Hide();
                _levelInfoUICtrl.Show();
                _gameCurrencyInfo.OnUserIngameGO();
                break;
            default:
                _categoryUI.SetActive(true);
                _rankingUICtrl.Hide();
                _elseUICtrl.Hide();
                _levelInfoUICtrl.Hide();
                _gameCurrencyInfo.OnUserLobbyGO();
                break;
        }

        BaseUI<SuccessUI>.Create(GameScene.USERLEVEL).Hide();
        BaseUI<FailUI>.Create(GameScene.USERLEVEL).Hide();
    }

    /// <summary>
    /// Returns to the list the current map came from: RANKINGFRAME leads to RANKING and ELSEFRAME
    /// to ELSE. Every other source, such as RECOMMEND or CHALLENGE, leads to CATEGORY.
    /// </summary>
    public void SelectCurrTap()
    {
        if (_currLoad == CURRLOAD.RANKINGFRAME)
            _currView = CURRVIEW.RANKING;
        else if (_currLoad == CURRLOAD.ELSEFRAME)
            _currView = CURRVIEW.ELSE;
        else
            _currView = CURRVIEW.CATEGORY;

        SelectTap();
    }

    [System.Serializable]
    public class RatingBox
    {
        public GameObject[] _starImage;

        /// <summary>
        /// Turns on the first grade stars and turns off the rest. For example, grade 3 with five
        /// images shows indices 0 to 2 and hides 3 and 4. grade must not exceed _starImage.Length,
        /// and zero or less hides every star.
        /// </summary>
        public void SetGrade(int grade)
        {
            int i = 0;
            for (; i < grade; i++)
                _starImage[i].SetActive(true);
            for (; i < _starImage.Length; i++)
                _starImage[i].SetActive(false);
        }
    }

    public void OnShowProfile(BrowserUIFrame frame)
    {
        Utility.Instance.OnShowProfile(frame._userMapData._nickname, frame._userMapData._userNumber, true);
    }

    public void OnShowProfile(MapListBoxFrame frame)
    {
        Utility.Instance.OnShowProfile(frame.CurrMapData._nickname, frame.CurrMapData._userNumber, true);
    }

    /// <summary>
    /// When the app pauses during PLAY, OnBack runs as if back had been pressed.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            if( _currView == CURRVIEW.PLAY )
            {
                OnBack();
            }
        }
    }

    /// <summary>
    /// From RANKING or ELSE, goes back to the category panel. From CATEGORY, goes out to the main
    /// menu, running _backAction first if it is set and otherwise hiding the recommend box. In
    /// PLAY, only the button sound plays.
    /// </summary>
    public void OnBack()
    {
        BGMCtrl.Instance.SetButtonSound();

        if (_currView == CURRVIEW.CATEGORY)
        {
            if( _backAction != null )
            {
                _backAction();
                SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
            }
            else
            {
                RecommendBoxCtrl.HideBox();
                SceneMoveCtrl.Instance.GotoScene(GameScene.MAINMENU);
            }
            
        }
        else if(_currView == CURRVIEW.RANKING)
        {
            _currView = CURRVIEW.CATEGORY;
            SelectTap();
        }
        else if (_currView == CURRVIEW.ELSE)
        {
            _currView = CURRVIEW.CATEGORY;
            SelectTap();
        }
    }

    /// <summary>
    /// The last selected star count, which OnGradeRating sends. GradeFlow resets it to 3 each time
    /// it opens the popup.
    /// </summary>
    private int rate;
    public void OnSelectRating(GameObject btnGo)
    {
        // The button's GameObject name must be the star count; for example, a button named 4
        // selects four stars. A non-numeric name makes int.Parse throw.
        rate = int.Parse(btnGo.name);
        OnSelectRating(rate);
    }

    void OnSelectRating(int currRate)
    {
        rate = currRate;
        _ratingBox.SetGrade(currRate);
    }

    /// <summary>
    /// An empty review is replaced by a fixed default text. After the grade is sent, non-challenge
    /// plays refresh the map list sorted by rating, close the popup and hide the level info. The
    /// stored GradeFlow callback, if any, is then called with null; otherwise the browser is
    /// reopened.
    /// </summary>
    public void OnGradeRating(InputField reviewField)
    {
        string review = reviewField.text;
        if( string.IsNullOrEmpty(review) )
        {
            review = "面白いです!";
        }

        BGMCtrl.Instance.SetButtonSound();

        ServerRequest._instance.requestGradeRating(rate, GetCurrMapKey(), review, (obj) =>
        {
            // A challenge played through the seven-argument OnSubmitLevel hands its back action to
            // the callback, and the map list is not refreshed.
            if(_currLoad == CURRLOAD.CHALLENGE && _currChallengeBackAction != null)
            {
                if (_completeGradeAtFail != null)
                {
                    _ratingPopup.SetActive(false);
                    _completeGradeAtFail(_currChallengeBackAction);
                }
            }
            else
            {
                ServerRequest._instance.requestUserMapList((int)eUSerLevelSortType.RATING, null, (obj2) =>
                {
                    if (_completeGradeAtFail != null)
                    {
                        _ratingPopup.SetActive(false);
                        _completeGradeAtFail(null);
                    }
                    else
                    {
                        _ratingPopup.SetActive(false);
                        _levelInfoUICtrl.OnBrowser();
                    }
                    _levelInfoUICtrl.Hide();
                    _completeGradeAtFail = null;
                });
            }
        });
    }
}
