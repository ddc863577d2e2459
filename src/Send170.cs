/*
 * Builds the protocol 170 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send170 : BaseSend
{
    public int USERNUM = 0;

    public Send170()
    {
        PROTOCOL = 170;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send170>(this);
    }
}
