/*
 * Sets up one stage icon: SetData turns a global stage index into an index within the entered
 * world, shows it, and sets the lock, clear check and heart/book markers from the user's saved
 * progress. Hide deactivates the icon.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIFrameStageIcon : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Image _openImage;
    [SerializeField]
    private GameObject _heartGO;
    [SerializeField]
    private GameObject _bookGO;
    [SerializeField]
    private Image _checkImage;

    [SerializeField] 
    private Image _lockImage;

    [SerializeField]
    private Text _localIndexText;


    private int _currIndex;
    private int _localIndex;
    public int CurrIndex
    {
        get{ return _currIndex; }
    }
    public void SetData(int index)
    {
        this.gameObject.SetActive(true);
        _currIndex = index;
        // The local index is the global index minus the value returned for the entered world; for
        // example, global 23 with 20 gives 5.
        _localIndex = _currIndex - (int)Utility.Instance.GetBeforeCURRWORLDElement(GameManager.Instance.CurrEnterWorld);
        _localIndexText.text = _localIndex.ToString();

        // Progress lookups use the local index minus one, so local 5 queries stage 4.
        if (UserDataCtrl.Instance.IsOpenStage(GameManager.Instance.CurrEnterWorld, (_localIndex - 1)))
        {
            _lockImage.enabled = false;
            _button.enabled = true;
        }
        else
        {
            _lockImage.enabled = true;
            _button.enabled = false;
        }

        if (UserDataCtrl.Instance.IsClearStage(GameManager.Instance.CurrEnterWorld, (_localIndex - 1)))
        {
            _heartGO.SetActive(false);
            _bookGO.SetActive(false);
            _checkImage.enabled = true;
        }
        else
        {
            // Both markers are cleared first so none left over from an earlier SetData stays
            // visible.
            _heartGO.SetActive(false);
            _bookGO.SetActive(false);
            // Unclear stages at multiples of 5 show a heart and those at multiples of 10 also show
            // a book; local 10 shows both, local 5 only the heart.
            if(_localIndex % 5 == 0)
            {
                _heartGO.SetActive(true);
            }
            if(_localIndex % 10 == 0)
            {

                _bookGO.SetActive(true);
            }
            _checkImage.enabled = false;
        }
        
       
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
