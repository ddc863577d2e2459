/*
 * Switches between in-game and lobby currency panels, and refreshes heart and trophy labels every
 * frame from UserDataCtrl, writing text only when a value changed. GetPresent chains a gift ad, a
 * server present request and a user-data refresh. The present label logic runs a per-second
 * countdown coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameCurrencyInfo : MonoBehaviour {

	[SerializeField] private GameObject _userIngameGO;
	[SerializeField] private GameObject _userLobbyGO;
	[SerializeField] private UnityEngine.UI.Text _currHeart;
	[SerializeField] private UnityEngine.UI.Text _currIngameTrophy;
	[SerializeField] private UnityEngine.UI.Text _currUserLobbyHeart;
	[SerializeField] private UnityEngine.UI.Text _currUserLobbyTrophy;
	[SerializeField] private UnityEngine.UI.Text _currPresentTime;
	[SerializeField] private GameObject _presentBtn;
	[SerializeField] private UnityEngine.UI.Text _presentNewMark;
	/// <summary>
	/// Starting the cached counts at int.MaxValue makes the first comparison differ, so the labels
	/// are written on the first frame.
	/// </summary>
	private int _heartCount = int.MaxValue;
	private int _trophyCount = int.MaxValue;
	private int _heartRemainTime = int.MaxValue;
	private int _presentRemainTime = int.MaxValue;
	private int _freeHeart1RemainTime = int.MaxValue;

	public void OnUserIngameGO() {
		_userIngameGO.SetActive(true);
		_userLobbyGO.SetActive(false);
	}

	public void HideGameCurrecyInfo() {
		print("dd");
		_userIngameGO.SetActive(false);
		_userLobbyGO.SetActive(false);
	}

	public void OnUserLobbyGO() {
		_userIngameGO.SetActive(false);
		_userLobbyGO.SetActive(true);
	}

	public void GetPresent() {
		// Nothing happens while the present timer is still running.
		if(UserDataCtrl.Instance.GetPresentRemainTime() > 0) {
			return;
		}
		// Each step runs inside the previous callback. The reward is shown only if the server
		// returns one, and the refresh result is ignored.
		UnityAdsManager.ShowAds(UnityAdsManager.ADREWARD.GIFT, new System.Action(() => {
			ServerRequest._instance.requestGetPresent(new System.Action<object>((reward) => {
				Reward BoxReward = (Reward)reward;
				if(BoxReward != null) {
					BoxReward.ShowGUI();
				}
				ServerRequest._instance.requestRefreshUserData(new System.Action<object>((obj2) => {

				}));
			}));
		}));
	}

	void Update() {
		RefreshInfo();
	}

	private void RefreshInfo() {
		setLabelHeart();
		setLabelTrophy();
	}

	private void setLabelHeart() {
		// Comparing against the cached value avoids rewriting the text every frame.
		if(_heartCount == UserDataCtrl.Instance.GetHeart()) {
			return;
		}
		_heartCount = UserDataCtrl.Instance.GetHeart();
		if(_currHeart != null) {
			// "N00" is the number format with zero decimals, so 12345 becomes "12,345" under an
			// English culture.
			_currHeart.text = string.Format("{0}", UserDataCtrl.Instance.GetHeart().ToString("N00"));
		}
		if (_currUserLobbyHeart != null) {
			_currUserLobbyHeart.text = string.Format ("{0}", UserDataCtrl.Instance.GetHeart().ToString("N00"));
		}
	}

	private void setLabelTrophy() {
		if(_trophyCount != UserDataCtrl.Instance.GetTrophy()) {
			_trophyCount = UserDataCtrl.Instance.GetTrophy();
			if(_currIngameTrophy != null) {
				_currIngameTrophy.text = string.Format("{0}", UserDataCtrl.Instance.GetTrophy().ToString("N00"));
			}
			if(_currUserLobbyTrophy != null) {
				_currUserLobbyTrophy.text = string.Format("{0}", UserDataCtrl.Instance.GetTrophy().ToString("N00"));
			}
		}
	}

	private void setLabelPresent() {
		if(_currPresentTime == null || _presentNewMark == null) {
			return;
		}
		// Returns early when the remaining time equals the cached value.
		if(_presentRemainTime == UserDataCtrl.Instance.GetPresentRemainTime()) {
			return;
		}
		// Stopping first keeps a single countdown coroutine running.
		StopCoroutine("updatePresentTime");
		if(UserDataCtrl.Instance.GetPresentRemainTime() > 0 ) {
			_presentNewMark.gameObject.SetActive(false);
			StartCoroutine("updatePresentTime");
		} else {
			_presentNewMark.gameObject.SetActive(true);
			_currPresentTime.text = LocalizeTableManager.Instance.GetLocalize("ETC_GET");
		}
	}

	private IEnumerator updatePresentTime() {
		while(UserDataCtrl.Instance.GetPresentRemainTime() > 0) {
			// Seconds become mm:ss, so 125 gives "02:05". Hours are dropped, so 3725 also gives
			// "02:05".
			System.TimeSpan pastTimeSpan = new System.TimeSpan(0, 0, UserDataCtrl.Instance.GetPresentRemainTime());
			_currPresentTime.text = string.Format("{0}:{1}", pastTimeSpan.Minutes.ToString("D02"), pastTimeSpan.Seconds.ToString("D02"));
			yield return new WaitForSeconds(1);
		}
		// Once the timer reaches zero, a fixed text replaces the countdown.
		_currPresentTime.text = string.Format("{0}", "Get!!");
	}

	public void ShowPresent() {
		if(_presentBtn != null) {
			_presentBtn.SetActive(true);
		}
	}

	public void HidePresent() {
		if(_presentBtn != null) {
			_presentBtn.SetActive(false);
		}
	}
}
