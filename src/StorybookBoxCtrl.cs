/*
 * Shows a story page inside the box and plays a drop-down animation; the fireworks and the text
 * appear only for a story result. Closing swaps in the pull-up controller, waits 0.5 seconds and
 * hides the box. It then runs the combined cancel delegate once, which also destroys each page
 * instantiated since the last close.
 */
using UnityEngine;
using System.Collections;

public class StorybookBoxCtrl : BoxCtrl<StorybookBoxCtrl> 
{
	private System.Action _cancelAction;

	private GameObject _go;

	[SerializeField] private GameObject _box;
	[SerializeField] private GameObject _getText;
	[SerializeField] private GameObject _firework;

	[SerializeField] private Animator _animator;
	[SerializeField] private RuntimeAnimatorController _dropDownAniController;
	[SerializeField] private RuntimeAnimatorController _pullUpAniController;

	void Awake()
	{
		_instance = this;
		_go = gameObject;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Show is private, so ShowStorypage is the only way in.
	/// </summary>
	void Show(int pageIndex, bool isStoryResult, System.Action confirmAction, System.Action cancelAction)
	{
		_firework.SetActive(isStoryResult);
		_getText.SetActive(isStoryResult);

		// Page 3 loads "prefabs/Storybook/page_3".
		var pagePrefab = Resources.Load(string.Format("prefabs/Storybook/page_{0}", pageIndex), typeof(GameObject)) as GameObject;
		var page = GameObject.Instantiate(pagePrefab);

		page.transform.SetParent(_box.transform, false);
		page.transform.SetAsLastSibling();

		_go.SetActive(true);

		// Adding the destroy step after the caller's action means the page is removed after that
		// action runs.
		cancelAction += () =>
		{
			Destroy(page);
		};

		// A Show before the previous close adds to the stored delegate, so the close destroys every
		// page and runs every caller's cancel.
		_cancelAction += cancelAction;

		// Each state lives in its own controller, so the controller is swapped before Play.
		_animator.runtimeAnimatorController = _dropDownAniController;
		_animator.Play("JP_game_story_start");
	}
	
	public override void OnCancel()
	{
		base.OnCancel();
		BGMCtrl.Instance.SetButtonSound();

		StartCoroutine("PullUpDirection");
	}

	IEnumerator PullUpDirection()
	{
		_animator.runtimeAnimatorController = _pullUpAniController;
		_animator.Play("JP_game_story_finish");

		// Waiting lets the pull-up animation play before the box is hidden.
		yield return new WaitForSeconds(0.5f);

		_go.SetActive(false);

		if (_cancelAction != null) {
			System.Action tempAction = _cancelAction;
			_cancelAction = null;
			
			tempAction ();
		}	
	}

	// public method
	public static void ShowStorypage(int page, bool isStoryResult, System.Action confirmAction, System.Action cancelAction)
	{
		if (_instance == null)
		{
			GameObject prefabBox = Resources.Load("UI/StorybookBox", typeof(GameObject)) as GameObject;
			GameObject createBox = GameObject.Instantiate(prefabBox);
			
			createBox.transform.SetParent(GameManager.Instance.GetMainCanvas(), false);
			createBox.transform.SetAsLastSibling();	
			
			StorybookBoxCtrl box = createBox.GetComponent<StorybookBoxCtrl>();
			box.Show(page, isStoryResult, confirmAction, cancelAction);
		}
		else
		{
			_instance._go.transform.SetAsLastSibling();
			_instance.Show(page, isStoryResult, confirmAction, cancelAction);
		}	
	}
}
