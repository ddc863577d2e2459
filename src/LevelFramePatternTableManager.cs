/*
 * Loads the LevelFramePattern XML into a map from level number to pattern number, and converts
 * stored numbers to LevelFramePattern values on request. LoadLevelFramePattern must run before
 * lookups, otherwise every level falls back to the default pattern.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LevelFramePatternTableManager : XMLParser
{
    static LevelFramePatternTableManager _instance;

    public static LevelFramePatternTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LevelFramePatternTableManager)) as LevelFramePatternTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    // index와 해당 레벨의 프레임 패턴을 저장하는 자료 구조
    Dictionary<int, int> _levelFramePatternDic = new Dictionary<int, int>();

	public void LoadLevelFramePattern ()
	{

        XmlDocument xmlDoc = LoadXML("LevelFramePattern");

        if (xmlDoc == null)
        {
            D.Log("Failed LevelFramePattern XML load");
            return;
        }

        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode node in root)
        {
            // Only elements with children count as rows, and each row must contain level and
            // pattern elements holding integer text, or int.Parse throws.
            if (node.HasChildNodes)
            {
                int levelIndex = int.Parse(node["level"].InnerText);

                if (_levelFramePatternDic.ContainsKey(levelIndex))
                {
                    D.Log("Already has same key, level is " + levelIndex + " , pattern is " + _levelFramePatternDic[levelIndex]);
                }
                else
                {
                    // The pattern is parsed only for a new level, so a duplicate row with bad
                    // pattern text is logged instead of throwing.
                    int pattern = int.Parse(node["pattern"].InnerText);
                    
                    _levelFramePatternDic.Add(levelIndex, pattern);
                }
              
            }
        }
        D.Log("LevelPattern XML was Loaded");

	}

    public LevelFramePattern GetPatternAtLevel(int level)
    {

        // An unknown level returns No1 rather than throwing.
        if ( !_levelFramePatternDic.ContainsKey(level) )
        {
            D.Log("Unexited specific key : " + level );

            return LevelFramePattern.No1;
        }

        // The cast is unchecked: a stored 3 becomes (LevelFramePattern)3 even if the enum defines
        // no member with that value.
        return (LevelFramePattern)_levelFramePatternDic[level];
    }
}
