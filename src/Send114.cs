/*
 * Builds the protocol 114 request. buyType, buyIndex and the payment string are copied unchanged
 * into BUY_TYPE, BUY_INDEX and PAYMENT, so PAYMENT stays null if null is passed.
 */
using UnityEngine;

public class Send114 : BaseSend
{
    public int USERNUM = 0;
    public int BUY_TYPE = 0;
    public int BUY_INDEX = 0;
    public string PAYMENT = null;

    public Send114(int buyType, int buyIndex, string paymentInfo)
    {
        PROTOCOL = 114;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        BUY_TYPE = buyType;
        BUY_INDEX = buyIndex;
        PAYMENT = paymentInfo;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send114>(this);
    }
}
