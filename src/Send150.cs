/*
 * Builds the protocol 150 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send150 : BaseSend
{
    public int USERNUM = 0;

    public Send150()
    {
        PROTOCOL = 150;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send150>(this);
    }
}
