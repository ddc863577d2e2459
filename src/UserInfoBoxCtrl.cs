/*
 * Shows another user's profile from a Response145: icon, today's comment, last login and up to
 * three map previews. Once the profile icon has loaded, DelayCreateLevel builds the previews one
 * at a time. Only after that can the box close or open a level. Opening a level calls the
 * user-level scene directly when already in it, otherwise it loads that scene first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
public class UserInfoBoxCtrl : BoxCtrl<UserInfoBoxCtrl>
{
    GameObject _go;
    [SerializeField]
    ProfileIcon _profileIcon;
    [SerializeField]
    Text _todayComment;
    [SerializeField]
    Text _currentlyLoginDate;
    [SerializeField]
    List<UserMapFrame> _userMapFrame = new List<UserMapFrame>();

    ProfileMap[] _profileMapList;

    string _currImgUrl, _currNickname;
    int _currUsernum;
    Response145 _response;
    bool _isUserLevelScene;
    RawImage[] _currRawImages;
    bool _isCanClose;

    private void Awake()
    {
        _instance = this;
        _go = gameObject;
        // Collected once, and indexed with the same slot number as _userMapFrame, so each image is
        // enabled when its preview is ready.
        _currRawImages = _go.GetComponentsInChildren<RawImage>();

    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Stops the preview building if the box is disabled partway through.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        StopCoroutine("DelayCreateLevel");
    }

    /// <summary>
    /// Stores the response, hides every preview image, shows the box, and starts DelayCreateLevel
    /// only after the profile icon callback. Closing stays blocked until that coroutine finishes.
    /// </summary>
    public void Show(Response145 response, bool isUserLevelScene)
    {
        //간혈적으로 _userMapFrame 의 값이 비어있는 경우가 발생하고 있기에, 강제적으로 실행함.
        for (int i = 0; i < 3; i++)
        {
            _userMapFrame[i].SetData(null, 0, null);
        }

        _response = response;
        _isUserLevelScene = isUserLevelScene;
        _currImgUrl = response.PROFILL_URL;
        _currNickname = response.NICKNAME;
        _currUsernum = response.USERNUM;
        _profileMapList = response.MAP;

        SetCurrFlag(_response.NARA);

        for (int i = 0; i < _currRawImages.Length; i++)
        {
            _currRawImages[i].enabled = false;
        }

        _go.SetActive(true);

        _profileIcon.SetOtherProfileIcon(_currNickname, _currImgUrl, () => {
            StartCoroutine("DelayCreateLevel");
        });

        _todayComment.text = response.TODAY;
        _currentlyLoginDate.text = string.Format(LocalizeTableManager.Instance.GetLocalize("PROFILE_004") + "{0}", response.LOGIN_TIME);

        _isCanClose = false;
    }

    private void SetCurrFlag(string nationCode)
    {
        if (nationCode.Equals("0"))
        {
            nationCode = "etc";
        }
    }

    IEnumerator DelayCreateLevel()
    {

        // Waits 0.6 s after the profile icon is ready before building the previews.
        yield return new WaitForSeconds(0.6f);

        bool isCompleteConnection = false; 

        // Builds the three slots in order and waits for each preview's callback before starting
        // the next. Slots past the end of MAP are cleared; for example, with two maps slot 2 is
        // emptied. Each map is built with the number i + 20.
        for (int i = 0; i < 3; i++)
        {
            isCompleteConnection = false;

            if(i > _response.MAP.Length - 1)
            {
                _userMapFrame[i].SetData(null, 0, null);
                isCompleteConnection = true;

                continue;
            }

            _userMapFrame[i].SetData(_response.MAP[i], i + 20, () => {
                _currRawImages[i].enabled = true;
                isCompleteConnection = true;
            });
            
            while (!isCompleteConnection)
                yield return null;
        }

        // Set only when all three slots are done, which opens closing and level selection.
        _isCanClose = true;
    }

    public void OnSendHeart()
    {
        BGMCtrl.Instance.SetButtonSound();
        SendHeartBoxCtrl.ShowMessage(_currUsernum, null, null);
    }

    /// <summary>
    /// Each button ignores a slot that has no map; for example, with one map only OnSubmitLevel1
    /// acts.
    /// </summary>
    public void OnSubmitLevel1()
    {
        if (_profileMapList.Length < 1)
            return;

        SubmitLevelProcess(0);
    }

    public void OnSubmitLevel2()
    {
        if (_profileMapList.Length < 2)
            return;

        SubmitLevelProcess(1);
    }

    public void OnSubmitLevel3()
    {
        if (_profileMapList.Length < 3)
            return;

        SubmitLevelProcess(2);
    }

    /// <summary>
    /// Closes the box before opening the chosen level; the scene-change path runs the preview call
    /// after the user-level scene loads.
    /// </summary>
    private void SubmitLevelProcess(int index)
    {
        // While previews are loading the box cannot close, so no level is opened either.
        if (!_isCanClose)
            return;
        OnCancel();
        if (_isUserLevelScene)
        {
            SceneCtrl<UserLevelSceneCtrl>.Instance.OnPreviewSubmitLevel(_profileMapList[index], _currImgUrl, _currNickname);
        }
        else
        {
            SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, () =>
            {
                SceneCtrl<UserLevelSceneCtrl>.Instance.OnPreviewSubmitLevel(_profileMapList[index], _currImgUrl, _currNickname);
            });
        }
    }

    /// <summary>
    /// The click sound plays even while closing is blocked. A real close clears the preview level
    /// before hiding the box.
    /// </summary>
    public override void OnCancel()
    {
        base.OnCancel();
        BGMCtrl.Instance.SetButtonSound();

        if (!_isCanClose)
            return;

        LevelCreater.Instance.ClearPreviewLevel();

        _go.SetActive(false);
    }

    /// <summary>
    /// Creates the box under the main canvas on first use, otherwise reuses the instance and moves
    /// it to the front before refilling it.
    /// </summary>
    public static void ShowMessage(Response145 response, bool isUserLevelScene)
    {
        if (_instance == null)
        {
            GameObject prefab = Resources.Load("UI/UserInfoBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();
            UserInfoBoxCtrl instance = go.GetComponent<UserInfoBoxCtrl>();
            instance.Show(response, isUserLevelScene);
        }
        else
        {
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(response, isUserLevelScene);
        }
    }

    /// <summary>
    /// Overload for callers outside the user-level scene, so choosing a map loads that scene.
    /// </summary>
    public static void ShowMessage(Response145 response)
    {
        ShowMessage(response, false);
    }
}
