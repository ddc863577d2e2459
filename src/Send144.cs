/*
 * Builds the protocol 144 request with the user number passed in, not the logged-in user's own
 * number.
 */
using UnityEngine;

public class Send144 : BaseSend
{
    public int USERNUM = 0;
    public Send144(int usernum)
    {
        PROTOCOL = 144;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = usernum;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send144>(this);
    }
}
