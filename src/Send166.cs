/*
 * Builds the protocol 166 request. The nara string is copied into NARA together with the current
 * authenticode and user number.
 */
using UnityEngine;

public class Send166 : BaseSend
{
    public int USERNUM = 0;
    public string NARA = null;

    public Send166(string nara)
    {
        PROTOCOL = 166;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        NARA = nara;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send166>(this);
    }
}
