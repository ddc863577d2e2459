/*
 * Turns single-touch input into game actions, and the space key also spawns. While a bird is
 * showing, a tap on a BIRD-tagged collider broadcasts TouchBird with the stored reward. Otherwise,
 * after the start delay, a touch lets the dummy follow and lifting the finger spawns the prop
 * matching the dummy's sprite. Set starts level block creation, whose callback either releases the
 * bird or ends the egg reward step. That step runs the stored callback, re-enables platforms and
 * reopens input after 0.3 s.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IngameController : MonoBehaviour {

	private static IngameController _instance;

	private Action _waitingDummyListSet;

	private bool _waitGameStart = true;

	private bool _isAppearBird;
	private BirdInfo _birdInfo;

	private Reward _birdReward;

	private bool dragging;
	/// <summary>
	/// Looks the controller up once and caches it; it stays null if the scene has none.
	/// </summary>
	public static IngameController Instance {
		get {
			if(_instance == null) {
                return _instance = FindObjectOfType(typeof(IngameController)) as IngameController;
            } else {
                return _instance;
            }
		}
	}
	public bool WaitGameStart {
		get {
			return _waitGameStart;
		}
		set {
			_waitGameStart = value;
		}
	}

	public bool IsManual { get; set; }

	void Update() {
		if(Input.GetKeyDown(KeyCode.Space)) {
			Spawn();
		}
		// Zero or several touches reset dragging and skip all touch handling.
		if(Input.touchCount != 1) { // if there are no touches on the screen.
			dragging = false;
			return;
		}
		if (_isAppearBird) {
			Touch touch = Input.touches[0];
			Vector3 pos = touch.position;
			// A zero-direction ray makes this a point test at the touch's world position.
			Ray2D ray = new Ray2D(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
			if(hit.collider != null) {
				if(hit.transform.tag.Equals("BIRD")) {
					_birdInfo._touchPos = pos;
					_birdInfo._birdReward = _birdReward;
					// BroadcastMessage reaches this object and its children, and clearing the flag
					// and info afterwards limits each bird to one touch.
					BroadcastMessage("TouchBird", _birdInfo, SendMessageOptions.DontRequireReceiver);
					_isAppearBird = false;
					_birdInfo = default(BirdInfo);
				}
			}
		} else {
			if(!WaitGameStart) {
				// Returning while overlapping also skips the manual speed handling below.
				DummyBehaviour.Instance.IsStartControll = true;
				if(DummyBehaviour.Instance.IsOverlap)
					return;
				Touch touch = Input.touches[0];
				Vector3 pos = touch.position;
				Ray myRay = Camera.main.ScreenPointToRay(pos);
				switch(touch.phase) {
				case TouchPhase.Began:
					dragging = true;
					break;
				case TouchPhase.Moved:
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if(dragging) {
						dragging = false;
					}
					// A spawn happens on every lift, whether or not dragging was set.
					Spawn();
					break;
				default:
					break;
				}
			}
			// Runs even before the game start, doubling time scale while a finger is down and
			// restoring it on lift.
			if(IsManual) {
				Touch touch = Input.touches[0];
				switch(touch.phase) {
				case TouchPhase.Began:
					dragging = true;
					GameManager.Instance.SetTimeScaleDouble();
					break;
				case TouchPhase.Moved:
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					if(dragging) {
						dragging = false;
					}
					GameManager.Instance.SetTimeScaleDefault();
					break;
				default:
					break;
				}
			}
		}
	}

	private void EndEggRewardSyquence() {
		// The stored callback runs before the platforms come back, and the callback is cleared so
		// it runs once.
		if(_waitingDummyListSet != null) {
			_waitingDummyListSet();
		}
		LevelCreater.Instance.OnOffPlatformCollider(true);
		_isAppearBird = false;
		_waitingDummyListSet = null;
		DelayStart();
	}

	/// <summary>
	/// Differs from Spawn in ignoring overlap, placing at a fixed (0, 1.5) and leaving the dummy
	/// collider on.
	/// </summary>
	public void SpawnTuto() {
		if((WaitingDummyListCtrl.Instance.ChkSpawnAllDummies() == false) &&
			(WaitingDummyListCtrl.Instance.isAppearing == false)) {
			if(DummyBehaviour.Instance.SpriteName == null) {
				D.Log(" DummyBehaviour.Instance.Sprite is null");
				return;
			}
			// int.Parse throws if the sprite name is not integer text.
			PrefData prefData = PrefResources.Instance.FindMatchedProp(int.Parse(DummyBehaviour.Instance.SpriteName));

			if(prefData == null) {
				D.Log("Named " + DummyBehaviour.Instance.SpriteName + " prefData is null");
				return;
			}

			PrefData createdProp = Instantiate(prefData);
			createdProp.transform.position = new Vector2(0, 1.5f);
			createdProp.transform.parent = MainGameLevelManager.Instance.CreatedPropParent;
			IngameObjectBehaviour igob = createdProp.gameObject.GetComponent<IngameObjectBehaviour>();
			igob.PlayCreateSound();
			WaitingDummyListCtrl.Instance.RemoveDummyData();
			WaitingDummyListCtrl.Instance.StartAppearSyquence();
		}
	}

	private void Spawn() {
		if(DummyBehaviour.Instance.IsOverlap) {
			return;
		}
		if((WaitingDummyListCtrl.Instance.ChkSpawnAllDummies() == false) &&
			(WaitingDummyListCtrl.Instance.isAppearing == false)) {
			if(DummyBehaviour.Instance.SpriteName == null) {
				D.Log(" DummyBehaviour.Instance.Sprite is null");
				return;
			}
			PrefData prefData = PrefResources.Instance.FindMatchedProp(int.Parse(DummyBehaviour.Instance.SpriteName));

			if(prefData == null) {
				D.Log("Named " + DummyBehaviour.Instance.SpriteName + " prefData is null");
				return;
			}

			// The dummy's collider is turned off before the prop appears at the dummy's position.
			DummyBehaviour.Instance.OnOffCollider(false);
			PrefData createdProp = Instantiate(prefData);
			createdProp.transform.position = DummyBehaviour.Instance.transform.position;
			createdProp.transform.parent = MainGameLevelManager.Instance.CreatedPropParent;
			IngameObjectBehaviour igob = createdProp.gameObject.GetComponent<IngameObjectBehaviour>();
			igob.PlayCreateSound();
			WaitingDummyListCtrl.Instance.RemoveDummyData();
			WaitingDummyListCtrl.Instance.StartAppearSyquence();
		}
	}

	public void Init() {
		WaitGameStart = true;
		enabled = false;
		BroadcastMessage("StopMove", SendMessageOptions.DontRequireReceiver);
	}

	public void Set() {
		WaitGameStart = false;
		enabled = true;
	}

	public void Set(bool isAppearBird, Reward birdReward, Action waitingDummyListSet) {
		Set (isAppearBird, birdReward, waitingDummyListSet, false);
	}

	/// <summary>
	/// With isTuto true and no bird, the callback does nothing, so WaitGameStart stays as it was.
	/// </summary>
	public void Set(bool isAppearBird, Reward birdReward, Action waitingDummyListSet, bool isTuto) {
		_birdReward = birdReward;
		_isAppearBird = isAppearBird;
		enabled = true;
		_waitingDummyListSet = waitingDummyListSet;
		IsManual = false;
		LevelCreater.Instance.StartBlockCreateSyquence(delegate() {
			if(_isAppearBird) {
				LevelCreater.Instance.OnOffPlatformCollider(false);
				BroadcastMessage("StartMove", SendMessageOptions.DontRequireReceiver);
			} else {
				if (isTuto == false) {
					EndEggRewardSyquence();
				}
			}
		});
	}

	public void DelayStart() {
		// While the cloud moves, nothing starts, so input stays blocked until DelayStart is called
		// again.
		if(CloudBehaviour.Instance.IsMoving()) {
			return;
		}
		StartCoroutine("DelayStartSyquence");
	}

	private IEnumerator DelayStartSyquence() {
		yield return new WaitForSeconds(0.3f);
		WaitGameStart = false;
	}
}
