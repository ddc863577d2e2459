/*
 * Holds one row of the CoverObjectList XML as public fields that Unity can serialize, each with a
 * matching get/set property. The loader fills every property except Count, which PrefData sets on
 * its own.
 */
using UnityEngine;

[System.Serializable]
public class PrefInfoData
{
    public int _index;
    public string _name;
    public int _type;
    public float _value1;
    /// <summary>
    /// _bombTrigger and _value3 have no property and the loader never reads them from the XML, so
    /// they keep their serialized or default values.
    /// </summary>
    public int _bombTrigger;
    public float _value3;
    public int _count;
    public string _resourcepath;
    public int _mass;
    public int _world;
    public int _coin;
    /// <summary>
    /// Hidden, Auto and Drop are kept as ints, and PrefData reads Hidden and Drop as true only when
    /// they equal 1.
    /// </summary>
    public int _hidden;
    public int _auto;
    public int _drop;

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }
    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }
    public float Value1
    {
        get { return _value1; }
        set { _value1 = value; }
    }
    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }
    public string Resourcepath
    {
        get { return _resourcepath; }
        set { _resourcepath = value; }
    }
    public int Mass
    {
        get { return _mass; }
        set { _mass = value; }
    }
    public int World
    {
        get { return _world; }
        set { _world = value; }
    }
    public int Coin
    {
        get { return _coin; }
        set { _coin = value; }
    }
    public int Hidden
    {
        get { return _hidden; }
        set { _hidden = value; }
    }
    public int Auto
    {
        get { return _auto; }
        set { _auto = value; }
    }
    public int Drop
    {
        get { return _drop; }
        set { _drop = value; }
    }
}
