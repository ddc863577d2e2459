/*
 * Builds the protocol 98 request with a fixed authenticode of "0" and no user number field.
 */
using UnityEngine;

public class Send98 : BaseSend
{

    public Send98()
    {
        PROTOCOL = 98;
        AUTHENTICODE = "0";
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send98>(this);
    }
}
