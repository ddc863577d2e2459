/*
 * Fills one row of a user-map browser list from a UserMapData record: rank number, profile icon,
 * title, rating badge, play count, creation date and success/fail counts. SetData is the entry
 * point and caches the record in _userMapData. The nested Star class drives the rating badge on
 * its own. Text fields other than _no are optional and are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrowserUIFrame : MonoBehaviour
{
    public Text _no;
    public GameObject _noIcon;
    public GameObject _bg1st;
    public ProfileIcon _profileIcon;
    public Text _title;
    public Star _star;
    public Text _count;
    public Text _date;
    public Text _successFailCount;

    public UserMapData _userMapData;

    /// <summary>
    /// Groups the rating-badge objects so they can be set in the inspector as one serializable
    /// block inside the frame.
    /// </summary>
    [System.Serializable]
    public class Star
    {
        public GameObject[] _starImage;
        public Text[] _countText;
        public GameObject[] _starPos;

        /// <summary>
        /// Grades above 5 are clamped to 5, and a negative grade leaves every image off. The first
        /// grade images are turned on and the rest off. For example, grade 3 with five images turns
        /// on indices 0 to 2 and turns off 3 and 4.
        /// </summary>
        public void SetGrade(int grade)
        {
            if(grade > 5)
                grade = 5;

            int i = 0;
            for (i = 0; i < grade; i++)
                _starImage[i].SetActive(true);
            for (; i < _starImage.Length; i++)
                _starImage[i].SetActive(false);
        }

        /// <summary>
        /// Writes the same "+N" label into every count text, then picks the badge variant that
        /// matches the number's width.
        /// </summary>
        public void SetGradeCount(int count)
        {
            for (int i = 0; i < _countText.Length; i++)
                _countText[i].text = string.Format("+{0}", count);
            SetPos(count);
        }

        /// <summary>
        /// Only the slot whose index equals the digit count minus one stays active. For example, 7
        /// gives index 0 and 120 gives index 2. A negative count includes the minus sign in its
        /// length, so -5 gives index 1.
        /// </summary>
        void SetPos(int count)
        {
            int countLength = 0;
            countLength = count.ToString().Length;
            for (int i = 0; i < _starPos.Length; i++)
            {
                if(i == countLength - 1)
                    _starPos[i].SetActive(true);
                else
                    _starPos[i].SetActive(false);
            }
        }

    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetData(UserMapData userMapData, int index, bool isShowNoIcon)
    {
        _userMapData = userMapData;
        this.gameObject.SetActive(true);

        // Only the first row gets the highlight background, the rank icon and a distinct text
        // colour, and only when the caller asks for it. The shown rank is always index + 1.
        if(index == 0 && isShowNoIcon)
        {
            _bg1st.SetActive(true);
            _noIcon.SetActive(true);
            _no.text = string.Format("<color= #FCD103FF>{0}</color>", index + 1);
        }
        else
        {
            _bg1st.SetActive(false);
            _noIcon.SetActive(false);
            _no.text = string.Format("<color= #FFFFFFFF>{0}</color>", index + 1);
        }

        //내 아이콘이면 업로드를 통해 내 프로필을 가져온다.
        if(_userMapData._nickname == UserDataCtrl.Instance.GetNickname())
            _profileIcon.SetMyProfileIcon(null);
        else //내 아이콘이 아니면 이미지 URL설정
            _profileIcon.SetOtherProfileIcon(_userMapData._nickname, _userMapData._imgURL, null);
        
        
        if(_title != null)
            _title.text = _userMapData._title;
        // Only the count badge is updated here. The star images set by SetGrade are left as they
        // were.
        _star.SetGradeCount(_userMapData._rating);

        if(_count != null)
        {
            // The failure count is added as its absolute value, so a negative stored value still
            // raises the total.
            int playCount = _userMapData._successCnt + Mathf.Abs(_userMapData._failCtn);
            // The "#,###" format prints an empty string for 0, so zero is written as "0"
            // explicitly. Nonzero values get group separators, for example 1234 becomes "1,234".
            if(playCount > 0)
                _count.text = string.Format("{0:#,###}", playCount);
            else
                _count.text = "0";
        }

        if(_date != null)
            _date.text = _userMapData._createDate;

        if(_successFailCount != null)
            _successFailCount.text = string.Format("{0} / {1}", _userMapData._successCnt, _userMapData._failCtn);
    }
}
