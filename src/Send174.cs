/*
 * Builds the protocol 174 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send174 : BaseSend
{
    public int USERNUM = 0;

    public Send174()
    {
        PROTOCOL = 174;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send174>(this);
    }
}
