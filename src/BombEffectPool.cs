/*
 * Keeps two pools of effect objects, bomb and fuse, each parented under its own serialized holder.
 * Callers add created objects with the Push methods and reuse them through the Pop methods. A Pop
 * method returns the first pooled object that is inactive in the hierarchy, or null when none is
 * free, and does not activate it. Used fuses go back, inactive, under the fuse holder.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombEffectPool : MonoBehaviour {




	/// <summary>
	/// Found by searching the scene on first access and cached; it stays null while no instance
	/// exists.
	/// </summary>
	private static BombEffectPool _instance = null;
	public static BombEffectPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(BombEffectPool)) as BombEffectPool;
			}
			return _instance;
		}
	}

	[SerializeField]
	GameObject _fuseParent;
	[SerializeField]
	GameObject _bombParent;

	List<GameObject> _fusePoolList = new List<GameObject>();
	List<GameObject> _bombPoolList = new List<GameObject>();

	public void PushToBombEffect( ref GameObject createdObj )
	{
		createdObj.transform.SetParent(_bombParent.transform);
		_bombPoolList.Add(createdObj);
	}
	public GameObject PopToBombEffect()
	{
		for(int i=0; i<_bombPoolList.Count; i++){
			if(!_bombPoolList[i].activeInHierarchy){
				return _bombPoolList[i];
			}
		}
		return null;
	}
	public void PushToFuseEffect( ref GameObject createdObj )
	{
		createdObj.transform.SetParent(_fuseParent.transform);
		_fusePoolList.Add(createdObj);
	}
	public GameObject PopToFuseEffect()
	{
		for(int i=0; i<_fusePoolList.Count; i++){
			if(!_fusePoolList[i].activeInHierarchy){
				return _fusePoolList[i];
			}
		}
		return null;
	}
	public void ReturnUsedFuse(ref GameObject usedGO){
		if (usedGO == null) {
			return;
		}
		usedGO.transform.SetParent(_fuseParent.transform);
		usedGO.SetActive (false);
	}

	/// <summary>
	/// Deactivates every bomb effect but keeps each in the list for later reuse.
	/// </summary>
	public void AllDeactiveBombEffect(){
		for(int i=0; i<_bombPoolList.Count; i++){
			print("AllDeactiveBombEffect");
			_bombPoolList[i].SetActive(false);
		}
	}

}
