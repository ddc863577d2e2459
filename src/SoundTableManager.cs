/*
 * Loads the SoundResourceList XML into a dictionary of SoundData keyed by index, then loads each
 * row's AudioClip from Resources by its resourcepath and stores it on the row. Callers fetch clips
 * by index through GetAudioClip, usually with the named constants below. LoadResources must have
 * run first, and it loads clips only when the XML itself loaded.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SoundTableManager : XMLParser
{
    static SoundTableManager _instance;

    public static SoundTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundTableManager)) as SoundTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    Dictionary<int, SoundData> _soundDataDic = new Dictionary<int, SoundData>();

    public void LoadResources()
    {
        XmlDocument xmlDoc = LoadXML("SoundResourceList");

        if (xmlDoc == null)
        {
            D.Log("Failed CoverObjectList XML load");
            return;
        }

        XmlElement root = xmlDoc.DocumentElement;

        foreach (XmlNode node in root)
        {
            if (node.HasChildNodes)
            {
                SoundData data = new SoundData();

                data._index = int.Parse(node["index"].InnerText);
                data._fileName = node["name"].InnerText;
                data._path = node["resourcepath"].InnerText;
                data._type = int.Parse(node["type"].InnerText);
                // value1 is parsed as an integer here, so fractional text throws FormatException.
                data._value = int.Parse(node["value1"].InnerText);

                // A repeated index keeps the first row, so only that row's clip is loaded.
                if (_soundDataDic.ContainsKey(data._index))
                {
                    D.Log("Already has same key in the sound dictionary, index is " + _soundDataDic[data._index]._index + " , name is "
                        + _soundDataDic[data._index]._fileName);
                }
                else
                {
                    _soundDataDic.Add(data._index, data);
                }
            }
        }

        D.Log("SoundTable XML was Loaded");

        // Clips are loaded only after all rows are parsed, with one Resources.Load per entry kept
        // in the dictionary.
        LoadSoundResource();

        D.Log("SoundResource was loaded");
    }

    private void LoadSoundResource()
    {
        foreach (KeyValuePair<int,SoundData> entry in _soundDataDic) 
        {
            // Resources.Load returns null when no AudioClip exists at the path, and that null is
            // stored as the clip.
            AudioClip audioClip = (AudioClip)Resources.Load(entry.Value._path, typeof(AudioClip));

            entry.Value._audioClip = audioClip;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an index with no row; a row whose clip failed to load
    /// returns null.
    /// </summary>
    public AudioClip GetAudioClip( int index )
    {
       return _soundDataDic[index]._audioClip;
    }

	// 0 : BGM
	// 1 : GamePlay BGM
	// 2 : BlockDrop
	// 3 : BlockBound
	// 4 : Boom
	// 5 : Cloud
	// 6 : GameOver
	// 7 : RewardPopup
	// 8 : Success
	// 9 : BirdAppear

	public const int MainBGM = 0;
	/// <summary>
	/// These constants are keys into the sound dictionary, so GetAudioClip(Boom) looks up index 4,
	/// and each one needs a row with that index in the XML.
	/// </summary>
	public const int PlayBGM = 1;

	public const int BlockDrop = 2;
	public const int BlockBound = 3;
	public const int Boom = 4;
	public const int Cloud = 5;

	public const int Die = 6;
	public const int RewardPopup = 7;
	public const int LevelSuccess = 8;
	public const int BirdAppear = 9;
	public const int IntroBGM = 10;
	public const int EggCrash = 11;
	public const int BirdTouch = 12;
	public const int Button = 13;
	public const int EditorBGM = 14;
	public const int LevelFail = 15;
	public const int YellowPlayBGM = 16;
	public const int BluePlayBGM = 17;
	public const int FailBGM = 18;
	public const int SuccessBGM = 19;
	public const int HeartSpend = 20;
	public const int MailboxOpen = 21;
	public const int NewBlockOpen = 22;
	public const int Buy = 23;
	public const int GreenPlayBGM = 24;
	public const int Spring = 25;
	public const int CrainClose = 26;
	public const int CrainOpen = 27;
	public const int HalloweenPlayBGM = 28;
	public const int PresentBoxOpen = 29;
	public const int ResultCharacterJump = 30;
	public const int ResultSpeechBubble = 31;
	public const int ResultPopupAppear = 32;

}
