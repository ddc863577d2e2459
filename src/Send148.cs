/*
 * Builds the protocol 148 request naming a friend's user number and a message string. It also
 * carries the sender's authenticode and number, serialized to JSON.
 */
using UnityEngine;

public class Send148 : BaseSend
{
    public int USERNUM = 0;
    public int FRIEND_USERNUM = 0;
    public string MESSAGE = null;

    public Send148(int friendUsernum, string msg)
    {
        PROTOCOL = 148;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        FRIEND_USERNUM = friendUsernum;
        MESSAGE = msg;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send148>(this);
    }
}
