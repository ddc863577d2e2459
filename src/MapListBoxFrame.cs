/*
 * Shows one map entry in a list box: the creator's profile icon, the creation date and a scrolling
 * title. SetData pads the title, then loads the icon. The date and the title marquee are started
 * only from the icon's completion callback. The marquee coroutine is started and stopped by name,
 * so every start and stop uses the same string. Init and OnDisable stop it and reset the box.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapListBoxFrame : MonoBehaviour
{
    public GameObject _box;
    public ProfileIcon _icon;
    public Text _dateText;
    public Text _titleText;
    UserMapData _currMapData;
    string _titleDesc;

    public UserMapData CurrMapData
    {
        get { return _currMapData; }
    }

    public void SetData(UserMapData mapData)
    {
        _box.SetActive(true);
        _currMapData = mapData;

        // Stops a marquee left over from an earlier map before the title text is replaced.
        StopCoroutine("MarqueeMapListBoxTitle");

        _titleDesc = _currMapData._title;
        int length = 0;
        // Titles shorter than 25 characters are padded with spaces to 25, so the marquee pauses on
        // blank space before it restarts. For example, a 6-character title gets 19 spaces, and
        // longer titles are left unchanged.
        if(_titleDesc.Length < 25)
            length = 25 - _titleDesc.Length;
        
        _titleDesc = _titleDesc.PadRight(_titleDesc.Length + length);

        //내 아이콘이면 업로드를 통해 내 프로필을 가져온다.
        if(_currMapData._nickname == UserDataCtrl.Instance.GetNickname())
            _icon.SetMyProfileIcon(() => { _dateText.text = _currMapData._createDate; StartCoroutine("MarqueeMapListBoxTitle"); });
        else //내 아이콘이 아니면 이미지 URL설정
            _icon.SetOtherProfileIcon(_currMapData._nickname, _currMapData._imgURL, () => { _dateText.text = _currMapData._createDate; StartCoroutine("MarqueeMapListBoxTitle"); });
    }

    /// <summary>
    /// Reveals the padded title one more character every 0.2 seconds, then starts again from empty.
    /// A 25-character title runs 26 steps, from 0 to 25 characters, which is about 5.2 seconds per
    /// cycle.
    /// </summary>
    IEnumerator MarqueeMapListBoxTitle()
    {
        string shownTitle = string.Empty;
        int descLength = _titleDesc.Length;
        int endPoint = 0;

        // Waits one frame before the first update.
        yield return null;

        while(true)
        {
            if(endPoint > descLength)
                endPoint = 0;
            
            try
            {
                shownTitle = _titleDesc.Substring(0, endPoint);
            }
            catch
            {
                print(gameObject.name);
            }
            
            _titleText.text = shownTitle;
            yield return new WaitForSeconds(0.2f);
            endPoint++;
        }
    }

    /// <summary>
    /// Clears the recorded map, the icon and both texts, then hides the box so the frame can be
    /// reused.
    /// </summary>
    public void Init()
    {
        _currMapData = null;
        _icon.Init();
        StopCoroutine("MarqueeMapListBoxTitle");
        if(_dateText != null)
            _dateText.text = string.Empty;
        if(_titleText != null)
            _titleText.text = string.Empty;
        _box.SetActive(false);
    }

    void OnDisable()
    {
        StopCoroutine("MarqueeMapListBoxTitle");
    }
}
