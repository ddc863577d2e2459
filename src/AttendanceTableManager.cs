/*
 * Reads the attendance reward table from the AttendanceData XML into a dictionary keyed by day,
 * each entry holding a coin count and a heart count, and serves lookups by day. An instance must
 * be present in the scene for Instance to find it, and LoadResources must run before
 * GetAttendData.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AttendanceTableManager : XMLParser
{
    static AttendanceTableManager _instance;

    public static AttendanceTableManager Instance
    {
        get
        {
            // The scene search runs only while the cached reference is null, so if no object
            // exists this returns null and searches again on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AttendanceTableManager)) as AttendanceTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    // index와 해당 성취도 데이터를 저장하는 자료 구조
    Dictionary<int, AttendData> _attendDataDic = new Dictionary<int, AttendData>();

    public void LoadResources()
    {
        
        XmlDocument xmlDoc = LoadXML("AttendanceData");

        if (xmlDoc == null)
        {
            D.Log("Failed AttendanceData XML load");
            return;
        }

        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode node in root)
        {
            if (node.HasChildNodes)
            {
                AttendData attendData = new AttendData();

                attendData._day = int.Parse(node["day"].InnerText);
                attendData._coinCount = int.Parse(node["reward1"].InnerText);
                attendData._heartCount = int.Parse(node["reward2"].InnerText);

                // When a day repeats, the first row is kept and later ones are only logged.
                if (_attendDataDic.ContainsKey(attendData._day))
                {
                    D.Log("Already has same key in the Attendance dictionary, index is " + _attendDataDic[attendData._day]._day + " , reward1 is "
                        + _attendDataDic[attendData._day]._coinCount);
                }
                else
                {
                    _attendDataDic.Add(attendData._day, attendData);
                }
            }
        }
        D.Log("AttendanceData XML was Loaded");

    }

    public AttendData GetAttendData(int day)
    {

        // Throws KeyNotFoundException for a day that no row defined.
        return _attendDataDic[day];

    }

}
