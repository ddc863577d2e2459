/*
 * Describes one shared user map: its key, author, title, rating, play results, creation date and
 * asset URLs.
 */
using UnityEngine;

[System.Serializable]
public class UserMapData
{
    public int _userMapKey;
    public int _userNumber;
    public string _title;
    public string _nickname;
    public int _rating;
    public int _successCnt;
    public int _failCtn;
    public string _createDate;
    public string _mapURL;
    public string _imgURL;
}
