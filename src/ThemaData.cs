/*
 * Holds a theme's clear counters and whether it is open.
 */
using UnityEngine;

[System.Serializable]
public class ThemaData
{
    public int _thema;
    public int _maxClearCount;
    public int _clearCount;
    public int _currClearCount;
    public bool _isOpen;
}
