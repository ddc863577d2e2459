/*
 * Pairs a user-made level with its title, author, rating, count and date. SetData fills all of
 * these but leaves _mainLevelIndex unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class UserCustomLevelData
{
    public string _name;
    public string _author;
    public int _rating;
    public int _count;
    public int _date;
    public CustomLevelData _levelData;
    public int _mainLevelIndex;

    public void SetData(string title, string author, int rating, int count, int date, CustomLevelData data)
    {
        _name = title;
        _author = author;
        _rating = rating;
        _count = count;
        _date = date;
        _levelData = data;
    }
}
