/*
 * Spins this object about the forward axis whenever it is enabled or StartRoullet is called, and
 * restarts any spin already in progress. The spin speeds up, slows down, then creeps until its z
 * angle is within 10 degrees of rotation.
 */
using UnityEngine;
using System.Collections;

public class Roullet : MonoBehaviour {

	public float rotation;
	public bool selectBtn;
	void OnEnable () {
		StartRoullet ();
	}

	public void StartRoullet()
	{
		StopCoroutine ("Roulleting");
		StartCoroutine ("Roulleting");
	}
	
	IEnumerator Roulleting()
	{
		float accelateValue = 0;
		yield return null;

		while (accelateValue < 60) {
			transform.RotateAround (Vector3.forward, accelateValue * Time.deltaTime);
			accelateValue += 0.5f;
			yield return new WaitForSeconds (0.05f);
		}

		accelateValue = 60;
		while (accelateValue > 2) {
			transform.RotateAround (Vector3.forward, accelateValue * Time.deltaTime);
			accelateValue -= 0.5f;
			yield return new WaitForSeconds (0.05f);
		}

		// Keeps turning at the last speed, 2, until z lies strictly between rotation-10 and
		// rotation+10; for example, rotation 90 stops between 80 and 100.
		while (true) {
			if (transform.rotation.eulerAngles.z > (rotation - 10) &&
			    transform.rotation.eulerAngles.z < (rotation + 10)) {
				print ("stop" + transform.rotation.eulerAngles.z);
				break;
			}
			transform.RotateAround (Vector3.forward, accelateValue * Time.deltaTime);
			yield return new WaitForSeconds (0.05f);
		}
		print (transform.rotation.eulerAngles.z);
	}
}
