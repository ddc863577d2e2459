/*
 * Serializable settings of one level: cloud delay, line height, background index and the platform
 * and prop lists, all exposed read-only. Both SetCustomData overloads replace all of these except
 * _levelIndex. The short overload fixes the cloud delay at 2 and the line height at 0.9.
 */
using UnityEngine;
using System.Collections.Generic;

 [System.Serializable]
public class CustomLevelData {

	/// <summary>
	/// _levelIndex has no setter here and gets its value only from serialized data.
	/// </summary>
	[SerializeField]
	private int _levelIndex;
	
	[SerializeField]
	private float _cloudDelay;
	
	[SerializeField]
	private float _linePosY;

	[SerializeField]
	private int _bgIndex;

	public int LevelIndex
	{
		get { return _levelIndex; }
	}

	public float CloudDelay
	{
		get { return _cloudDelay; }
	}

	public float LinePosY
	{
		get { return _linePosY; }
	}

	[SerializeField]
	private List<LevelObjData> _platformList = new List<LevelObjData>();

	[SerializeField]
	private List<LevelObjData> _propList = new List<LevelObjData>();

	public List<LevelObjData> PlatformList
	{
		get
		{
			return _platformList;
		}
	}

	public List<LevelObjData> PropList
	{
		get
		{ 
			return _propList;
		}
	}

	public int BgIndex
	{
		get 
		{
			return _bgIndex;
		}
	}

	public void SetCustomData(List<LevelObjData> platform, List<LevelObjData> prop, int bgIndex)
	{
		_cloudDelay = 2f;
		_linePosY = 0.9f;
		// The lists are kept by reference, so later changes to the caller's lists show here.
		_platformList = platform;
		_propList = prop;
		_bgIndex = bgIndex;
	}

	public void SetCustomData(List<LevelObjData> platform, List<LevelObjData> prop, float cloudDelay, float linePosY, int bgIndex)
	{
		_cloudDelay = cloudDelay;
		_linePosY = linePosY;
		_platformList = platform;
		_propList = prop;
		_bgIndex = bgIndex;
	}
}
