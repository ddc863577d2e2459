/*
 * Hands sprites assigned in the Inspector to other UI code through small getters, reached through
 * a scene instance found on first use. Theme popup arrays are indexed by the world index that
 * Utility computes. Each store list keeps an enabled sprite in slot 0 and a disabled one in slot
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;
public class SpriteResources : MonoBehaviour
{
    private static SpriteResources _instance;
    /// <summary>
    /// Searched for in the scene on first use and cached, and stays null while no SpriteResources
    /// exists.
    /// </summary>
    public static SpriteResources Instance
    {
        get
        {
            if (_instance == null)
                return _instance = FindObjectOfType(typeof(SpriteResources)) as SpriteResources;
            return _instance;
        }
    }

    #region About Ending Bird Reward
    [SerializeField]
    private Sprite _giftBox;

    public Sprite GetBirdRewardSprite()
    {
        return _giftBox;
    }

    [SerializeField]
    private Sprite _heart;
    #endregion

    #region Popup
    [SerializeField]
    private Sprite _defaultUserImage;

    public Sprite GetDefaultUserImage()
    {
        return _defaultUserImage;
    }
    #endregion

    #region PopUp Thema Thumbnail

    [SerializeField]
    private Sprite[] _popupThemaBgArr;

    [SerializeField]
    private Sprite[] _popupThemaResultCharArr;

    [SerializeField]
    private Sprite[] _popupThemaCharArr;

    /// <summary>
    /// Prints the world index to the console and then uses it. Each theme array needs one sprite
    /// for every index GetWorldIndex can return, or the access throws.
    /// </summary>
    public Sprite GetPopupThemaBG(CURRWORLD world)
    {
        print(Utility.Instance.GetWorldIndex(world));
        return _popupThemaBgArr[Utility.Instance.GetWorldIndex(world)];
    }

    public Sprite GetPopupThemaResultCharArr(CURRWORLD world)
    {
        return _popupThemaResultCharArr[Utility.Instance.GetWorldIndex(world)];
    }

    public Sprite GetPopupThemaChar(CURRWORLD world)
    {
        return _popupThemaCharArr[Utility.Instance.GetWorldIndex(world)];
    }

    #endregion

    #region Store

    public List<Sprite> _premiumSpeedUp;

    public List<Sprite> _premiumManualUp;

    public List<Sprite> _nonPremiumSpeedUp;

    public List<Sprite> _nonPremiumManualUp;

    public List<Sprite> _itemFrame;

    /// <summary>
    /// Each store list must hold at least two sprites, because the disabled getters read slot 1.
    /// </summary>
    public Sprite GetPremiumEnable()
    {
        return _premiumSpeedUp[0];
    }

    public Sprite GetPremiumDisable()
    {
        return _premiumSpeedUp[1];
    }

    public Sprite GetPremiumManualEnable()
    {
        return _premiumManualUp[0];
    }

    public Sprite GetPremiumManualDisable()
    {
        return _premiumManualUp[1];
    }

    public Sprite GetNonPremiumEnable()
    {
        return _nonPremiumSpeedUp[0];
    }

    public Sprite GetNonPremiumDisable()
    {
        return _nonPremiumSpeedUp[1];
    }

    public Sprite GetNonPremiumManualEnable()
    {
        return _nonPremiumManualUp[0];
    }

    public Sprite GetNonPremiumManualDisable()
    {
        return _nonPremiumManualUp[1];
    }

    public List<Sprite> _vehicleSprite;

    /// <summary>
    /// The index is used as given, so a value outside the list or array throws.
    /// </summary>
    public Sprite GetItemFrame(int index)
    {
        return _itemFrame[index];
    }

    public Sprite[] _trophyRankIcon;
    public Sprite GetTrophyIcon(int index)
    {
        return _trophyRankIcon[index];
    }
    #endregion
}
