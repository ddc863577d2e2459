/*
 * Fills one row of the nation trophy ranking from a NationTrophy entry. SetData shows the row,
 * then either falls back to SetDefault when the entry is null, or sets the rank badge, nation
 * code, trophy count and win/lose counts in turn. Init hides the rank icons and texts, and the
 * scroll view calls it for slots past the end of its list. For ranks 1–3, SetRankIcon lights one
 * of the first three icons; from rank 4 on, it lights the fourth icon and writes the rank as a
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyNationItemFrame : MonoBehaviour
{
    [Header("-Rank")]
	public GameObject[] _rankIcon;
	public Text _lowRankText;

	[Header("-Comment")]
	public Text _currNationCodeText;
	public Image _currNationIconImage;

	[Header("-Trophy")]
	public Text _trophyCntText;

	[Header("-Win/Lose")]
	public Text _winCntText;
	public Text _loseCntText;

	NationTrophy _nationTrophy;

	public void Init(){
		for (int i=0;i<_rankIcon.Length;i++){
			_rankIcon[i].SetActive(false);
		}

		if(_lowRankText != null){
			_lowRankText.enabled = false;
		}

		if(_currNationCodeText != null){
			_currNationCodeText.enabled = false;
		}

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

	/// <summary>
	/// Used for a null entry: shows the local nation from GameManager and puts a localized text in
	/// the trophy field in place of a count, while rank and win/lose stay hidden by Init.
	/// </summary>
	public void SetDefault(){
		Init();

		_currNationCodeText.enabled = true;
		_currNationIconImage.enabled = true;
		_currNationCodeText.text = GameManager.Instance.nation;

		_trophyCntText.enabled = true;
		_trophyCntText.text = LocalizeTableManager.Instance.GetLocalize("TROPY_CONTENT_004");
	}

	public void SetData(NationTrophy nationTrophy, int index){
		this.gameObject.SetActive(true);
		_nationTrophy = nationTrophy;

		if(_nationTrophy == null){
			SetDefault();
			return;
		}

		SetRankIcon(index);
		SetNation();
		SetTrophyCount();
		SetWinLoseCount();
	}

	void SetRankIcon(int index){
		// A pooled row may still show an earlier row's number; only rank 4 and up turn it on.
		_lowRankText.enabled = false;
		// Rank 0 hides every icon; ranks 1–3 light icon index-1 only, e.g. rank 2 lights
		// _rankIcon[1]; the last branch needs at least four icons in the array.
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

	void SetNation(){
		_currNationCodeText.enabled = true;
		_currNationIconImage.enabled = true;
		// The nation code is shown upper-cased.
		_currNationCodeText.text = _nationTrophy.NARA.ToUpper();
	}

	void SetTrophyCount(){
		_trophyCntText.enabled = true;
		_trophyCntText.text = _nationTrophy.TROPY_COUNT.ToString();
	}

	void SetWinLoseCount(){
		_winCntText.enabled = true;
		_loseCntText.enabled = true;

		_winCntText.text = _nationTrophy.SUCCESS_COUNT.ToString();
		_loseCntText.text = _nationTrophy.FAIL_COUNT.ToString();
	}
}
