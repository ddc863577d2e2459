/*
 * Builds the protocol 130 request carrying one clear stage index plus the current user's
 * authenticode and number, serialized as JSON.
 */
using UnityEngine;

public class Send130 : BaseSend
{
    public int USERNUM = 0;
    public int CLEAR_STAGE_INDEX = 0;

    public Send130(int clearIndex)
    {
        PROTOCOL = 130;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        CLEAR_STAGE_INDEX = clearIndex;
    }
    
    public override string convertJson()
    {
        return JsonUtility.Serialize<Send130>(this);
    }
}
