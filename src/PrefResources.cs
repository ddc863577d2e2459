/*
 * Builds a catalog of placeable prefabs and links each one to its static info from an XML table.
 * LoadResources first loads PrefData prefabs from Resources folders into category lists. It then
 * parses the CoverObjectList XML into PrefInfoData records keyed by index, and hands each record
 * to the prefab whose sprite name parses to the same number. The lookup methods search these
 * shared lists, either by sprite name or by the Index in the applied info, and return the first
 * hit in a fixed list order. The prefabs must already be listed when records are applied, so
 * LoadPrefab has to run before SetPrefDataList.
 */
using UnityEngine;
using System.Collections.Generic;


public class PrefResources : XMLParser
{
    private static PrefResources _instance;
    /// <summary>
    /// Finds the scene's PrefResources on first access and caches it. While no such component
    /// exists it stays null, and the scene is searched again on the next access.
    /// </summary>
    public static PrefResources Instance
    {
        get
        {
            if (_instance == null)
                return _instance = FindObjectOfType(typeof(PrefResources)) as PrefResources;
            return _instance;
        }
    }

    [SerializeField]
    List<PrefData> _staticList = new List<PrefData>();

    [SerializeField]
    List<PrefData> _dynamicList = new List<PrefData>();

    /// <summary>
    /// Gathers the Bombs, Props and Characters prefabs together, so each of them also sits in its
    /// own dedicated list below. No lookup method here reads this list.
    /// </summary>
    [SerializeField]
    List<PrefData> _specialList = new List<PrefData>();

    [SerializeField]
    List<PrefData> _bombList = new List<PrefData>();

    [SerializeField]
    List<PrefData> _propList = new List<PrefData>();

    [SerializeField]
    List<PrefData> _characterList = new List<PrefData>();

    [SerializeField]
    List<PrefData> _bgList = new List<PrefData>();

    /// <summary>
    /// Holds every GameObject from the Dummies folder. These are matched by the sprite name on a
    /// root or child SpriteRenderer, not through PrefData.
    /// </summary>
    [SerializeField]
    List<GameObject> _propDummyList = new List<GameObject>();

    [SerializeField]
    List<GameObject> _themaList = new List<GameObject>();

    [SerializeField]
    GameObject _themaClosed;

    public Sprite img30012;
    public Sprite img30015;
    public Sprite img30016;
    public Sprite img30018;

    /// <summary>
    /// Maps an XML index to its record, and for a duplicate index the first record is kept.
    /// </summary>
    private Dictionary<int, PrefInfoData> _prefInfoStaticDataDic = new Dictionary<int, PrefInfoData>();

    /// <summary>
    /// Mirrors the dictionary keys in insertion order, so position i here and in the value list
    /// refer to the same record. Unity serializes these lists but not the dictionary.
    /// </summary>
    [SerializeField]
    private List<int> _prefInfoDicKeyList = new List<int>();

    [SerializeField]
    private List<PrefInfoData> _prefInfoDicValueList = new List<PrefInfoData>();

    public List<PrefData> StaticList
    {
        get { return _staticList; }
    }

    public List<PrefData> DynamicList
    {
        get { return _dynamicList; }
    }

    public List<PrefData> SpecialList
    {
        get { return _specialList; }
    }

    public List<PrefData> BombList
    {
        get
        {
            return _bombList;
        }
    }

    public List<PrefData> PropList
    {
        get { return _propList; }
    }

    public List<PrefData> CharacterList
    {
        get { return _characterList; }
    }

    public List<PrefData> BGList
    {
        get { return _bgList; }
    }

    /// <summary>
    /// Runs the whole load: prefabs, then XML, then applying the records to the prefabs. If the XML
    /// asset is missing, the prefab lists stay filled but no PrefData receives info. A second call
    /// appends the prefabs again, while keys already present are skipped by the duplicate check.
    /// </summary>
    public void LoadResources()
    {
        LoadPrefab();

        var xmlDoc = LoadXML("CoverObjectList");

        if (xmlDoc == null)
        {
            D.Log("Failed CoverObjectList XML load");
            return;
        }

        System.Xml.XmlElement rootXmlElement = xmlDoc.DocumentElement;

        // Any element without children, such as a comment, is skipped. A missing child tag makes
        // the indexer return null and throw, and a non-numeric value makes the parse throw.
        foreach (System.Xml.XmlNode innerXmlNode in rootXmlElement)
        {
            if (innerXmlNode.HasChildNodes == true)
            {
                var prefInfoStaticData = new PrefInfoData();

                prefInfoStaticData.Index = int.Parse(innerXmlNode["index"].InnerText);
                prefInfoStaticData.Name = innerXmlNode["name"].InnerText;
                prefInfoStaticData.Type = int.Parse(innerXmlNode["type"].InnerText);
                // Value1 is parsed with the invariant culture, so a decimal point reads the same
                // under every device locale. The int fields are parsed with the current culture.
                prefInfoStaticData.Value1 = float.Parse(innerXmlNode["value1"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                prefInfoStaticData.Resourcepath = innerXmlNode["resourcepath"].InnerText;

                prefInfoStaticData.Mass = int.Parse(innerXmlNode["mass"].InnerText);
                prefInfoStaticData.World = int.Parse(innerXmlNode["world"].InnerText);
                prefInfoStaticData.Coin = int.Parse(innerXmlNode["coin"].InnerText);
                prefInfoStaticData.Hidden = int.Parse(innerXmlNode["hidden"].InnerText);
                prefInfoStaticData.Auto = int.Parse(innerXmlNode["auto"].InnerText);
                prefInfoStaticData.Drop = int.Parse(innerXmlNode["drop"].InnerText);

                // When two entries share an index, the first one stays and the later one is logged
                // with the first's name and dropped. Neither parallel list changes.
                if (_prefInfoStaticDataDic.ContainsKey(prefInfoStaticData.Index))
                {
                    D.Log("Already has same key, index is " + _prefInfoStaticDataDic[prefInfoStaticData.Index].Index + " , name is " + _prefInfoStaticDataDic[prefInfoStaticData.Index].Name);
                    continue;
                }

                // All three stores are updated together, which keeps the key list as long as the
                // dictionary that SetPrefDataList counts.
                _prefInfoStaticDataDic.Add(prefInfoStaticData.Index, prefInfoStaticData);
                _prefInfoDicKeyList.Add(prefInfoStaticData.Index);
                _prefInfoDicValueList.Add(prefInfoStaticData);
            }
        }
        D.Log("PrefResources XML was Loaded");
        SetPrefDataList();
        D.Log("Applied XML StaticData to PrefData");
    }

    /// <summary>
    /// Static and Dynamic platforms each fill their own list. Bombs, Props and Characters are
    /// loaded twice, once into the combined special list and once into their own list. No list is
    /// cleared first, so every call appends.
    /// </summary>
    public void LoadPrefab()
    {
        LoadPrefabByPath("prefabs/Platforms/Static", ref _staticList);
        LoadPrefabByPath("prefabs/Platforms/Dynamic", ref _dynamicList);
        LoadPrefabByPath("prefabs/Bombs", ref _specialList);
        LoadPrefabByPath("prefabs/Props", ref _specialList);
        LoadPrefabByPath("prefabs/Characters", ref _specialList);

        LoadPrefabByPath("prefabs/Bombs", ref _bombList);
        LoadPrefabByPath("prefabs/Props", ref _propList);
        LoadPrefabByPath("prefabs/Characters", ref _characterList);
        LoadPrefabByPath("prefabs/BG", ref _bgList);
        LoadDummieByPath("prefabs/Dummies", ref _propDummyList);
    }

    /// <summary>
    /// Appends every asset under the Resources path whose GameObject carries a PrefData and skips
    /// objects without one. Each loaded asset is cast to GameObject, so any other asset type in the
    /// folder throws InvalidCastException.
    /// </summary>
    public void LoadPrefabByPath(string path, ref List<PrefData> list)
    {
        var prefs = Resources.LoadAll(path);
        var max = prefs.Length;
        for (var i = 0; i < max; i++)
        {
            PrefData pref = ((GameObject)prefs[i]).GetComponent<PrefData>();
            if (pref != null)
            {
                list.Add(pref);
            }
        }
    }

    /// <summary>
    /// The foreach casts each loaded asset to GameObject, so the folder must hold only GameObjects.
    /// Every one is added without any component check.
    /// </summary>
    public void LoadDummieByPath(string path, ref List<GameObject> list)
    {
        foreach (GameObject go in Resources.LoadAll(path))
        {
            if (go != null)
            {
                list.Add(go);
            }
        }
    }

    /// <summary>
    /// Walks the keys in insertion order, finds the prefab whose sprite name parses to each key and
    /// hands it that record. Keys with no matching prefab are skipped. For example, a key of 40001
    /// goes to the prefab whose sprite is named 40001.
    /// </summary>
    public void SetPrefDataList()
    {
        var max = _prefInfoStaticDataDic.Count;
        for (var i = 0; i < max; i++)
        {
            PrefData tempPref = FindMatchedPrefab(_prefInfoDicKeyList[i]);
            if (tempPref != null)
            {
                // SetPrefInfoData stores this same record object and sets its Count to -1, so the
                // dictionary entry shows that Count too.
                tempPref.SetPrefInfoData(_prefInfoStaticDataDic[_prefInfoDicKeyList[i]]);
            }
        }
    }

    /// <summary>
    /// Appends to the caller's list each dynamic prefab whose Drop flag is 1. The list is not
    /// cleared, so repeated calls add the same prefabs again.
    /// </summary>
    public void AddDropableDynamicToSpecial(ref List<PrefData> list)
    {
        var max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_dynamicList[i].Drop)
            {
                list.Add(_dynamicList[i]);
            }
        }
    }

    /// <summary>
    /// Runs the same search as FindMatchedPrefab and logs a line when nothing matches; the caller
    /// then still gets null.
    /// </summary>
    public PrefData GetPrefData(int index)
    {
        PrefData pref = FindMatchedPrefab(index);
        if (pref != null)
        {
            return pref;
        }
        else
        {
            D.Log("Index " + index + " item PrefData was null");
            return null;
        }
    }

    /// <summary>
    /// Matches by sprite name, not by applied info, in the order static, dynamic, character, prop,
    /// bomb, BG, and returns the first prefab whose name parses to index. Every sprite name met
    /// before a match must be a whole number, since int.Parse throws on other text, and a prefab
    /// without a sprite throws too. Returns null when no list matches.
    /// </summary>
    public PrefData FindMatchedPrefab(int index)
    {
        var max = _staticList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_staticList[i].SpriteName) == index)
            {
                return _staticList[i];
            }
        }
        max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_dynamicList[i].SpriteName) == index)
            {
                return _dynamicList[i];
            }
        }
        max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_characterList[i].SpriteName) == index)
            {
                return _characterList[i];
            }
        }
        max = _propList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_propList[i].SpriteName) == index)
            {
                return _propList[i];
            }
        }
        max = _bombList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_bombList[i].SpriteName) == index)
            {
                return _bombList[i];
            }
        }

        max = _bgList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_bgList[i].SpriteName) == index)
            {
                return _bgList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only forwards to FindMatchedPrefab, so it can also return a matching prefab that is not a
    /// platform.
    /// </summary>
    public PrefData FindMatchedPlatform(int index)
    {
        return FindMatchedPrefab(index);
    }

    /// <summary>
    /// Searches only the BG list by sprite name. With no match it returns the first background
    /// instead of null, which throws ArgumentOutOfRangeException when the list is empty.
    /// </summary>
    public PrefData FindMatchedBG(int index)
    {
        var max = _bgList.Count;
        for (var i = 0; i < max; i++)
        {
            if (int.Parse(_bgList[i].SpriteName) == index)
            {
                return _bgList[i];
            }
        }
        return _bgList[0];
    }

    /// <summary>
    /// Four indices are first remapped to six-digit dummy names made of the same digits followed by
    /// 1, e.g. 50310 becomes 503101. FindMatchedProp reverses this mapping.
    /// </summary>
    public GameObject FindMatchedDummy(int index)
    {
        if (index == 50310)
        {
            index = 503101;
        }
        if (index == 50311)
        {
            index = 503111;
        }
        if (index == 50312)
        {
            index = 503121;
        }
        if (index == 50313)
        {
            index = 503131;
        }

        // A dummy with a SpriteRenderer on its root is judged by that renderer alone. Only a root
        // without one falls back to the first renderer found among its children.
        for (int i = 0; i < _propDummyList.Count; i++)
        {
            SpriteRenderer spriteRenderer = null;
            spriteRenderer = _propDummyList[i].GetComponent<SpriteRenderer>();
            if (spriteRenderer != null && int.Parse(spriteRenderer.sprite.name) == index)
            {
                return _propDummyList[i];
            }

            if (spriteRenderer == null)
            {
                spriteRenderer = _propDummyList[i].GetComponentInChildren<SpriteRenderer>();
                if (spriteRenderer != null && int.Parse(spriteRenderer.sprite.name) == index)
                {
                    return _propDummyList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Picks a target sprite index from the world the game manager reports as entered. It then
    /// returns the first dummy whose root or child sprite name matches that index, or null if none
    /// does.
    /// </summary>
    public GameObject FindAddDummy()
    {

        int random = 3;
        int radIndex = 0;
        switch (GameManager.Instance.CurrEnterWorld)
        {
            case CURRWORLD.ONE:
                if (random == 0)
                {
                    radIndex = 50003;

                }
                else if (random == 1)
                {
                    radIndex = 50005;

                }
                else if (random == 2)
                {
                    radIndex = 50006;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
            case CURRWORLD.TWO:
                if (random == 0)
                {
                    radIndex = 50105;

                }
                else if (random == 1)
                {
                    radIndex = 50108;

                }
                else if (random == 2)
                {
                    radIndex = 50109;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
            case CURRWORLD.THR:
                if (random == 0)
                {
                    radIndex = 50205;

                }
                else if (random == 1)
                {
                    radIndex = 50208;

                }
                else if (random == 2)
                {
                    radIndex = 50209;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
            case CURRWORLD.FOUR:
                if (random == 0)
                {
                    radIndex = 50305;

                }
                else if (random == 1)
                {
                    radIndex = 50308;

                }
                else if (random == 2)
                {
                    radIndex = 50309;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
            case CURRWORLD.FIVE:
                if (random == 0)
                {
                    radIndex = 50405;

                }
                else if (random == 1)
                {
                    radIndex = 50408;

                }
                else if (random == 2)
                {
                    radIndex = 50409;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
            default:
                if (random == 0)
                {
                    radIndex = 50003;

                }
                else if (random == 1)
                {
                    radIndex = 50005;

                }
                else if (random == 2)
                {
                    radIndex = 50006;

                }
                else
                {
                    radIndex = 59999;
                }
                break;
        }

        // Uses the same root-then-child renderer rule as FindMatchedDummy.
        for (int i = 0; i < _propDummyList.Count; i++)
        {
            SpriteRenderer spriteRenderer = null;
            spriteRenderer = _propDummyList[i].GetComponent<SpriteRenderer>();
            if (spriteRenderer != null && int.Parse(spriteRenderer.sprite.name) == radIndex)
            {
                return _propDummyList[i];
            }

            if (spriteRenderer == null)
            {
                spriteRenderer = _propDummyList[i].GetComponentInChildren<SpriteRenderer>();
                if (spriteRenderer != null && int.Parse(spriteRenderer.sprite.name) == radIndex)
                {
                    return _propDummyList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by the Index in each prefab's applied info, not by sprite name, in the order
    /// dynamic, static, prop, character, bomb, BG. Returns the first name found, or null.
    /// </summary>
    public string FindMatchedItemName(int index)
    {
        var max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_dynamicList[i].Index == index)
            {
                return _dynamicList[i].ItemName;
            }
        }
        max = _staticList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_staticList[i].Index == index)
            {
                return _staticList[i].ItemName;
            }
        }
        max = _propList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_propList[i].Index == index)
            {
                return _propList[i].ItemName;
            }
        }
        max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_characterList[i].Index == index)
            {
                return _characterList[i].ItemName;
            }
        }
        max = _bombList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bombList[i].Index == index)
            {
                return _bombList[i].ItemName;
            }
        }

        max = _bgList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bgList[i].Index == index)
            {
                return _bgList[i].ItemName;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same key and list order as FindMatchedItemName but returns the prefab's current
    /// sprite instead of its name.
    /// </summary>
    public Sprite FindMatchedItemSprite(int index)
    {
        var max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_dynamicList[i].Index == index)
            {
                return _dynamicList[i].Sprite;
            }
        }
        max = _staticList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_staticList[i].Index == index)
            {
                return _staticList[i].Sprite;
            }
        }
        max = _propList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_propList[i].Index == index)
            {
                return _propList[i].Sprite;
            }
        }
        max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_characterList[i].Index == index)
            {
                return _characterList[i].Sprite;
            }
        }
        max = _bombList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bombList[i].Index == index)
            {
                return _bombList[i].Sprite;
            }
        }

        max = _bgList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bgList[i].Index == index)
            {
                return _bgList[i].Sprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Turns the four six-digit dummy indices back into the five-digit ones used by
    /// FindMatchedDummy, e.g. 503101 becomes 50310, before searching by info Index.
    /// </summary>
    public PrefData FindMatchedProp(int index)
    {
        if (index == 503101)
        {
            index = 50310;
        }
        if (index == 503111)
        {
            index = 50311;
        }
        if (index == 503121)
        {
            index = 50312;
        }
        if (index == 503131)
        {
            index = 50313;
        }

        // Dynamic prefabs count only when their Drop flag is set. The prop, character and bomb
        // lists follow, and static platforms and backgrounds are never searched.
        var max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_dynamicList[i].Drop && _dynamicList[i].Index == index)
            {
                return _dynamicList[i];
            }
        }
        max = _propList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_propList[i].Index == index)
            {
                return _propList[i];
            }
        }
        max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_characterList[i].Index == index)
            {
                return _characterList[i];
            }
        }

        max = _bombList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bombList[i].Index == index)
            {
                return _bombList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the character list by info Index and returns null when no character matches.
    /// </summary>
    public PrefData FIndMatchedCharacter(int index)
    {
        var max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_characterList[i].Index == index)
            {
                return _characterList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every character, prop, bomb, dynamic and static prefab whose World equals
    /// themaIndex, in that list order. Backgrounds are left out, and an unmatched world gives an
    /// empty list, never null.
    /// </summary>
    public List<PrefData> FindMatchedCurrThemaItemList(int themaIndex)
    {
        List<PrefData> tempList = new List<PrefData>();
        var max = _characterList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_characterList[i].World == themaIndex)
            {

                tempList.Add(_characterList[i]);
            }
        }
        max = _propList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_propList[i].World == themaIndex)
            {
                tempList.Add(_propList[i]);
            }
        }

        max = _bombList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_bombList[i].World == themaIndex)
            {
                tempList.Add(_bombList[i]);
            }
        }

        max = _dynamicList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_dynamicList[i].World == themaIndex)
            {
                tempList.Add(_dynamicList[i]);
            }
        }

        max = _staticList.Count;
        for (var i = 0; i < max; i++)
        {
            if (_staticList[i].World == themaIndex)
            {
                tempList.Add(_staticList[i]);
            }
        }

        return tempList;
    }

    public GameObject GetThemaClosed()
    {
        return _themaClosed;
    }

    /// <summary>
    /// Classifies an index by numeric range alone, without looking at any list. 20000-29999 gives
    /// CHARACTER, 30000-39999 gives DYNAMIC and 40000-49999 gives STATIC. Both 50000-59999 and
    /// everything below 20000, negatives included, give PROP. Anything from 60000 up falls through
    /// to BG, so 503101 gives BG while 50310 gives PROP.
    /// </summary>
    public PrefSort GetPrefSort(int index)
    {
        if (20000 <= index && index < 30000)
        {
            return PrefSort.CHARACTER;
        }
        else if (30000 <= index && index < 40000)
        {
            return PrefSort.DYNAMIC;
        }
        else if (40000 <= index && index < 50000)
        {
            return PrefSort.STATIC;
        }
        else if (50000 <= index && index < 60000)
        {
            return PrefSort.PROP;
        }
        else if (index < 20000)
        {
            return PrefSort.PROP;
        }
        else
        {
            return PrefSort.BG;
        }
    }
}
