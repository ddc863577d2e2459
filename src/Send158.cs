/*
 * Builds the protocol 158 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send158 : BaseSend
{
    public int USERNUM = 0;

    public Send158()
    {
        PROTOCOL = 158;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send158>(this);
    }
}
