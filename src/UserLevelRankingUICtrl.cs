/*
 * Runs the browser of user-made levels and a remaining-time label. Each sort method requests the
 * map list with a sort type (or search text), then in its callback reads the returned object as
 * remaining seconds, starts a clock-based countdown and rebuilds the scroll view from
 * UserDataCtrl's map list. RemainTimeUpdate lowers _currRemainTime against a fixed end time, while
 * Update calls setLabelRemainTime every frame to write that value into the label.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;

public class UserLevelRankingUICtrl : MonoBehaviour {
	public GameObject	_go;
	public VerticalScrollView _levelListScrollView;
	public Text _currRemainTimeText; 
	public GameObject _weeklyRewardPopup;

	private int _currRemainTime;
	private string hourFormat;
	
	/// <summary>
	/// Formats for the hour field: three digits once total hours reach 100, otherwise two.
	/// </summary>
	private string d03 = "D03";
	private string d02 = "D02";

	public void Show () {
		SortByNew ();
		_go.SetActive(true);
	}

	public void Hide () {
		_go.SetActive(false);
	}

	public void ShowWeeklyRewardPopup()
	{
		GameManager.Instance.PushPopupBox(_weeklyRewardPopup , HideWeeklyRewardPopup);
		GameManager.Instance.SetBackEventByCurrDepth(HideWeeklyRewardPopup);
		_weeklyRewardPopup.SetActive(true);
	}

	public void HideWeeklyRewardPopup(){
		GameManager.Instance.PopPopupBox();
		BGMCtrl.Instance.SetButtonSound();
		_weeklyRewardPopup.SetActive(false);
	}

	/// <summary>
	/// Passed true by the rating and count sorts and false by the others.
	/// </summary>
	public void SetUserLevelListUI(bool isShowIcon)
	{
		_levelListScrollView.SetData( UserDataCtrl.Instance._userMapList , isShowIcon);
		_levelListScrollView.Init ();
	}

	public void SortByRating()
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
				(int)eUSerLevelSortType.RATING, 
				null, 
		delegate(object obj) {		
			// Unboxing cast: the callback must pass a boxed int, or this throws
			// InvalidCastException.
			_currRemainTime = (int)obj;
			checkRemainTime();		
			SetUserLevelListUI (true);
		});
	}

	public void SortByCount()
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
			(int)eUSerLevelSortType.COUNT, 
			null, 
		delegate(object obj) {		
			_currRemainTime = (int)obj;
			checkRemainTime();		
			SetUserLevelListUI (true);
		});
	}

	public void SortByNew()
	{
		SortByNew(null);
	}

	/// <summary>
	/// The optional complete callback runs only after the list has been rebuilt; a null one is
	/// skipped.
	/// </summary>
	public void SortByNew(Action complete)
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
			(int)eUSerLevelSortType.NEW, 
			null, 
		delegate(object obj) {	
			_currRemainTime = (int)obj;
			checkRemainTime();		
			SetUserLevelListUI (false);
			
			if(complete != null)
			{
				complete();
			}
		});
	}

	public void SortByName(Text searchName)
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
			(int)eUSerLevelSortType.INPUT_SEARCH, 
			searchName.text,
			delegate(object obj) {	
			_currRemainTime = (int)obj;
			checkRemainTime();	
			// The search text has already been sent with the request, so the field is cleared only
			// once results arrive.
			searchName.text = string.Empty;
			SetUserLevelListUI (false);
		});
	}

	public void SortByMyMap()
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
			(int)eUSerLevelSortType.MY, 
			null,
		delegate(object obj) {
			_currRemainTime = (int)obj;
			checkRemainTime();	
			SetUserLevelListUI (false);
		});
	}

	public void SortByRandom()
	{
		BGMCtrl.Instance.SetButtonSound();

		ServerRequest._instance.requestUserMapList(
			(int)eUSerLevelSortType.RANDOM, 
			null,
			delegate(object obj) {	
			_currRemainTime = (int)obj;
			checkRemainTime();	
			SetUserLevelListUI (false);
		});
	}

	void Update()
	{
		setLabelRemainTime ();
	}

	void setLabelRemainTime()
	{
		if(_currRemainTimeText != null)
		{
			// Stopping first keeps only one label coroutine alive; because Update calls this every
			// frame, updateRemainTime restarts each frame and writes the label once, at its first
			// step, before yielding.
			StopCoroutine("updateRemainTime");

			if(_currRemainTime > 0)
			{
				StartCoroutine("updateRemainTime");
			}
			else
			{
				// Reached when the countdown is at zero, since checkRemainTime stores zero for any
				// non-positive value, so the label reads 00:00:00.
				TimeSpan remainTimeSpan = new TimeSpan(0 , 0 ,_currRemainTime);

				// Hours are totalled across days: 360000 seconds is 4 days 4 hours, 100 hours, so
				// D03 is used; 3599 seconds gives 00, 59, 59.
				if(remainTimeSpan.Days * 24 + remainTimeSpan.Hours >= 100)
				{
					hourFormat = d03;
				}
				else
				{
					hourFormat = d02;
				}

				_currRemainTimeText.text = string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME") , 
				(remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat), 
				remainTimeSpan.Minutes.ToString("D02"),
				                                                 remainTimeSpan.Seconds.ToString("D02"));
			}
		}
	}

	IEnumerator updateRemainTime()
	{
		TimeSpan remainTimeSpan;

		while(_currRemainTime > 0)
		{
			remainTimeSpan = new TimeSpan(0 , 0 ,_currRemainTime);

			if(remainTimeSpan.Days * 24 + remainTimeSpan.Hours >= 100)
			{
				hourFormat = d03;
			}
			else
			{
				hourFormat = d02;
			}

			_currRemainTimeText.text = string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME") , 
			(remainTimeSpan.Days * 24 + remainTimeSpan.Hours).ToString(hourFormat),
			remainTimeSpan.Minutes.ToString("D02"),
			remainTimeSpan.Seconds.ToString("D02"));

			yield return new WaitForSeconds(1);
		}
	}

	void checkRemainTime()
	{
		D.Log ("checkRemainTime");
		// Stopping by name lets a new server response replace a running countdown instead of
		// running two.
		StopCoroutine ("RemainTimeUpdate");

		if(_currRemainTime <= 0)
		{
			_currRemainTime = 0;
			return;
		}

		StartCoroutine("RemainTimeUpdate");
	}

	IEnumerator RemainTimeUpdate()
	{
		// The end time is fixed once from the clock, so the countdown follows real elapsed time
		// rather than counting one-second waits.
		TimeSpan remainTimeSpan = new TimeSpan(0 , 0 ,_currRemainTime);
		DateTime endTime = UserDataCtrl.DateTime.Now + remainTimeSpan;

		while(UserDataCtrl.DateTime.Now < endTime)
		{
			yield return new WaitForSeconds(1);
			// Truncation to whole seconds can hit zero slightly before the end time; the loop then
			// exits once the clock passes it. A late tick past the end time stores zero, not less.
			_currRemainTime = Math.Max(0, (int)(endTime - UserDataCtrl.DateTime.Now).TotalSeconds);
		}
	}
}
