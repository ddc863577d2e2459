/*
 * Caches its collider's first path on enable, then switches the collider off.
 */
using UnityEngine;

public class DummyObjBehaviour : MonoBehaviour {
	public PolygonCollider2D currColl;
	public Vector2[] colPoints;
	void OnEnable() {
		currColl = GetComponent<PolygonCollider2D>();
		colPoints = currColl.GetPath(0);
		currColl.enabled = false;
	}
}
