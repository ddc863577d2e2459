/*
 * Builds the protocol 142 request holding an ADID string and an INFO integer, plus the current
 * user's authenticode and number, serialized to JSON.
 */
using UnityEngine;

public class Send142 : BaseSend
{
    public int USERNUM = 0;
    public string ADID = null;
    public int INFO = 0;

    public Send142(string adid, int info)
    {
        PROTOCOL = 142;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        ADID = adid;
        INFO = info;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send142>(this);
    }
}
