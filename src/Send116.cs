/*
 * Builds the protocol 116 request from an item index, count and price. The price argument is
 * stored in SELL_COIN, next to the current authenticode and user number.
 */
using UnityEngine;

public class Send116 : BaseSend
{
    public int USERNUM = 0;
    public int ITEM_INDEX = 0;
    public int ITEM_COUNT = 0;
    public int SELL_COIN = 0;

    public Send116(int index, int count, int price)
    {
        PROTOCOL = 116;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        ITEM_INDEX = index;
        ITEM_COUNT = count;
        SELL_COIN = price;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send116>(this);
    }
}
