/*
 * Builds the protocol 152 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send152 : BaseSend
{
    public int USERNUM = 0;

    public Send152()
    {
        PROTOCOL = 152;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send152>(this);
    }
}
