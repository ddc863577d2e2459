/*
 * Fills one row of the personal trophy ranking from a UserTrophy entry. SetData shows the row,
 * sets the rank badge, passes nickname and image URL to the profile icon, then writes trophy and
 * win/lose counts. Init hides the rank icons and texts and resets the profile icon, and the scroll
 * view calls it for slots with no entry. Ranks 1–3 light one of the first three icons; rank 4 and
 * up lights the fourth icon and writes the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyPersonalItemFrame : MonoBehaviour
{
    [Header("-Rank")]
	public GameObject[] _rankIcon;
	public Text _lowRankText;

	[Header("-Profile")]
	public ProfileIcon _profileIcon;

	[Header("-Trophy")]
	public Text _trophyCntText;

	[Header("-Win/Lose")]
	public Text _winCntText;
	public Text _loseCntText;

	public UserTrophy _userTrophy;

	public void Init(){
		for (int i=0;i<_rankIcon.Length;i++){
			_rankIcon[i].SetActive(false);
		}

		if(_lowRankText != null){
			_lowRankText.enabled = false;
		}

		_profileIcon.Init();

		if(_trophyCntText != null){
			_trophyCntText.enabled = false;
		}

		if(_winCntText != null){
			_winCntText.enabled = false;
		}

		if(_loseCntText != null){
			_loseCntText.enabled = false;
		}
	}

	public void SetDefault(){}

	public void SetData(UserTrophy userTrophy, int index){
		this.gameObject.SetActive(true);
		_userTrophy = userTrophy;

		SetRankIcon(index);
		_profileIcon.SetOtherProfileIcon(_userTrophy.NICKNAME, _userTrophy.IMG_URL, null);
		SetTrophyCount();
		SetWinLoseCount();
	}

	void SetRankIcon(int index){
		// A pooled row may still show an earlier row's number; only rank 4 and up turn it on.
		_lowRankText.enabled = false;
		// Rank 0 hides all icons; ranks 1–3 light icon index-1 only, e.g. rank 3 lights
		// _rankIcon[2]; the last branch needs at least four icons.
		if(index == 0){
			for(int i=0; i<_rankIcon.Length; i++){
				_rankIcon[i].SetActive(false);
			}
		}else if(index < 4){
			for(int i=0; i<_rankIcon.Length; i++){
				if(i == index - 1){
					_rankIcon[i].SetActive(true);
				}else{
					_rankIcon[i].SetActive(false);
				}
			}
		}else{
			_rankIcon[0].SetActive(false);
			_rankIcon[1].SetActive(false);
			_rankIcon[2].SetActive(false);
			_rankIcon[3].SetActive(true);

			_lowRankText.enabled = true;
			_lowRankText.text = index.ToString();
		}
	}

	void SetTrophyCount(){
		_trophyCntText.enabled = true;

		// A player with no wins and no losses, e.g. 0 + 0 = 0, gets a localized text in place of
		// the trophy count.
		if((_userTrophy.SUCCESS_COUNT + _userTrophy.FAIL_COUNT) < 1){
			_trophyCntText.text = LocalizeTableManager.Instance.GetLocalize("TROPY_CONTENT_004");
		}else{
			_trophyCntText.text = _userTrophy.TROPY_COUNT.ToString();
		}
	}

	void SetWinLoseCount(){
		_winCntText.enabled = true;
		_loseCntText.enabled = true;

		_winCntText.text = _userTrophy.SUCCESS_COUNT.ToString();
		_loseCntText.text = _userTrophy.FAIL_COUNT.ToString();
	}
}
