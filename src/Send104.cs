/*
 * Builds the protocol 104 request, stamping the current user's authenticode and number at
 * construction, then serializes itself as JSON.
 */
using UnityEngine;

public class Send104 : BaseSend
{
    public int USERNUM = 0;

    public Send104()
    {
        PROTOCOL = 104;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send104>(this);
    }
}
