/*
 * Deactivates its object _lifeTime seconds after each enable; disabling it sooner cancels the
 * pending timer.
 */
using UnityEngine;
using System.Collections;

public class CPBehaviour : MonoBehaviour
{
	public float	_lifeTime;

	void OnEnable()
	{
		StartCoroutine("WaitForDisable");
	}

	IEnumerator WaitForDisable()
	{
		yield return new WaitForSeconds (_lifeTime);
		gameObject.SetActive (false);
	}

	void OnDisable()
	{
		StopCoroutine ("WaitForDisable");
	}
}
