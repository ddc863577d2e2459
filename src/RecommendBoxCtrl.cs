/*
 * Shows recommended user levels from a Response151, with one profile icon and one map frame per
 * slot. Show hides the camera object and every RawImage that Awake collected, then blocks closing.
 * DelayCreateLevel goes through the slots in order: it sets each icon, fills the matching frame
 * from the icon callback and waits for the frame to report done. When every slot is done, the
 * camera and images come back and closing and the submit buttons start working. A submit closes
 * the box and opens the user-level scene with the chosen map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class RecommendBoxCtrl : BoxCtrl<RecommendBoxCtrl>
{
	private GameObject _go;

	[SerializeField] private GameObject _camGO;

	[SerializeField] private List<ProfileIcon> _profileIcon = new List<ProfileIcon>();
	[SerializeField] private List<UserMapFrame> _userMapFrame = new List<UserMapFrame>();

	private UserMapListData[] _currRecUserMapList;
	private RawImage[] _currRawImages;
	private bool _isCanClose;

	void Awake()
	{
		_instance = this;
		_go = gameObject;

		// The RawImages are gathered once, here, and Show and DelayCreateLevel toggle only this
		// set.
		_currRawImages = _go.GetComponentsInChildren<RawImage>();
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void Show(Response151 response)
	{
		_currRecUserMapList = response.MAP;

		_camGO.SetActive(false);
		for (int i = 0; i < _currRawImages.Length; i++)
		{
			_currRawImages[i].enabled = false;
		}

		_go.SetActive(true);

		_isCanClose = false;

		StartCoroutine(DelayCreateLevel(response));
	}

	private IEnumerator DelayCreateLevel(Response151 response)
	{
		var isCompleteConnection = false;

		// The number of slots follows _profileIcon, not MAP; a slot past the end of MAP gets a
		// null name and a null URL.
		for (int i = 0; i < _profileIcon.Count; i++)
		{
			isCompleteConnection = false;

			// An icon past the end of MAP is left blank and its frame is cleared in the callback.
			_profileIcon[i].SetOtherProfileIcon(i < response.MAP.Length ? response.MAP[i].NICKNAME : null, i < response.MAP.Length ? response.MAP[i].IMG_URL : null, ()=>
			                                   {
				if (i > response.MAP.Length - 1)
				{
					_userMapFrame[i].SetRecommendData(null, 0, null);
					isCompleteConnection = true;	
				}
				else
				{
					_userMapFrame[i].SetRecommendData(response.MAP[i], i + 20, () =>
					                         {   
						isCompleteConnection = true;
					});	
				}
			});

			// If a slot's icon or frame callback never runs, the loop stops here and the box stays
			// unclosable.
			while(isCompleteConnection == false)
			{
				yield return null;
			}
		}

		_camGO.SetActive(true);
		for (int i = 0; i < _currRawImages.Length; i++)
		{
			_currRawImages[i].enabled = true;
		}

		_isCanClose = true;
	}

	public void OnSubmitLevel1()
	{
		// While previews are loading the box cannot close, so no level is opened either.
		if (_isCanClose == false)
			return;
		// OnCancel hides the box and clears the preview level before the scene change; this needs
		// MAP to have at least one entry.
		OnCancel();
		SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, () =>
		                                 {
			SceneCtrl<UserLevelSceneCtrl>.Instance.OnPreviewSubmitLevel(_currRecUserMapList[0]);
		});
	}

	public void OnSubmitLevel2()
	{
		if (_isCanClose == false)
			return;
		OnCancel();
		SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, () =>
		                                 {
			// Reads the second stored map, so MAP needs at least two entries.
			SceneCtrl<UserLevelSceneCtrl>.Instance.OnPreviewSubmitLevel(_currRecUserMapList[1]);
		});
	}

	public void OnSubmitLevel3()
	{
		if (_isCanClose == false)
			return;
		OnCancel();
		SceneMoveCtrl.Instance.GotoScene(GameScene.USERLEVEL, () =>
		                                 {
			// Reads the third stored map, so MAP needs at least three entries.
			SceneCtrl<UserLevelSceneCtrl>.Instance.OnPreviewSubmitLevel(_currRecUserMapList[2]);
		});
	}

	public override void OnCancel()
	{
		base.OnCancel();

		if (_isCanClose == false)
			return;

		BGMCtrl.Instance.SetButtonSound();

		LevelCreater.Instance.ClearPreviewLevel();
		
		_go.SetActive(false);
	}

	// public method
	public static void ShowMessage(Response151 response)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/RecommendLevelBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();

			var box = createBox.GetComponent<RecommendBoxCtrl>();
			box.Show(response);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(response);
		}
	}

	/// <summary>
	/// Closing from outside is refused in the same way while previews are still loading.
	/// </summary>
	public static void HideBox()
	{
		if (_instance != null)
			_instance.OnCancel();
	}
}
