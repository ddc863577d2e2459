/*
 * Builds the protocol 138 request with an item index and item count, copied as given, plus the
 * current user's authenticode and number.
 */
using UnityEngine;

public class Send138 : BaseSend
{
    public int USERNUM = 0;
    public int ITEM_INDEX = 0;
    public int ITEM_COUNT = 0;

    public Send138(int index, int count)
    {
        PROTOCOL = 138;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        ITEM_INDEX = index;
        ITEM_COUNT = count;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send138>(this);
    }
}
