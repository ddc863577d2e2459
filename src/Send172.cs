/*
 * Builds the protocol 172 request holding a nickname and a phone number string. It also sends the
 * current user's authenticode and number, serialized as JSON.
 */
using UnityEngine;

public class Send172 : BaseSend
{
    public int USERNUM = 0;
    public string NICKNAME = null;
    public string PHONE = null;

    public Send172(string nickname, string phoneNumber)
    {
        PROTOCOL = 172;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        NICKNAME = nickname;
        PHONE = phoneNumber;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send172>(this);
    }
}
