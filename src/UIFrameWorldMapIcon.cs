/*
 * Shows one world on the world map: SetData casts the index to a world, shows the lock image when
 * that world is not open, and writes opened over maximum stages, such as "3/10".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFrameWorldMapIcon : MonoBehaviour 
{
    [SerializeField]
    Image _lockImage = null;

    [SerializeField]
    Text _stageCountText = null;

    int _currIndex;
    public int CurrIndex { get { return _currIndex; } }

    bool _isLock;
    public bool IsLock { get { return _isLock; } }

    public void SetData(int index)
    {
        _currIndex = index;
        _isLock = !UserDataCtrl.Instance.IsOpenWorld((CURRWORLD)_currIndex);
        _lockImage.enabled = _isLock;
        _stageCountText.text = string.Format("{0}/{1}", UserDataCtrl.Instance.GetOpenStage((CURRWORLD)_currIndex), UserDataCtrl.Instance.GetMaxStage((CURRWORLD)_currIndex));
    }
}
