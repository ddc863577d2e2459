/*
 * Builds the protocol 168 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send168 : BaseSend
{
    public int USERNUM = 0;

    public Send168()
    {
        PROTOCOL = 168;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send168>(this);
    }
}
