/*
 * Scene-wide pool of preview platform objects, each parented under this object when pushed. Pop
 * activates and returns the first inactive object whose PrefData Index equals the requested index,
 * or returns null when none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreviewPlatformPool : MonoBehaviour
{
	//인스턴스
	private static PreviewPlatformPool _instance = null;
	public static PreviewPlatformPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PreviewPlatformPool)) as PreviewPlatformPool;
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
