/*
 * Shows a popup previewing another user's custom level: a built preview scene, scaled prop copies,
 * the author's profile, win and loss counts, trophies, and review text typed out one letter at a
 * time. ShowMessage builds the popup from a Resources prefab when no instance is registered, then
 * calls Show. Show resets the box and chains three asynchronous steps: a map file read, a profile
 * icon load and a review request. Only the last callback fills the texts, stores the callbacks and
 * makes the box visible. Confirm and cancel tear down the preview, camera and props, hide the box,
 * and run their stored callback once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UserLevelPreviwBoxCtrl : BoxCtrl<UserLevelPreviwBoxCtrl>
{
	[SerializeField] private ProfileIcon	_profileIcon;
	[SerializeField] private Text			_levelTitle;	
	[SerializeField] private Text			_winLose;
	[SerializeField] private Text			_playCountInfo;
	[SerializeField] private Text			_reviewMarqueeText;
	[SerializeField] private GameObject		_heartEffect;
    public Text _spendHeartCountText;


    private System.Text.StringBuilder       _strBuilder = new System.Text.StringBuilder();


	private string			_reviewDesc;
	
	private int				_trophyCount;
    public Image _bgImage;
	
	private System.Action<int>			_confirmAction;
	private System.Action				_cancelAction;
	
	/// <summary>
	/// Awake sets _go, and it must be set before Show runs because Init hides the box through it.
	/// </summary>
	private GameObject		_go;


    private Vector3                 _initialDummyPos = new Vector3(-4f, 2.7f, 0.5f);
    public GameObject[] _trophyImg;

    private int endPoint;

	private System.Collections.Generic.List<GameObject> _dummyPropList = new System.Collections.Generic.List<GameObject>();

	
	private void Awake()
	{
		_instance = this;
		_go = gameObject;

	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		// Stopping by name works because the marquee is always started by name with
		// StartCoroutine("Marquee1").
		StopCoroutine("Marquee1");
		_reviewDesc = string.Empty;
	}
	
	private void OnDestroy()
	{
		_instance = null;
    }

    /// <summary>
    /// Leaves the box hidden and the preview camera off until the review callback in Show turns
    /// them on again. Also drops any text and trophy count left from an earlier showing.
    /// </summary>
    void Init()
    {
        _heartEffect.SetActive(false);
        _go.SetActive(false);
        GameManager.Instance.UserLevelPreviewCam().enabled = false;
        StopCoroutine("Marquee1");
        _reviewDesc = string.Empty;
        _trophyCount = 0;
    }

    public void Show(int mapkey, string imgURL, string mapURL, string nickname, string title, int win, int lose, int rating, string convertFileName, System.Action<int> confirmAction, System.Action cancelAction)	
	{
        Init();

        FileIO.Instance.readCustomLevelDataByURL(mapURL, convertFileName, (object mapData) =>
        {
            // A failed read shows an error message and the box stays hidden, since Init already
            // hid it and no later step runs.
            if (mapData == null)
            {
                MessageBoxCtrl.ShowMessage("file size error");
            }
            else
            {
                UserCustomLevelData levelData = (UserCustomLevelData)mapData;

                LevelCreater.Instance.CreatePreviewLevel(GameManager.Instance.GetProfilePrevObjParent(), levelData._levelData, ref _bgImage);

                this.CreatePreviewDummyList(LevelCreater.Instance.CreateDummy(levelData._levelData));

                _profileIcon.SetOtherProfileIcon(nickname, imgURL, () =>
                {
                    //리뷰 정보 요청
                    ServerRequest._instance.requestReviewList(mapkey, (object reviewList,int trophyCnt) =>
                    {
                        System.Collections.Generic.List<string> reviews = (System.Collections.Generic.List<string>)reviewList;

                        // Reviews are joined with no separator into the single string that the
                        // marquee types out.
                        _strBuilder.Length = 0;
                        for (int i = 0; i < reviews.Count; i++)
                        {
                            _strBuilder.Append(reviews[i]);
                        }
                        _reviewDesc = _strBuilder.ToString();
                        _trophyCount = trophyCnt;
                        SetTrophy();

                        // The preview camera comes on one second after the box opens. Confirm and
                        // cancel cancel this pending call so that a closed box cannot turn the
                        // camera back on.
                        Invoke("DelayPreviewCamOn", 1f);
                        //변경된 타이틀
                        _levelTitle.text = title;

                        _winLose.text = string.Format("{0}:{1}\n<color=red>{2}</color>:{3}", LocalizeTableManager.Instance.GetLocalize("ETC_SUCCESS"), win, LocalizeTableManager.Instance.GetLocalize("ETC_LOSER"), lose);

                        //모험정보
                        _playCountInfo.text = string.Format("{0}:{1}\n{2}:{3}", LocalizeTableManager.Instance.GetLocalize("USERMAP_LIST_003"), rating, LocalizeTableManager.Instance.GetLocalize("USERMAP_LIST_004"), win + lose);


                        _confirmAction = confirmAction;
                        _cancelAction = cancelAction;
                        _go.SetActive(true);

                        StartCoroutine("Marquee1");
                    });	
				});
			}
		});
	}

	private void DelayPreviewCamOn()
	{
		GameManager.Instance.UserLevelPreviewCam().enabled =true;
	}

    private void SetTrophy()
    {
        int i;
        // The first _trophyCount images are shown and the rest hidden. For example, a count of 2
        // with three images shows images 0 and 1 and hides image 2.
        for (i = 0; i < _trophyCount; i++)
        {
            _trophyImg[i].SetActive(true);
        }
        for (; i < _trophyImg.Length; i++)
        {
            _trophyImg[i].SetActive(false);
        }
    }

	private void CreatePreviewDummyList(System.Collections.Generic.List<GameObject> list)
	{
		_dummyPropList.Clear();
		
		// The first copy sits at _initialDummyPos. Each later copy is placed by
		// CalcNextDummyPropPos, which moves nowDummyPos on from the previous copy through its ref
		// parameter.
		Vector3 nowDummyPos = _initialDummyPos;

		if (list != null) 
		{
			if(0 < list.Count)
			{
				int i = 0;
				
				GameObject goItem = GameObject.Instantiate (list [0]);
				
				i++;

				goItem.transform.localScale = new Vector2 (0.5f, 0.5f);
				goItem.transform.localPosition = nowDummyPos;

				_dummyPropList.Add (goItem);

				goItem.layer = (int)E_CUSTOM_LAYER.PREV_OR_SHOWITEM;
				
				for (; i < list.Count; i++) 
				{
					goItem = GameObject.Instantiate (list [i]);
					
					goItem.transform.localScale = new Vector2 (0.5f, 0.5f);
					
					Vector3 newPos = Utility.Instance.CalcNextDummyPropPos(goItem, _dummyPropList[i-1], ref nowDummyPos);
					goItem.transform.localPosition = nowDummyPos;
					goItem.layer = (int)E_CUSTOM_LAYER.PREV_OR_SHOWITEM;
					
					_dummyPropList.Add (goItem);
				}
			}
		}
	}

	private void ClearDummyList()
	{
		for(int i=0; i<_dummyPropList.Count; i++)
		{
			Destroy (_dummyPropList[i]);
		}

		_dummyPropList.Clear ();
	}


	IEnumerator Marquee1()
	{
		string shownText=string.Empty;

		_reviewMarqueeText.text = shownText;

		endPoint = 0;

		int descLength = _reviewDesc.Length;

		yield return null;	
		
		while(true)
		{			
			// Each step reveals one more character every 0.15 seconds and wraps back to empty
			// after the full text. For "abc" it shows an empty string, then a, ab, abc, and then
			// empty again.
			if(endPoint > descLength)
				endPoint = 0;
			
			shownText = _reviewDesc.Substring(0, endPoint);

            _reviewMarqueeText.text = shownText;			
			
			yield return new WaitForSeconds(.15f);

			endPoint++;
		}
	}

	public void OnConfirm()
	{
        BGMCtrl.Instance.SetButtonSound();

		LevelCreater.Instance.ClearPreviewLevel();
		ClearDummyList();

		GameManager.Instance.UserLevelPreviewCam().enabled = false;
		CancelInvoke("DelayPreviewCamOn");
		_go.SetActive(false);
		// The callback is cleared before it runs, so a second confirm, or one fired from inside
		// the callback, does not call it again. It receives the trophy count from the review
		// response.
		System.Action<int> tempAction = _confirmAction;
		_confirmAction = null;
		if(tempAction != null)
			tempAction(_trophyCount);
	}

	public override void OnCancel ()
	{
		base.OnCancel ();

        BGMCtrl.Instance.SetButtonSound();
		
		LevelCreater.Instance.ClearPreviewLevel();
		ClearDummyList();
        GameManager.Instance.UserLevelPreviewCam().enabled = false;
		CancelInvoke("DelayPreviewCamOn");
		_go.SetActive(false);
		System.Action tempAction = _cancelAction;
		_cancelAction = null;
		if(tempAction != null)
			tempAction();
	}
	
	/// <summary>
	/// Awake on the new box registers it as _instance, so later calls reuse it. OnDestroy clears
	/// the registration, so the prefab is loaded again after the box is destroyed.
	/// </summary>
	public static void ShowMessage(int mapkey, string imgURL, string mapURL, string nickname, string title, int win, int lose, int rating, string convertFileName, System.Action<int> confirmAction, System.Action cancelAction)
	{
		if(_instance == null)
		{
			GameObject prefab = Resources.Load("UI/UserLevelPreviwBox", typeof(GameObject)) as GameObject;
			GameObject go = GameObject.Instantiate(prefab);
			go.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			
			UserLevelPreviwBoxCtrl comp = go.GetComponent<UserLevelPreviwBoxCtrl>();
			comp.Show(mapkey, imgURL, mapURL, nickname, title, win, lose, rating, convertFileName, confirmAction, cancelAction);
		}
		else
		{
			_instance.Show(mapkey, imgURL, mapURL, nickname, title, win, lose, rating, convertFileName, confirmAction, cancelAction);
		}
	}
}
