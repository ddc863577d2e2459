/*
 * Builds the protocol 110 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send110 : BaseSend
{
    public int USERNUM = 0;

    public Send110()
    {
        PROTOCOL = 110;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send110>(this);
    }
}
