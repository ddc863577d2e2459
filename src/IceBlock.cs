/*
 * Keeps a block whole until an object tagged InGameObjects hits it, then turns off the block's own
 * collider and lets its child pieces move under physics. Awake captures the child colliders,
 * rigidbodies, transforms and start positions in matching order. Each enable makes the block whole
 * again with child physics off.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBlock : MonoBehaviour {

	public Collider2D _thisCollider;
	List<Collider2D> _childCollider = new List<Collider2D>();
	List<Rigidbody2D> _childRigidbody = new List<Rigidbody2D>();
	List<Transform> _childTransform = new List<Transform>();
	List<Vector3> _childOrgPosition = new List<Vector3>();

	void Awake()
	{
		print (transform.childCount);
		for (int i = 0; i < transform.childCount; i++) {
			print (transform.GetChild (i).name);
			_childCollider.Add (transform.GetChild (i).GetComponent <Collider2D>());
			_childRigidbody.Add (transform.GetChild (i).GetComponent <Rigidbody2D>());
			_childTransform.Add (transform.GetChild (i).GetComponent <Transform>());
			_childOrgPosition.Add(_childTransform [i].localPosition);
		}
	}

	void OnEnable()
	{
		_thisCollider.enabled = true;
		ChildPhysicsEnable (false);
	}
	void SaveOrgPosition(){
		for (int i = 0; i < _childTransform.Count; i++) {
			_childTransform [i].localPosition = _childOrgPosition [i];
		}
	}

	/// <summary>
	/// true enables the child colliders and makes their bodies dynamic; false disables them and
	/// makes the bodies kinematic.
	/// </summary>
	void ChildPhysicsEnable(bool trigger){
		for (int i = 0; i < _childCollider.Count; i++) {
			_childCollider [i].enabled = trigger;
			_childRigidbody [i].isKinematic = !trigger;
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if(col.transform.tag.Equals("InGameObjects")){
			_thisCollider.enabled = false;
			ChildPhysicsEnable (true);
		}
	}


}
