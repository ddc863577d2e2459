/*
 * Runs the wheel joint's motor only while something is in 2D contact with this object.
 */
using UnityEngine;

public class StaticCog : MonoBehaviour {

	WheelJoint2D wheelJoint;
	void Awake()
	{
		wheelJoint = GetComponent<WheelJoint2D> ();
	}
	void OnCollisionEnter2D(Collision2D col)
	{
		print ("1");
		wheelJoint.useMotor = true;
	}

	void OnCollisionExit2D(Collision2D col)
	{
		print ("2");
		wheelJoint.useMotor = false;
	}
}
