/*
 * On each enable, plays clip 4 and then, after 0.5 s, hides itself and clears the dummy's overlap
 * state.
 */
using UnityEngine;
using System.Collections;

public class ExplosionBehaviour : MonoBehaviour {
	AudioSource audioSource;
	private float animLength;
	void OnEnable() {
		audioSource = GetComponent<AudioSource>();
		audioSource.clip = SoundTableManager.Instance.GetAudioClip(4);
		audioSource.Play();
		animLength = 0.5f;
		StartCoroutine("KillOnAnimationEnd");
	}

	IEnumerator KillOnAnimationEnd(){
		yield return new WaitForSeconds(animLength);
		gameObject.SetActive(false);
		DummyBehaviour.Instance.ManualTriggerExit2D();
	}
}
