/*
 * Draws one inventory item slot from a PrefData record: localized name, frame sprite and item
 * image. SetData activates the slot and runs the three setters in turn, and each setter skips its
 * UI element when it is unassigned. SellItem lowers the record's count and redraws the slot, and
 * Clear hides the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemFrame : MonoBehaviour
{
    public Image _itemFrame;
    public Image _itemImage;
    public Text _nameText;
    public GameObject _newMark;

    public int _count;
    public PrefData _prefData;

    public void SetData(PrefData prefData)
    {
        _prefData = prefData;

        this.gameObject.SetActive(true);

        SetName();
        SetFrame();
        SetImage();
    }

    void SetName()
    {
        if(_nameText != null)
            _nameText.text = LocalizeTableManager.Instance.GetLocalize(_prefData.Index.ToString());
    }

    void SetFrame()
    {
        if(_itemFrame != null)
        {
            _itemFrame.enabled = true;
            _itemFrame.sprite = Utility.Instance.SetFrame(_prefData.Index, _prefData.Type);
        }
    }

    void SetImage()
    {
        if(_itemImage != null)
        {
            _itemImage.enabled = true;
            // Four specific indices take the vehicle sprites 0 to 3 in order. Every other item
            // uses its own sprite.
            if(_prefData.Index == 50310)
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[0];
            else if(_prefData.Index == 50311)
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[1];
            else if(_prefData.Index == 50312)
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[2];
            else if(_prefData.Index == 50313)
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[3];
            else
                _itemImage.sprite = _prefData.Sprite;

            // The image starts at 132x132. Only a sprite smaller than that in both width and
            // height is shown at its native size. For example, 64x64 stays 64x64, while 200x100 or
            // 100x200 stays at 132x132.
            _itemImage.rectTransform.sizeDelta = new Vector2(132, 132);

            if(_itemImage.rectTransform.sizeDelta.x > _itemImage.sprite.textureRect.width)
            {
                if(_itemImage.rectTransform.sizeDelta.y > _itemImage.sprite.textureRect.height)
                {
                    _itemImage.SetNativeSize();
                }
                else
                    _itemImage.rectTransform.sizeDelta = new Vector2(132, 132);
            }
            
        }
    }

    /// <summary>
    /// The count is decreased on the shared PrefData record itself, and the slot is then redrawn
    /// from it.
    /// </summary>
    public void SellItem(int count)
    {
        _prefData.DecreaseCount(count);
        SetData(_prefData);
    }

    public void Clear()
    {
        if(_itemFrame != null && _itemImage != null)
        {
            _itemImage.enabled = false;
        }

        this.gameObject.SetActive(false);
    }

}
