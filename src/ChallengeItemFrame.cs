/*
 * Shows one challenge mission as a list row, with its icon, title, action buttons and, while the
 * mission is still running, a live countdown. SetData chooses the layout from MISSION_TYPE and
 * STATE and records the row index. Update then reads the remaining seconds from UserDataCtrl for
 * that index on every frame. The row hides itself when an in-progress mission runs out of time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChallengeItemFrame : MonoBehaviour
{
    public GameObject _adminIcon;
    public GameObject _userIcon;
    public ProfileIcon _icon;
    public GameObject _challengeDesc;
    public Text _challengeDescText;
    public Text _hour;
    public GameObject _completeDesc;
    public Text _completeDescText;
    public GameObject _showBtn;
    public GameObject _completeBtn;
    public GameObject _deleteBtn;
    public ChallengeMission _currChallengeMission;
    public int _currIndex;

    public void Clear()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The countdown ticks only for active rows whose mission is in progress (STATE 0). Completed
    /// missions show no timer.
    /// </summary>
    void Update()
    {
        //진행중인 과제
        if(this.gameObject.activeSelf == true && _currChallengeMission.STATE == 0)
        {
            if(UserDataCtrl.Instance.GetChallengeTime(_currIndex) <= 0)
            {
                Clear();
                return;
            }
            
            // The remaining seconds are split into hours, minutes and seconds, each padded to two
            // digits. For example, 3725 seconds gives 01, 02 and 05. TimeSpan.Hours leaves out
            // whole days, so 90000 seconds shows as 01:00:00.
            TimeSpan remainTimeSpan = new TimeSpan(0, 0, UserDataCtrl.Instance.GetChallengeTime(_currIndex));
            _hour.text = string.Format(LocalizeTableManager.Instance.GetLocalize("ETC_REMAIN_TIME"), remainTimeSpan.Hours.ToString("D02"),
                                                                                                      remainTimeSpan.Minutes.ToString("D02"),
                                                                                                      remainTimeSpan.Seconds.ToString("D02"));
        }
    }

    public void SetData(ChallengeMission challengeMission, int currIndex)
    {
        // An in-progress mission that has already expired is hidden instead of drawn. No state is
        // recorded for it.
        if(challengeMission.REMAIN_TIME <= 0 && challengeMission.STATE == 0)
        {
            this.Clear();
            return;
        }

        this.gameObject.SetActive(true);
        _currChallengeMission = challengeMission;
        _currIndex = currIndex;

        // Type 0 is a user-posted mission, which shows the poster's profile image. Any other type
        // shows the admin icon.
        if(_currChallengeMission.MISSION_TYPE == 0)
        {
            _adminIcon.SetActive(false);
            _userIcon.SetActive(true);
            _icon.SetOtherProfileIcon(_currChallengeMission.NICKNAME, _currChallengeMission.IMG_URL, null);
        }
        else
        {
            _adminIcon.SetActive(true);
            _userIcon.SetActive(false);
        }


        // In-progress missions offer the view and delete buttons. Any other state shows the
        // complete button.
        if(_currChallengeMission.STATE == 0)
        {
            _challengeDesc.SetActive(true);
            _completeDesc.SetActive(false);
            _challengeDescText.text = _currChallengeMission.TITLE;
            _showBtn.SetActive(true);
            _completeBtn.SetActive(false);
            _deleteBtn.SetActive(true);
        }
        else
        {
            _challengeDesc.SetActive(false);
            _completeDesc.SetActive(true);
            _completeDescText.text = _currChallengeMission.TITLE;
            _showBtn.SetActive(false);
            _completeBtn.SetActive(true);
            _deleteBtn.SetActive(false);
        }

        //모드 플레이 시 보기 버튼 비활성화 => 모드 종료 전까지는 보기 버튼 비활성화
        if(_currChallengeMission.MISSION_TYPE == 6)
            _showBtn.SetActive(false);
    }

    /// <summary>
    /// Reads the time from UserDataCtrl by row index, not from the mission's own REMAIN_TIME, so it
    /// matches the value the countdown shows.
    /// </summary>
    public int GetCurrMissionRemainTime()
    {
        return UserDataCtrl.Instance.GetChallengeTime(_currIndex);
    }
}
