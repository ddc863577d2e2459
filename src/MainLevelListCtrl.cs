/*
 * Loads _mainLevelMax built-in levels through FileIO into a list and serves them by 1-based level
 * number or as a range.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainLevelListCtrl : MonoBehaviour {
	[SerializeField]
	private int _mainLevelMax;
	
	private static MainLevelListCtrl _instance;
	public static MainLevelListCtrl Instance
	{
		get
		{
			if ( _instance == null )
			{
				return _instance = FindObjectOfType(typeof(MainLevelListCtrl)) as MainLevelListCtrl;
			}			
			return _instance;
		}		
	}


	public List<UserCustomLevelData> _mainLevelList = new List<UserCustomLevelData>();

	public void SetLevelListByFile()
	{
		// Each call appends, so calling it twice doubles the list. A missing level resource gives
		// null, and the next line then throws.
		for(int i = 1; i < _mainLevelMax + 1 ; i ++)
		{
			_mainLevelList.Add (FileIO.Instance.readMainLevelData(i));
			_mainLevelList[i-1]._mainLevelIndex = i;
		}
	}

	public UserCustomLevelData GetLevelData(int index)
	{
		// Level numbers are 1-based: 1 gives element 0, and 0 or anything past the list gives
		// null.
		return index < 1 || index > _mainLevelList.Count ? null : _mainLevelList [index - 1];
	}

	public List<UserCustomLevelData> GetLevelListByIndex(int startIndex, int lastIndex)
	{
		if (lastIndex > _mainLevelMax) {
			lastIndex = _mainLevelMax;
		}

		if (startIndex > _mainLevelMax) {
			return null;
		}

		List<UserCustomLevelData> returnList = new List<UserCustomLevelData> ();
		// Here indexes are 0-based list positions with an exclusive end: (0, 10) returns levels 1
		// to 10.
		for(int i = startIndex; i < lastIndex; i ++){
			returnList.Add(_mainLevelList[i]);
		}
		
		
		
		return returnList;
	}

}
