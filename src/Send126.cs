/*
 * Builds the protocol 126 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send126 : BaseSend
{
    public int USERNUM = 0;

    public Send126()
    {
        PROTOCOL = 126;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send126>(this);
    }
}
