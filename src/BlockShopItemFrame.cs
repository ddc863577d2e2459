/*
 * Fills one shop slot from a PrefData: frame sprite, item image sized to fit, a cleared name text,
 * and a lock overlay shown while the item's world is not open. SetData activates the slot and
 * refreshes all of these; Clear and Init only hide it so a list can reuse the slot. The open check
 * casts the data's World number to BLOCKSHOPWORLD and asks UserDataCtrl about the matching
 * CURRWORLD value. When that world is closed, the check also writes the world's name into the lock
 * text.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlockShopItemFrame : MonoBehaviour
{
    public Image                    _itemFrame;
    [SerializeField] private Image  _itemImage;
    [SerializeField] private Text   _name;
    [SerializeField] private GameObject _lock;
	[SerializeField] private Text _lockText;

    public PrefData _prefData;

    public int Index
    {
        get
        {
            return _prefData.Index;
        }
    }

    /// <summary>
    /// Reading this property has a side effect: when the world is closed, it rewrites the lock
    /// text.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return this.CheckWorldOpen(this._prefData.World);
        }
    }

    public enum BLOCKSHOPWORLD
    {
        /// <summary>
        /// Values start at 1 so that World numbers 1 to 5 cast directly to these members. Any other
        /// number falls to the default case.
        /// </summary>
        RED=1,
        YELLOW,
        BLUE,
        GREEN,
		RAINBOW1
    }

    public void SetData(PrefData prefData)
    {
        base.gameObject.SetActive(true);
        _prefData = prefData;

        // With null data the slot is still made active, but it keeps whatever frame, image and
        // lock state it showed before.
        if (_prefData != null)
        {
            SetName();
            SetFrame();
            SetItemImage();

            if (!this.CheckWorldOpen(_prefData.World))
            {
                if (_lock != null)
                {
                    _lock.SetActive(true);
                }
            }
            else
            {
                if (_lock != null)
                {
                    _lock.SetActive(false);
                }
            }
        }
    }

	private bool CheckWorldOpen( int world)
	{
		switch((BLOCKSHOPWORLD)world)
		{
		case BLOCKSHOPWORLD.RED:
			if(UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.ONE))
			{
				return true;
			}
			else
			{
                if (this._lockText != null)
                    this._lockText.text = string.Format("<color=red><size=25>のんびり広場</size></color>");
				return false;
			}
		case BLOCKSHOPWORLD.YELLOW:
			if(UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.TWO))
			{
				return true;
			}
			else
			{
                if (this._lockText != null)
                    this._lockText.text = string.Format("<color=yellow><size=25>工具ワールド</size></color>");
				return false;
			}
		case BLOCKSHOPWORLD.BLUE:
			if(UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.THR))
			{
				return true;
			}
			else
			{
                if (this._lockText != null)
                    this._lockText.text = string.Format("<color=#1DD0FFFF><size=25>遊びの楽園</size></color>");
				return false;
			}
		case BLOCKSHOPWORLD.GREEN:
			if(UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.FOUR))
			{
				return true;
			}
			else
			{
                if (this._lockText != null)
                    this._lockText.text = string.Format("<color=#00D900FF><size=25>青い海</size></color>");
				return false;
			}
		case BLOCKSHOPWORLD.RAINBOW1:
			if(UserDataCtrl.Instance.IsOpenWorld(CURRWORLD.FIVE))
			{
				return true;
			}
			else
			{
                if (this._lockText != null)
                    this._lockText.text = string.Format("<color=red><size=25>ハロウィーン</size></color>");
                return false;
			}
		// Unknown world numbers count as closed and leave the lock text unchanged.
		default:
			return false;
		}
	}

    void SetName()
    {
        if (_name != null)
        {
            _name.text = null;
        }
    }

    void SetFrame()
    {
        if (_itemFrame != null)
        {
            _itemFrame.enabled = true;
            _itemFrame.sprite = Utility.Instance.SetFrame(_prefData.Index, _prefData.Type);
        }
    }

    public void SetItemImage()
    {
        if (_itemImage != null)
        {
            _itemImage.enabled = true;
            // Indexes 50310 to 50313 take the first four vehicle sprites, in order, instead of the
            // data's own sprite.
            if (_prefData.Index == 50310)
            {
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[0];
            }
            else if (_prefData.Index == 50311)
            {
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[1];
            }
            else if (_prefData.Index == 50312)
            {
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[2];
            }
            else if (_prefData.Index == 50313)
            {
                _itemImage.sprite = SpriteResources.Instance._vehicleSprite[3];
            }
            else
            {
                _itemImage.sprite = _prefData.Sprite;
            }


            // The image starts at 138 by 138. A sprite smaller than that in both width and height
            // is shown at native size so it is not stretched; any other sprite keeps 138 by 138.
            // For example, a 100 by 120 sprite ends at 100 by 120, while a 200 by 100 sprite stays
            // at 138 by 138.
            _itemImage.rectTransform.sizeDelta = new Vector2(138f, 138f);

            if (_itemImage.rectTransform.sizeDelta.x > _itemImage.sprite.textureRect.width)
            {
                if (_itemImage.rectTransform.sizeDelta.y > _itemImage.sprite.textureRect.height)
                {
                    _itemImage.SetNativeSize();
                }
                else
                {
                    _itemImage.rectTransform.sizeDelta = new Vector2(138f, 138f);
                } 
            }
        }
    }

    public void Clear()
    {
        base.gameObject.SetActive(false);
    }

    public void Init()
    {
        base.gameObject.SetActive(false);
    }
        
}
