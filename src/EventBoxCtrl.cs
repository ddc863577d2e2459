/*
 * Shows a paged popup of events, one image per page, and reports back when the player closes it or
 * opts out of seeing it again. ShowMessage creates the popup from a Resources prefab the first
 * time and reuses the live instance after that. Show then resets the state, stores the list and
 * the callback and opens page 1. Paging comes from buttons or from a horizontal swipe in Update,
 * and both go through SetPage, which lights the page indicator and loads the page image. A swipe
 * is ignored while an image load is pending, and isInput lets only one of OnNoMoreToday or
 * OnCancel run the callback after each Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventBoxCtrl : BoxCtrl<EventBoxCtrl> {

    [Serializable]
    public class EventButtonSet {

        public GameObject _go;
        public List<Image> _btnImg;
        private Color _onColor  = Color.white;
        private Color _offColor  = Color.gray;

        public void Show() {
            _go.SetActive(true);
        }

        public void Hide() {
            _go.SetActive(false);
        }

        /// <summary>
        /// index is 1-based, so page 2 lights _btnImg[1] and grays every other image. An index of
        /// 0, or one past the count, leaves all images gray.
        /// </summary>
        public void SetPage(int index) {

            for (int i = 0; i < _btnImg.Count; i++) {

                if (i == index-1) {
                    _btnImg[i].color = _onColor;
                }
                else {
                    _btnImg[i].color = _offColor;
                }
            }
        }
    }

    public Image _image;
    public GameObject _checkMark;
    /// <summary>
    /// Indicator rows are indexed by page count minus one, so a list of 3 events uses _btnSet[2].
    /// The list passed to Show must hold between 1 and _btnSet.Count entries.
    /// </summary>
    public List<EventButtonSet> _btnSet;
    public List<EventList> _eventList;

    private GameObject _go;

    private Action _complete;

    /// <summary>
    /// _currPage is 1-based and stays within 1.._currMaxPage. Show sets both values.
    /// </summary>
    private int _currMaxPage = 0;
    private int _currPage = 0;

    private bool waitScroll = false;

    private int touchCnt = 0;
    private Vector2 prevPos;
    private Vector2 nextPos;

    /// <summary>
    /// Set by the first close or opt-out so the callback cannot run twice. Show clears it again.
    /// </summary>
    private bool isInput = false;

    private void Awake() {
        _instance = this;
        _go = this.gameObject;
    }

    private void OnDestroy() {
        _instance = null;
    }

    void Update () {

        if (Input.touchCount > 0) {

            if (Input.GetTouch(0).phase == TouchPhase.Moved && waitScroll == false) {

                Touch t = Input.GetTouch(0);

                // Worked example: a touch at x=300 that moved 15 pixels left this frame gives
                // prevPos.x=315, and 315-10 > 300, so the next page opens. A move of 10 pixels or
                // less in one frame changes nothing.
                prevPos = t.position - t.deltaPosition;
                nextPos = t.position;

                if (prevPos.x - 10f > nextPos.x) {                                      //prevPos.x > nextPos.x 다음페이지

                    if (_currPage < _currMaxPage) {
                        _currPage++;
                        SetPage();
                    }
                }
                else if (prevPos.x + 10f < nextPos.x) {                                 //이전페이지

                    if (_currPage > 1) {
                        _currPage--;
                        SetPage();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button paging does not check waitScroll, so it can switch pages while an image is still
    /// loading.
    /// </summary>
    public void PrevPage() {

        if (_currPage > 1 ) {
            _currPage--;
            SetPage();
        }
    }

    public void NextPage() {

        if (_currPage < _currMaxPage) {
            _currPage++;
            SetPage();
        }
    }

    public void Show(List<EventList> eventList, Action confirmAction) {

        isInput = false;
        _checkMark.SetActive(false);

        // Every row is hidden first because a reused instance may still show the row for a
        // different page count.
        for (int i = 0; i < _btnSet.Count; i++) {
            _btnSet[i].Hide();
        }

        //페이지 설정
        _eventList = eventList;
        _currMaxPage = _eventList.Count;    //리턴받은 이벤트 리스트에 숫자를 넣자
        _currPage = 1;

        _complete = confirmAction;

        _go.SetActive(true);

        //UI 추가
        SetPage();
    }

    /// <summary>
    /// Runs after every page change. Show must have set _eventList and _currPage first.
    /// </summary>
    private void SetPage() {

        _btnSet[_eventList.Count-1].Show();
        _btnSet[_eventList.Count-1].SetPage(_currPage);

        SetPageImage();
    }

    private void SetPageImage() {

        string imgURL  = _eventList[_currPage-1].IMG_URL;

        // The saved file name is the last URL path segment up to its first dot, plus .png, so
        // .../banner.v2.jpg becomes banner.png.
        string[] cutFilePath = imgURL.Split('/');
        string cutFileName = cutFilePath[cutFilePath.Length-1];

        string[] nameParts = cutFileName.Split('.');
        string saveName = nameParts[0];
        string fullFilePath = saveName + ".png";

        // Set on every page change and cleared only by the image-load callback below. If the load
        // never calls back, swiping stays blocked.
        waitScroll = true;      //이미지 파일을 읽기전까지 자동 스크롤방지

        FileIO.Instance.readUserImageByURL(imgURL, fullFilePath, true, false, (object texture) => {
            // The loaded texture is compressed and wrapped in a sprite that covers the whole
            // texture and has a centered pivot.
            var tex = (Texture2D)texture;
            tex.Compress(true);
            _image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            waitScroll = false;
        });
    }

    public void OnNoMoreToday() {
        if (isInput == false) {

            LocalDataManager.Instance.IsNoMoreShowEventPopup = 1;
            LocalDataManager.Instance.SaveLocalData();

            BGMCtrl.Instance.SetButtonSound();

            isInput = true;
            _checkMark.SetActive(true);
            // Started by name, so renaming DelayCheckMark breaks this call only at run time.
            StartCoroutine("DelayCheckMark");
        }
    }

    private IEnumerator DelayCheckMark() {

        // The short wait keeps the check mark visible before the callback runs and the popup
        // hides.
        yield return new WaitForSeconds(0.2f);

        if (_complete != null) {
            _complete();
        }

        _go.SetActive(false);
    }

    public override void OnCancel() {

        // The base handler runs on every cancel, even after isInput has been set.
        base.OnCancel();

        if (isInput == false) {

            BGMCtrl.Instance.SetButtonSound();

            isInput = true;
            _go.SetActive(false);
            if (_complete != null) {
                _complete();
            }
        }
    }

    public static void ShowMessage(List<EventList> eventList, Action confirmAction) {

        if (_instance == null) {

            GameObject popup = Resources.Load("UI/EventBox", typeof(GameObject)) as GameObject;
            GameObject go = Instantiate(popup);

            go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
            go.transform.SetAsLastSibling();

            EventBoxCtrl box = (EventBoxCtrl)go.GetComponent(typeof(EventBoxCtrl));

            box.Show(eventList, confirmAction);

        }
        else {
            // The reused instance moves to the front of its siblings, so it draws above popups
            // opened since.
            _instance._go.transform.SetAsLastSibling();
            _instance.Show(eventList, confirmAction);
        }
    }
}
