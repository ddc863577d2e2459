/*
 * Builds the protocol 140 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send140 : BaseSend
{
    public int USERNUM = 0;

    public Send140()
    {
        PROTOCOL = 140;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send140>(this);
    }
}
