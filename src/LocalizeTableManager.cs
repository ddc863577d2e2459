/*
 * Loads the Localize XML, where each row has a code and texts for kr, us and jp, into a dictionary
 * keyed by code, then answers text lookups in the language that GameManager currently holds.
 * LoadResources reports completion through its callback, and SetCurrDefaultLanguage sets the
 * language and nation on GameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class LocalizeTableManager : XMLParser {

    static LocalizeTableManager _instance;

    public static LocalizeTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LocalizeTableManager)) as LocalizeTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    Dictionary<string, LocalizeData> _localizeDataDic = new Dictionary<string, LocalizeData>();

    public void LoadResources( Action complete )
    {

        XmlDocument xmlDoc = LoadXML("Localize");

        if (xmlDoc == null)
        {
            D.Log("Failed Localize XML load");
            // A failed load returns before the callback, so a caller waiting on complete never
            // hears back.
            return;
        }

        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode node in root)
        {
            if (node.HasChildNodes)
            {
                LocalizeData data = new LocalizeData();

                data._key = node["code"].InnerText;
                data._kr = node["kr"].InnerText;
                data._us = node["us"].InnerText;
                data._jp = node["jp"].InnerText;

                // With a repeated code the first row is kept.
                if (_localizeDataDic.ContainsKey(data._key))
                {
                    D.Log("Already has same key in the localize dictionary, index is " + _localizeDataDic[data._key]._kr );
                }
                else
                {
                    _localizeDataDic.Add(data._key, data);
                }
            }
        }
        D.Log("Localize XML was Loaded");

        if (complete != null)
        {
            complete();
        }

    }

    public string GetLocalize( string code )
    {

        // Returns null rather than throwing for an unknown code; choosing the text for the
        // language is left to LocalizeData.GetLocalize.
        if ( _localizeDataDic.ContainsKey(code) )
        {
            return _localizeDataDic[code].GetLocalize(GameManager.Instance.language);
        }
        return null;
    }

    public void SetCurrDefaultLanguage()
    {

		SystemLanguage systemLanguage = Application.systemLanguage;

		GameManager.Instance.SetLanguage("jp");

		// The nation code comes from a GetNationCode method on the current Android activity,
		// reached through UnityPlayer's currentActivity static over the JNI bridge, so this path
		// needs an Android player.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActObj = jc.GetStatic<AndroidJavaObject>("currentActivity");

		GameManager.Instance.SetNation( curActObj.Call<string>("GetNationCode") );
		Debug.Log("after GetNation call : " + GameManager.Instance.nation);

    }
}
