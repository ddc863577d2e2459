/*
 * Builds the protocol 136 request carrying an ads index together with the current user's
 * authenticode and number, serialized to JSON.
 */
using UnityEngine;

public class Send136 : BaseSend
{
    public int USERNUM = 0;
    public int ADS_INDEX = 0;

    public Send136(int adsIndex)
    {
        PROTOCOL = 136;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        ADS_INDEX = adsIndex;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send136>(this);
    }
}
