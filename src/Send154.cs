/*
 * Builds the protocol 154 request. The coupon serial passed in is stored in COUPON alongside the
 * current authenticode and user number.
 */
using UnityEngine;

public class Send154 : BaseSend
{
    public int USERNUM = 0;
    public string COUPON = null;

    public Send154(string couponSerial)
    {
        PROTOCOL = 154;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        COUPON = couponSerial;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send154>(this);
    }
}
