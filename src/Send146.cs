/*
 * Builds the protocol 146 request. The comment argument is stored in TODAY next to the current
 * user's authenticode and number.
 */
using UnityEngine;

public class Send146 : BaseSend
{
    public int USERNUM = 0;
    public string TODAY = null;
    public Send146(string comment)
    {
        PROTOCOL = 146;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        TODAY = comment;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send146>(this);
    }
}
