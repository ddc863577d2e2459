/*
 * Base for props that plays a drop sound when created and a bounce sound at most once per enable,
 * after a set delay. Missing clips fall back to table clips 2 and 3.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class IngameObjectBehaviour : MonoBehaviour {
	protected AudioSource _propAudioSource;
	[SerializeField] protected AudioClip _dropAudioClip;
	[SerializeField] protected AudioClip _boundAudioClip;
	[SerializeField] protected float _audioClipDelayTime;
	bool _isPlayed;
	/// <summary>
	/// Instantiating an active prefab runs this at once, so PlayCreateSound can follow directly
	/// after Instantiate.
	/// </summary>
	protected virtual void OnEnable() {
		if(_propAudioSource == null) {
			_propAudioSource = GetComponent<AudioSource>();
		}
		if(_dropAudioClip == null) {
			_dropAudioClip = SoundTableManager.Instance.GetAudioClip(2);
		}
		if(_boundAudioClip == null) {
			_boundAudioClip = SoundTableManager.Instance.GetAudioClip(3);
		}
	}

	public void PlayCreateSound() {
		_propAudioSource.PlayOneShot(_dropAudioClip);
	}

	protected void PlaySound() {
		// The flag limits each enable to one bounce sound, and OnDisable resets it.
		if(_isPlayed == false) {
			_isPlayed = true;
			StartCoroutine("DelaySound");
		}
	}

	private IEnumerator DelaySound() {
		yield return new WaitForSeconds(_audioClipDelayTime);
		_propAudioSource.PlayOneShot(_boundAudioClip);
	}

	/// <summary>
	/// The audio source and the bounce state are cleared; the clips are kept, so a reused object
	/// keeps its Inspector clips.
	/// </summary>
	void OnDisable() {
		// Stopped by name because DelaySound was started by name.
		StopCoroutine("DelaySound");
		_propAudioSource = null;
		_isPlayed = false;
	}
}
