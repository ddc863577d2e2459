/*
 * Draws one day cell of an attendance board and, for the current day only, may grant that day's
 * reward. SetData stores the day's data and picks one of two reward layouts by whether the day
 * gives hearts. It then compares the day with the current attendance count to choose checked,
 * newly checked or not yet reached. The newly checked case clears a pending-day flag in
 * LocalDataManager and saves it before granting, so a cell rebuilt later shows a plain check and
 * does not pay again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttendanceItemFrame : MonoBehaviour 
{
    [SerializeField] private GameObject _offFrame;
    [SerializeField] private GameObject _chkMark;

    [SerializeField] private Text       _dayCountText;

    [SerializeField] private GameObject _reward1; //골드
    [SerializeField] private Text       _reward1CoinCountText;

    [SerializeField] private GameObject _reward2;   //하트
    [SerializeField] private Text       _reward2CoinCountText;
    [SerializeField] private Text       _reward2HeartCountText;

    private AttendData _attendData;

    public void SetData(AttendData data, int currCount)
    {
        _attendData = data;
        SetReward(data._coinCount, data._heartCount);

        ChkAttendToday(currCount);

    }

    /// <summary>
    /// A day with zero or fewer hearts shows only the coin layout. Any positive heart count
    /// switches to the layout that shows both coins and hearts.
    /// </summary>
    private void SetReward(int coin, int heart)
    {
        if (heart <= 0)
        {
            _reward1.SetActive(true);
            _reward2.SetActive(false);
            _reward1CoinCountText.text = string.Format("+{0}", coin);
        }
        else
        {
            _reward1.SetActive(false);
            _reward2.SetActive(true);
            _reward2CoinCountText.text = string.Format("+{0}", coin);
            _reward2HeartCountText.text = string.Format("+{0}", heart);
        }

    }

    private void ChkAttendToday(int currCount)
    {

        // For example, with currCount 3, days 1 and 2 get a plain check, day 3 goes to the branch
        // below, and days 4 and later show the off frame.
        if (_attendData._day < currCount)      //출석완료한 날짜
        {
            SetCurrAttendState(0);
        }
        else if (_attendData._day == currCount) //현재
        {
            // The cell animates and grants only when the pending flag is 1 and the saved
            // attendance index matches today. Otherwise today is drawn as already checked.
            if(LocalDataManager.Instance.IsChangeAttendDay == 1 && LocalDataManager.Instance.AttendanceIndex == currCount)
            {
                LocalDataManager.Instance.IsChangeAttendDay = 0;
                LocalDataManager.Instance.SaveLocalData();
                SetCurrAttendState(1); 
            }
            else
            {
                SetCurrAttendState(0);
            }
        }
        else                                    //이후
        {
            SetCurrAttendState(2);
        }
    }

    /// <summary>
    /// States: 0 shows a plain check, 1 shows the check with a scale-in animation and grants the
    /// reward, 2 shows the off frame and no check. Other values change nothing.
    /// </summary>
    private void SetCurrAttendState(int state)
    {
        switch (state)
        {
            case 0:
                _offFrame.SetActive(false);
                _chkMark.SetActive(true);
                
                break;

            case 1:
                _offFrame.SetActive(false);
                _chkMark.SetActive(true);
                iTween.ScaleFrom(_chkMark, new Vector3(3, 3, 3), 0.3f);

                // Coins are paid as hearts, as every coin reward is, together with the day's hearts.
                UserDataCtrl.Instance.AddHeart (_attendData._coinCount + _attendData._heartCount);

                break;

            case 2:
                _offFrame.SetActive(true);
                _chkMark.SetActive(false);
                break;
        }
    }
    
}
