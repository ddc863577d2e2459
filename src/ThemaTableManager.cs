/*
 * Loads the ThemaData XML into a dictionary keyed by thema number, each entry holding a clear
 * level count and a max level count, and hands the whole dictionary to callers. LoadThemaPattern
 * must run first, and a failed load leaves the dictionary empty.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ThemaTableManager : XMLParser
{
    public enum THEMA
    {
         /// <summary>
         /// Members take the values 0 to 4 in declared order, with USERLEVEL as 0.
         /// </summary>
         USERLEVEL,RED,YELLOW,BLUE,GREEN
    }

    static ThemaTableManager _instance;

    public static ThemaTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ThemaTableManager)) as ThemaTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    Dictionary<int, ThemaData> _themaDataDic = new Dictionary<int, ThemaData>();

	public void LoadThemaPattern ()
	{

        XmlDocument xmlDoc = LoadXML("ThemaData");

        if (xmlDoc == null)
        {
            D.Log("Failed ThemaData XML load");
            return;
        }

        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode node in root)
        {
            if (node.HasChildNodes)
            {
                int themaIndex = int.Parse(node["thema"].InnerText);

                // A duplicate keeps the first row, and the log prints the stored ThemaData through
                // its ToString.
                if (_themaDataDic.ContainsKey(themaIndex))
                {
                    D.Log("Already has same key, thema index is " + _themaDataDic[themaIndex]);
                }
                else
                {
                    ThemaData themaData = new ThemaData();
                    
                    themaData._thema = themaIndex;
                    // clearlevel and maxlevel must hold integer text, or int.Parse throws.
                    themaData._clearCount = int.Parse(node["clearlevel"].InnerText);
                    themaData._maxClearCount = int.Parse(node["maxlevel"].InnerText);

                    _themaDataDic.Add(themaIndex, themaData);
                }
              
            }
        }
        D.Log("ThemaData XML was Loaded");

	}

    public Dictionary<int,ThemaData> GetThemaDataDic()
    {
        // Returns the live dictionary, not a copy, so any change a caller makes alters the table.
        return _themaDataDic;
    }
}
