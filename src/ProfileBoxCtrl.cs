/*
 * Shows a profile from a Response145: the icon, today's comment, the last login text and up to
 * three map previews. Show blanks the frames and the preview level and blocks closing. Once the
 * icon has loaded, DelayCreateLevel waits 0.6 seconds and fills the frames one by one, waiting for
 * each to report done before it unblocks closing. Comment edits use a TouchScreenKeyboard polled
 * in Update. The profile image comes from the Android gallery, is scaled to 128x128, uploaded and
 * then read back.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProfileBoxCtrl : BoxCtrl<ProfileBoxCtrl>
{
	private GameObject _go;

	[SerializeField] private ProfileIcon _profileIcon;
	[SerializeField] private Text _todayComment;
	[SerializeField] private Text _currentlyLoginDate;
	[SerializeField] private List<UserMapFrame> _userMapFrame = new List<UserMapFrame>();

	private Response145 _response;
	private bool _isUserLevelScene;
	private string _currComment;
	private bool _isCanClose;
	
	private TouchScreenKeyboard _keyboard;
	private bool _isKeyboardOpen;

	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		StopCoroutine("DelayCreateLevel");
	}

	public void Show(Response145 response, bool isUserLevelScene)
	{
		// Blanks all three frames, so _userMapFrame must hold at least three entries.
		for (int i = 0; i < 3; i++)
		{
			_userMapFrame[i].SetData(null, 0, null);
		}

		_response = response;
		_isUserLevelScene = isUserLevelScene;

		LevelCreater.Instance.ClearPreviewLevel();
		
		_go.SetActive(true);

		_profileIcon.SetMyProfileIcon(()=>
		                              {
			// Preview creation starts only from the icon callback; until it finishes, _isCanClose
			// stays false.
			StartCoroutine("DelayCreateLevel");
		});

		_todayComment.text = response.TODAY;
		_currentlyLoginDate.text = string.Format(LocalizeTableManager.Instance.GetLocalize("PROFILE_004") + "{0}", response.LOGIN_TIME);
		
		_isCanClose = false;
	}

	private IEnumerator DelayCreateLevel()
	{
		yield return new WaitForSeconds(0.6f);

		var isCompleteConnection = false;
		for (int i = 0; i < 3; i++)
		{
			isCompleteConnection = false;

			// With a MAP of length 1, slot 0 loads the map with i + 20 = 20, and slots 1 and 2 are
			// blanked and count as done at once.
			if (i > _response.MAP.Length - 1)
			{
				_userMapFrame[i].SetData(null, 0, null);
				isCompleteConnection = true;
			}
			else
			{
				_userMapFrame[i].SetData(_response.MAP[i], i + 20, () =>
				                         {   
					isCompleteConnection = true;
				});
			}
			
			// Waits a frame at a time so that the maps load strictly one after another.
			while(isCompleteConnection == false)
			{
				yield return null;
			}
		}

		_isCanClose = true;
	}

	public void ChangeProfileImage()
	{
		GetImageFromGallery();
	}

	void Update()
	{
		// done is polled every frame; clearing _isKeyboardOpen straight away stops the same text
		// being sent on later frames.
		if (_keyboard != null && _isKeyboardOpen == true && _keyboard.done)
		{
			_currComment = _keyboard.text;

			ServerRequest._instance.requestAssignTodayComment(_currComment, (obj) =>
			                                                  {
				_todayComment.text = _currComment;
				_currComment = string.Empty;
				_isKeyboardOpen = false;
			});

			_isKeyboardOpen = false;
		}
	}

	public void ChangeComment()
	{
		if (_isKeyboardOpen == false)
		{
			// The keyboard opens with the current draft text, which is emptied once the server
			// accepts a comment.
			_keyboard = TouchScreenKeyboard.Open(_currComment, TouchScreenKeyboardType.Default, false, false, false, false, "Enter Name");
			_isKeyboardOpen = true;
		}
	}

	public override void OnCancel()
	{
		base.OnCancel();

		// base.OnCancel runs even when the close is refused because previews are still loading.
		if (_isCanClose == false)
			return;

		BGMCtrl.Instance.SetButtonSound();

		LevelCreater.Instance.ClearPreviewLevel();

		_go.SetActive(false);
	}

	public void GetImageFromGallery()
	{
		BGMCtrl.Instance.SetButtonSound();

		// The handler is added before the gallery opens and removed after the first result, so
		// each pick is handled once.
		SA_Singleton<AndroidCamera>.instance.OnImagePicked += OnImagePicked;
		SA_Singleton<AndroidCamera>.instance.GetImageFromGallery();
	}
	
	private void OnImagePicked(AndroidImagePickResult result)
	{
		D.Log("OnImagePicked");

		if (result.IsSucceeded)
		{
			var resizeTexture = Utility.Instance.ScaleTexture(result.Image, 128, 128);
			
			ServerRequest._instance.requestUploadUserImage(resizeTexture.EncodeToPNG(), 
			                                               (imageURL) => {
				// A URL ending in "abc.jpg" gives "abc.png", and "a.b.jpg" gives "a.png", since
				// only the text before the first dot is kept.
				var nameData = ((string)imageURL).Split('/');
				var fileName = nameData[nameData.Length - 1];
				var names = fileName.Split('.');
				var imageFileName = names[0] + ".png";

				FileIO.Instance.readUserImageByURL((string)imageURL, imageFileName, false, true, (texture) => {
					UserDataCtrl.Instance.setProfileURL((string)imageURL);
					_profileIcon.SetMyProfileIcon(null);
					BaseUI<MainMenuUI>.Instance.ProfileUpdate();
				});
			});
		}
		else
			MessageBoxCtrl.ShowMessage(LocalizeTableManager.Instance.GetLocalize("PROFILE_001"));

		SA_Singleton<AndroidCamera>.instance.OnImagePicked -= OnImagePicked;
	}

	// public method
	public static void ShowMessage(Response145 response, bool isUserLevelScene)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/ProfileBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();
			
			ProfileBoxCtrl box = createBox.GetComponent<ProfileBoxCtrl>();
			box.Show(response, isUserLevelScene);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(response, isUserLevelScene);
		}
	}

	public static void ShowMessage(Response145 response)
	{
		ShowMessage(response, false);
	}
}
