/*
 * Builds the protocol 156 request carrying a nickname string plus the current user's authenticode
 * and number, serialized to JSON.
 */
using UnityEngine;

public class Send156 : BaseSend
{
    public int USERNUM = 0;
    public string NICKNAME = null;

    public Send156(string nickname)
    {
        PROTOCOL = 156;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        NICKNAME = nickname;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send156>(this);
    }
}
