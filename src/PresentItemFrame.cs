/*
 * Fills one gift row from a PresentData. SetData activates the row, looks up the PrefData for the
 * gift's item index, then shows one profile block chosen by mail type, the matching reward block
 * and the title. Each nested set switches only its own GameObject, so reusing a row means calling
 * SetData again. Clear just deactivates the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PresentItemFrame : MonoBehaviour {
	//생성자 프로필
	[Serializable]
	public class ProfileSet {
		public GameObject _go;
		public ProfileIcon _icon;

		public void Set(){
			if(_go != null){
				_go.SetActive(true);
			}
		}

		/// <summary>
		/// An empty image URL resets the icon, because rows are reused and it could still show an
		/// earlier gift's icon.
		/// </summary>
		public void Set(string nickname, string imgURL){
			if(_go != null){
				_go.SetActive(true);
			}

			if(!string.IsNullOrEmpty(imgURL)){
				_icon.SetOtherProfileIcon(nickname, imgURL, null);
			} else {
				_icon.Init();
			}

		}

		public void Hide(){
			if(_go != null){
				_go.SetActive(false);
			}
		}
	}

	//보상
	[Serializable]
	public class RewardSet {
		public GameObject _go;
		public Image _itemImg;
		public Text _countText;

		public void Set(Sprite sprite, int count){
			if(_go != null){
				_go.SetActive(true);
			}

			if(_itemImg != null){
				_itemImg.sprite = sprite;
			}

			if(_countText != null){
				_countText.text = count.ToString();
			}
		}

		public void Set(int count){
			if(_go != null){
				_go.SetActive(true);
			}

			if(_countText != null){
				_countText.text = count.ToString();
			}
		}

		public void Hide(){
			if(_go != null){
				_go.SetActive(false);
			}
		}
	}

	public List<ProfileSet> _profileSet;
	public List<RewardSet> _rewardSet;

	public Image 				_itemImage;
	public Text 				_descText;
	public PrefData _prefData;
	public PresentData _mailData; 

	private Action<object> _getGiftAction;

	public void SetData(PresentData mailData){
		gameObject.SetActive(true);

		_mailData = mailData;
		_prefData = PrefResources.Instance.GetPrefData(_mailData.ITEM_INDEX);
		//프로필 세팅
		switch(mailData.MAIL_TYPE){//private.etc [타입은 0 ~ 4까지 존재]
		case 0: //private
		case 2: //etc
			SetProfile(0);
			break;
		case 1: // purches
			SetProfile(1);
			break;
		case 3: //ranking
		case 4: //new user
			SetProfile(2);
			break;
		}
		SetReward();
		SetDesc();
	}

	/// <summary>
	/// Shows the set at position index and hides every other one. Only slot 0 is filled with the
	/// sender's nickname and image; slots 1 and 2 are just switched on.
	/// </summary>
	private void SetProfile(int index){
		switch(index){
		case 0:
			for(int i = 0; i < _profileSet.Count; i++){
				if(i == index){
					_profileSet[i].Set(_mailData.NICKNAME, _mailData.IMG_URL);
				} else {
					_profileSet[i].Hide();
				}
			}
			break;
		case 1:
		case 2:
			for(int i = 0; i < _profileSet.Count; i++){
				if(i == index){
					_profileSet[i].Set();
				} else {
					_profileSet[i].Hide();
				}
			}
			break;
		}
	}

	private void SetReward(){
		// Mail type 1 always uses the last reward set, with the count only, whatever REWARD_TYPE
		// holds. Otherwise REWARD_TYPE picks the set: with a value of 2, set 2 shows the count and
		// every other set is hidden. Item rewards also put the PrefData sprite in that set.
		if(_mailData.MAIL_TYPE == 1){
			for(int i = 0; i < _rewardSet.Count; i++){
				if(i == _rewardSet.Count - 1){
					_rewardSet[i].Set(_mailData.COUNT);
				} else {
					_rewardSet[i].Hide();
				}
			}
		}else if(_mailData.GetRewardType() == ERewardType.ITEM){
			Sprite sprite = null;
				sprite = _prefData.Sprite;
			for(int i = 0; i < _rewardSet.Count; i++){
				
				if(i == _mailData.REWARD_TYPE){
					_rewardSet[i].Set(sprite, _mailData.COUNT);
				} else {
					_rewardSet[i].Hide();
				}
			}
		} else {
			for(int i = 0; i < _rewardSet.Count; i++){
				
				if(i == _mailData.REWARD_TYPE){
					_rewardSet[i].Set(_mailData.COUNT);
				} else {
					_rewardSet[i].Hide();
				}
			}
		}
	}

	private void SetDesc(){
		if(_descText != null){
			_descText.enabled = true;
			_descText.text = string.Format("{0}", _mailData.TITLE);
		}
	}

	public void Clear()
	{
		gameObject.SetActive(false);
	}
}
