/*
 * Displays one PrefData as a row. SetData stores the data, activates the object and sets the
 * image. When a name label is assigned, it also fills that label with the localized text keyed by
 * the data's Index. Clear disables the image and deactivates the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewItemFrame : MonoBehaviour {
	public Image 				_itemImage;
	public Text 				_nameText;
	public PrefData _prefData;

	public void SetData(PrefData prefData){
		_prefData = prefData;
		gameObject.SetActive(true);
		SetImage();

		if(_nameText != null){
			_nameText.text = LocalizeTableManager.Instance.GetLocalize(_prefData.Index.ToString());
		}
	}

	private void SetImage()
	{
		if(_itemImage != null){
			_itemImage.enabled = true;
			// Four specific Index values take slots 0 to 3 of the shared vehicle sprite array, in
			// that order; every other index uses the sprite stored on its own PrefData.
			if(_prefData.Index == 50310){
				_itemImage.sprite = SpriteResources.Instance._vehicleSprite[0];
			}else if(_prefData.Index == 50311){
				_itemImage.sprite = SpriteResources.Instance._vehicleSprite[1];
			}else if(_prefData.Index == 50312){
				_itemImage.sprite = SpriteResources.Instance._vehicleSprite[2];
			}else if(_prefData.Index == 50313){
				_itemImage.sprite = SpriteResources.Instance._vehicleSprite[3];
			}else{
				_itemImage.sprite = _prefData.Sprite;
			}
		}
	}

	/// <summary>
	/// 상점 아이템 프레임 속성 정보 제거 
	/// </summary>
	public void Clear()
	{
		if(_itemImage != null){
			_itemImage.enabled = false;
		}
		gameObject.SetActive(false);
	}
}
