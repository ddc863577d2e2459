/*
 * Builds the protocol 124 request, filled with the current user's authenticode and number when
 * constructed and serialized to JSON.
 */
using UnityEngine;

public class Send124 : BaseSend
{
    public int USERNUM = 0;
    public Send124()
    {
        PROTOCOL = 124;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send124>(this);
    }
}
