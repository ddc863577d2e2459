/*
 * Exposes the sprite and the XML-derived info of one placeable prefab through read-only
 * properties. Its info arrives through SetPrefInfoData, which also sets Count to -1.
 */
using UnityEngine;

[System.Serializable]
public class PrefData : MonoBehaviour
{

    [SerializeField]
    SpriteRenderer _spriteRenderer;

    [SerializeField]
    PrefInfoData _infoData;

    public Sprite Sprite { get { return _spriteRenderer.sprite; } }
    public string SpriteName { get { return _spriteRenderer.sprite.name; } }

    public int Index { get { return _infoData.Index; } }
    public PrefType Type { get { return (PrefType)_infoData.Type; } }

    public float Value1 { get { return _infoData.Value1; } }
    public PrefInfoData InfoData { get { return _infoData; } }

    public string ItemName { get { return _infoData.Name; } }

    /// <summary>
    /// Drop and Hidden are true only when the stored int is exactly 1, so any other value, 2
    /// included, reads as false.
    /// </summary>
    public bool Drop { get { if (_infoData.Drop == 1) { return true; } return false; } }
    public int Price { get { return _infoData.Coin; } }
    public int World { get { return _infoData.World; } }

    public bool Hidden { get { if (_infoData.Hidden == 1) { return true; } return false; } }

    public void SetPrefInfoData(PrefInfoData infoData)
    {
        _infoData = infoData;
        _infoData.Count = -1;
    }

    /// <summary>
    /// Lowers Count and clamps it at zero, e.g. a Count of 2 lowered by 5 ends at 0, and one of -1
    /// lowered by 1 also ends at 0.
    /// </summary>
    public void DecreaseCount(int count)
    {
        _infoData.Count -= count;
        if (_infoData.Count < 0)
        {
            _infoData.Count = 0;
        }
    }
}
