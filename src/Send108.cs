/*
 * Builds the protocol 108 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send108 : BaseSend
{
    public int USERNUM = 0;

    public Send108()
    {
        PROTOCOL = 108;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send108>(this);
    }
}
