/*
 * Builds the catalogue of placeable objects: prefabs with a PrefData component are gathered from
 * Resources folders into category lists, then rows of the CoverObjectList XML are matched to those
 * prefabs and pushed into them. Matching compares a prefab's SpriteName with the row index written
 * as a string, so prefab naming carries the link between table and asset. LoadResources runs the
 * whole sequence, and the Find methods afterwards search the lists in fixed orders and return the
 * first hit or null. Lists are only appended to, so loading twice duplicates entries.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ObjectTableManager : XMLParser
{

    static ObjectTableManager _instance;

    public static ObjectTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ObjectTableManager)) as ObjectTableManager;

                return _instance;
            }

            return _instance;
        }
    }

    /// <summary>
    /// GetThemaClosed returns this as it is; it is assigned in the inspector, not loaded here.
    /// </summary>
    [SerializeField]
    GameObject _themaClosed;

    [SerializeField] List<PrefData> _staticList = new List<PrefData>();
    [SerializeField] List<PrefData> _dynamicList = new List<PrefData>();
    /// <summary>
    /// Gets the Bombs, Props and Characters folders together, so it holds the same components as
    /// the three separate lists below.
    /// </summary>
    [SerializeField] List<PrefData> _specialList = new List<PrefData>();
    [SerializeField] List<PrefData> _bombList = new List<PrefData>();
    [SerializeField] List<PrefData> _propList = new List<PrefData>();
    [SerializeField] List<PrefData> _characterList = new List<PrefData>();
    /// <summary>
    /// Holds bare GameObjects from the Dummies folder, which FindMatchedDummy searches by sprite
    /// name rather than through PrefData.
    /// </summary>
    [SerializeField] List<GameObject> _propDummyList = new List<GameObject>();
    [SerializeField] List<GameObject> _themaList = new List<GameObject>();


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
        get { return _bombList; }
    }

    public List<PrefData> PropList
    {
        get { return _propList; }
    }

    public List<PrefData> CharacterList
    {
        get { return _characterList; }
    }

    #region XML 데이터 딕셔너리

    /// <summary>
    /// Maps a row index to its parsed PrefInfoData; it is not serialized, so only the two lists
    /// below show in the inspector.
    /// </summary>
    Dictionary<int, PrefInfoData> _prefInfoStaticDataDic = new Dictionary<int, PrefInfoData>();

    /// <summary>
    /// The key and value lists are appended together with the dictionary, so they stay parallel and
    /// in XML row order; SetPrefDataList walks the key list by position.
    /// </summary>
    [SerializeField]
    List<int> _prefInfoDicKeyList = new List<int>();

    [SerializeField]
    List<PrefInfoData> _prefInfoDicValueList = new List<PrefInfoData>();

    #endregion


    public void LoadResources()
    {
        //Prefabs 폴더 로드
        LoadPrefab();

        // Prefabs are collected before parsing because SetPrefDataList, at the end, can attach
        // rows only to prefabs already in the lists.
        XmlDocument xmlDoc = LoadXML("CoverObjectList");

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

                PrefInfoData prefInfoData = new PrefInfoData();

                prefInfoData.Index =                    int.Parse(node["index"].InnerText);
                prefInfoData.Name =                     node["name"].InnerText;
                prefInfoData.Type =                     int.Parse(node["type"].InnerText);
                // Invariant culture makes text like 1.5 parse the same on devices whose locale
                // uses a comma as the decimal separator.
                prefInfoData.Value1 =                   float.Parse(node["value1"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                prefInfoData.Resourcepath =             node["resourcepath"].InnerText;

                // A repeated index keeps the first row and skips the parallel lists as well,
                // keeping all three in step.
                if ( _prefInfoStaticDataDic.ContainsKey( prefInfoData.Index ) )
                {
                    D.Log("Already has same key, index is " + _prefInfoStaticDataDic[prefInfoData.Index].Index + " , name is "
                        + _prefInfoStaticDataDic[prefInfoData.Index].Name);
                }
                else
                {
                    _prefInfoStaticDataDic.Add(prefInfoData.Index, prefInfoData);

                    _prefInfoDicKeyList.Add( prefInfoData.Index );
                    _prefInfoDicValueList.Add(prefInfoData);

                }
            }
        }

        D.Log("PrefResources XML was Loaded");

        // Skipped when the XML fails to load, which leaves the prefabs without table data.
        SetPrefDataList();
        D.Log("Applied XML StaticData to PrefData");
    }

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
        LoadDummieByPath("prefabs/Dummies", ref _propDummyList);
    }

    /// <summary>
    /// Appends to the given list without clearing it; an empty or missing folder adds nothing.
    /// </summary>
    public void LoadPrefabByPath(string path, ref List<PrefData> list)
    {
        Object[] objArray;

        // LoadAll with no type returns every asset under the path, and the cast below expects each
        // one to be a GameObject.
        objArray = Resources.LoadAll(path);

        for (int i = 0; i < objArray.Length; ++i)
        {
            // objArray는 Prefab의 Object 배열이므로 프리팹에 붙어 있는 Data 스크립트를 리스트에 refernece한다.
            PrefData checkData = ((GameObject)objArray[i]).GetComponent<PrefData>();

            // Prefabs without a PrefData component are left out.
            if (checkData != null)
            {
                list.Add(checkData);
            }
        }
    }

    public void LoadDummieByPath(string path, ref List<GameObject> list)
    {
        Object[] objArray;

        objArray = Resources.LoadAll(path);

        for (int i = 0; i < objArray.Length; ++i)
        {
            // Every asset under Dummies is taken as a GameObject, and entries are kept whether or
            // not they carry a SpriteRenderer.
            GameObject gameObj = (GameObject)objArray[i];

            if (gameObj != null)
            {
                list.Add(gameObj);
            }
        }
    }

    /// <summary>
    /// XML 로딩을 통해서 읽은 Index, Name, Type, value1, path의 데이터를 PrefData에 대입한다.
    /// Key값인 인덱스와 이름이 일치하는 프리팹을 Prefab 리스트에서 찾고 prefData에 할당한다.
    /// </summary>
    public void SetPrefDataList ()
    {
        for ( int i = 0; i < _prefInfoStaticDataDic.Count; ++i )
        {
            // For index 105 the search looks for a prefab whose SpriteName is "105"; rows with no
            // such prefab are passed over without a log.
            PrefData prefData = FindMatchedPrefab(_prefInfoDicKeyList[i].ToString());

            if (prefData != null)
            {
                print(_prefInfoStaticDataDic[_prefInfoDicKeyList[i]].Index + " // " + _prefInfoStaticDataDic[_prefInfoDicKeyList[i]].Resourcepath);

                prefData.SetPrefInfoData(_prefInfoStaticDataDic[_prefInfoDicKeyList[i]]);
            }
        }

    }

    /// <summary>
    /// 인덱스로 검색해서 해당하는 PrefData 리턴
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public PrefData GetPrefData(int index)
    {

        // Logs and returns null when no searched list has a matching SpriteName.
        PrefData prefData = FindMatchedPrefab(index.ToString());

        if (prefData != null)
        {
            return prefData;
        }

        D.Log("Index " + index + " item PrefData was null");

        return null;
    }   

    /// <summary>
    /// PrefData를 오브젝트 이름으로 검색해서 리턴한다.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public PrefData FindMatchedPrefab(string name)
    {

        // The order is static, dynamic, character, prop, then bomb, and the first SpriteName match
        // wins, so a name shared across categories resolves to the earliest. _specialList is not
        // searched, because its entries also sit in the bomb, prop and character lists.
        for (int i = 0; i < _staticList.Count; ++i)
        {
            if (_staticList[i].SpriteName == name)
                return _staticList[i];
        }

        for (int i = 0; i < _dynamicList.Count; ++i)
        {
            if (_dynamicList[i].SpriteName == name)
                return _dynamicList[i];
        }

        for (int i = 0; i < _characterList.Count; ++i)
        {
            if (_characterList[i].SpriteName == name)
                return _characterList[i];
        }

        for (int i = 0; i < _propList.Count; ++i)
        {
            if (_propList[i].SpriteName == name)
                return _propList[i];
        }

        for (int i = 0; i < _bombList.Count; ++i)
        {
            if (_bombList[i].SpriteName == name)
                return _bombList[i];
        }

        return null;
    }

    public PrefData FindMatchedPlatform(string name)
    {

        // Searches every category, not only the platform lists.
        return FindMatchedPrefab(name);
    }

    public GameObject FindMatchedDummy(string name)
    {
        // Matching is on the SpriteRenderer's sprite name: the dummy's own renderer if it has one,
        // otherwise the first renderer found among its children.
        for (int i = 0; i < _propDummyList.Count; ++i)
        {
            SpriteRenderer dummySpriteRenderer = null;

            dummySpriteRenderer = _propDummyList[i].GetComponent<SpriteRenderer>();

            if (dummySpriteRenderer != null)
            {
                if (dummySpriteRenderer.sprite.name == name)
                    return _propDummyList[i];
            }

            if (dummySpriteRenderer == null)
            {
                // Reached only when the root has no SpriteRenderer.
                dummySpriteRenderer = _propDummyList[i].GetComponentInChildren<SpriteRenderer>();

                if (dummySpriteRenderer != null && dummySpriteRenderer.sprite.name == name)
                    return _propDummyList[i];

            }
        }

        return null;
    }

    public string FindMatchedItemName(int index)
    {
        // Matches on the PrefData Index rather than on SpriteName, in the order dynamic, static,
        // prop, character, bomb, and returns that entry's ItemName.
        for (int i = 0; i < _dynamicList.Count; ++i)
        {
            if (_dynamicList[i].Index == index)
                return _dynamicList[i].ItemName;
        }

        for (int i = 0; i < _staticList.Count; ++i)
        {
            if (_staticList[i].Index == index)
                return _staticList[i].ItemName;
        }

        for (int i = 0; i < _propList.Count; ++i)
        {
            if (_propList[i].Index == index)
                return _propList[i].ItemName;
        }

        for (int i = 0; i < _propList.Count; ++i)
        {
            if (_propList[i].Index == index)
                return _propList[i].ItemName;
        }

        for (int i = 0; i < _characterList.Count; ++i)
        {
            if (_characterList[i].Index == index)
                return _characterList[i].ItemName;
        }

        for (int i = 0; i < _bombList.Count; ++i)
        {
            if (_bombList[i].Index == index)
                return _bombList[i].ItemName;
        }

        return null;
    }

    public PrefData FindMatchedProp(string name)
    {
        // Looks only in the prop, character and bomb lists, in that order, and skips the
        // platforms.
        for (int i = 0; i < _propList.Count; ++i)
        {
            if (_propList[i].SpriteName == name)
                return _propList[i];
        }

        for (int i = 0; i < _characterList.Count; ++i)
        {
            if (_characterList[i].SpriteName == name)
                return _characterList[i];
        }

        for (int i = 0; i < _bombList.Count; ++i)
        {
            if (_bombList[i].SpriteName == name)
                return _bombList[i];
        }

        return null;
    }


    public PrefData FIndMatchedCharacter(string name)
    {
        // Only the character list is searched.
        for (int i = 0; i < _characterList.Count; ++i)
        {
            if (_characterList[i].SpriteName == name)
                return _characterList[i];
        }


        return null;
    }

    public GameObject GetThemaClosed()
    {
        return _themaClosed;
    }
}
