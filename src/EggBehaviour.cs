/*
 * Drop shows an egg for a bird reward and lets it fall by physics. Once its local y passes below
 * -2.7, it freezes, plays clip 11, shows the broken egg and resets itself a second later. Init
 * must run before Drop because it caches the AudioSource.
 */
using UnityEngine;
using System.Collections;

public class EggBehaviour : MonoBehaviour {
	[SerializeField] private GameObject _unbrokenEgg;
	[SerializeField] private GameObject _brokenEgg;
	[SerializeField] private SpriteRenderer _rewardIcon;
	[SerializeField] private TextMesh _rewardCountTextMesh;
	[SerializeField] private Rigidbody2D _rigid;

	private Reward _currReward;

	private bool _isDropping;
	private AudioSource _audioSource;
	public void Init() {
		_audioSource = GetComponent<AudioSource>();
		gameObject.SetActive(false);
		_unbrokenEgg.SetActive(true);
		_brokenEgg.SetActive(false);
		_rigid.isKinematic = false;
		_isDropping = false;
	}
	private void Update() {
		if (_isDropping) {
			// Clearing the flag first keeps the break sequence from starting again on later
			// frames.
			if (transform.localPosition.y < -2.7f) {
				_isDropping = false;
				StartCoroutine(ShowRewardSyquence());
			}
		}
	}
	public void Drop(BirdInfo birdInfo) {
		// The reward is stored, but the icon comes from SpriteResources rather than from the
		// reward.
		_currReward = birdInfo._birdReward;
		SetRewardInfo();
		_isDropping = true;
		gameObject.SetActive(true);
	}
	private void SetRewardInfo() {
		_rewardIcon.sprite = SpriteResources.Instance.GetBirdRewardSprite ();
	}

	private IEnumerator ShowRewardSyquence() {
		// Kinematic stops the fall so the broken egg stays where it landed.
		_rigid.isKinematic = true;
		_audioSource.clip = SoundTableManager.Instance.GetAudioClip(11);
		_audioSource.loop = false;
		_audioSource.Play();
		_unbrokenEgg.SetActive(false);
		_brokenEgg.SetActive(true);
		yield return new WaitForSeconds(1);
		Init();
	}
}
