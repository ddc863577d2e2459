/*
 * Scene-wide pool of platform objects, each parented under this object when pushed. Pop takes the
 * first inactive object whose PrefData Index matches, activates it and returns it, or returns null
 * when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformPool : MonoBehaviour
{
	//인스턴스
	private static PlatformPool _instance = null;
	public static PlatformPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PlatformPool)) as PlatformPool;
			}
			return _instance;
		}
	}

	List<GameObject> _pool = new List<GameObject>();

	public void Push( ref GameObject createdObj )
	{
		createdObj.transform.SetParent(transform);
		_pool.Add(createdObj);
	}
	public GameObject Pop(int index)
	{
		for(int i=0; i<_pool.Count; i++){
			if(!_pool[i].activeInHierarchy && _pool[i].GetComponent<PrefData>().Index == index){
				_pool[i].SetActive(true);
				return _pool[i];
			}
		}
		return null;
	}
}
