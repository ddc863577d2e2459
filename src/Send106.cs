/*
 * Builds the protocol 106 search request from a search type and name, adding the current user's
 * authenticode and number before JSON serialization.
 */
using UnityEngine;

public class Send106 : BaseSend
{
    public int USERNUM = 0;
    public int SEARCH_TYPE = 0;
    public string SEARCH_NAME = null;

    public Send106(int searchType, string searchName)
    {
        PROTOCOL = 106;
        AUTHENTICODE = UserDataCtrl.getAuthenticode();
        USERNUM = UserDataCtrl.getUserNum();
        SEARCH_TYPE = searchType;
        SEARCH_NAME = searchName;
    }

    public override string convertJson()
    {
        return JsonUtility.Serialize<Send106>(this);
    }
}
