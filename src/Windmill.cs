using UnityEngine;

public class Windmill : MonoBehaviour {

	public Transform _destTransform;
	public float _speed;
	public float _rotateToward;
	
	// Update is called once per frame
	void Update () {
		// The sign of _rotateToward sets the direction. The rate is _speed × _rotateToward degrees
		// per second.
		_destTransform.Rotate(0f, 0f, _speed * _rotateToward * Time.deltaTime);
	}
}
