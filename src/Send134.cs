/*
 * Builds the protocol 134 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send134 : BaseSend
{
    public int USERNUM = 0;

    public Send134()
    {
        PROTOCOL = 134;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send134>(this);
    }
}
