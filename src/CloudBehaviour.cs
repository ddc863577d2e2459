/*
 * Moves a cloud front to the right and spawns cloud particles around it. SetByCurrLevelData resets
 * it to x -9 and stores the start delay and a completion callback. StartMove then runs Move, which
 * waits that delay and spawns a particle every 0.1 seconds. It translates until x passes 8 or
 * StopMove ends it, then calls the callback and stops. The particles are the object's children,
 * reused in a ring.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CloudBehaviour : MonoBehaviour
{
	public static CloudBehaviour Instance
	{
		get
		{
			if (!_instance)
				_instance = FindObjectOfType(typeof(CloudBehaviour)) as CloudBehaviour;
			
			return _instance;
		}
	}
	private static CloudBehaviour _instance;

	public AudioSource _cloudAudioSource;
	public float speed;
	public float particlePosXRandomRange;

	[SerializeField]
	private List<float> spawnRange = new List<float>();

	private WaitForSeconds _waitForSeconds = new WaitForSeconds(0.1f);

	private List<GameObject> _particle = new List<GameObject>();
	private List<Rigidbody2D> _particleRigid = new List<Rigidbody2D>();

	private MODE _mode;
	private float _delay;
	private int _nextParticleIndex;
	private bool _isMoving;
	private bool _isEnd;
	private Action _complete;
	private int _spawnPosIndex;

	private void Start()
	{
		var childs = gameObject.GetComponentsInChildren<Transform>();
		// Index 0 of GetComponentsInChildren is this object's own Transform, so only the children
		// become particles.
		for(int i = 1; i < childs.Length; i ++)
		{
			_particleRigid.Add(childs[i].GetComponent<Rigidbody2D>());
			_particle.Add(childs[i].gameObject);
			_particle[i - 1].SetActive(false);
		}
	}

	private void OnDisable()
	{
		for(int i = 0; i < _particle.Count; ++i)
		{
			_particle[i].SetActive(false);
		}
	}

	public void SetByCurrLevelData(float delay, float posY, Action chkLevelClear)
	{
		_isEnd = false;
		_delay = delay;
		GameManager.Instance.SetLinePos(posY);
		transform.position = new Vector3(-9f, 2.2f);
		_complete = chkLevelClear;
		StopMove();
		StopCoroutine("SpawnCloud");
	}

	public void Init()
	{
		// Init passes no callback, so Move ends with a log instead of a call.
		SetByCurrLevelData(0f, 10f, null);
	}

	public void StartMove()
	{
		if (_isMoving)
		{
			D.Log("Aleady move. _isMoving : " + _isMoving);
			return;
		}

		
		_isEnd = false;
		_isMoving = true;
		_cloudAudioSource.Play();
		StartCoroutine("Move");
	}

	public void StopMove()
	{
		if (!_isMoving)
		{
			D.Log("Aleady stop. _isMoving : " + _isMoving);
			return;
		}

		_isEnd = true;
		_isMoving = false;
		_cloudAudioSource.Stop();
		StopCoroutine("Move");
	}

	private void OnOffCloudParticleRigidbody(bool isKinematic)
	{
		for(int i = 0; i < _particleRigid.Count; i ++)
		{
			_particleRigid[i].isKinematic = isKinematic;
		}
	}

	/// <summary>
	/// Runs Move with _isEnd already set. After 0.5 seconds it spawns nothing and moves nowhere; it
	/// only calls the callback and stops. _isMoving stays true meanwhile, so StartMove is refused.
	/// </summary>
	public void SetEndCauseCharDied()
	{
		_isEnd = true;
		_isMoving = true;
		
		_delay = 0.5f;
		StartCoroutine("Move");
	}

	private IEnumerator Move()
	{
		yield return new WaitForSeconds(_delay);
		StartCoroutine("SpawnCloud");
		while (!_isEnd)
		{
			this.gameObject.transform.Translate (Time.deltaTime * speed, 0f, 0f);
			yield return null;
			// Checked after the frame yield, so the final Translate can carry x a little past 8.
			if (transform.position.x > 8f)
				_isEnd = true;
		}
		yield return null;
		StopCoroutine("SpawnCloud");
		if (_complete != null)
			_complete ();
		else
			D.Log ("CloudBehaviour : System.Action _complete is null");
		StopMove ();
	}

	private IEnumerator SpawnCloud()
	{
		while(!_isEnd)
		{
			SpawnCloudParticle();
			yield return _waitForSeconds;
		}
		yield return null;
	}

	public bool IsMoving()
	{
		return _isMoving;
	}

	private void SpawnCloudParticle()
	{
		// Particles are reused in order; with 20 children, each one is moved again 2 seconds after
		// its last spawn.
		if (_nextParticleIndex >= _particle.Count)
			_nextParticleIndex = 0;

		// Cycles the spawn offsets 0, 1, 2, so spawnRange must hold at least three entries.
		if (_spawnPosIndex > 2)
			_spawnPosIndex = 0;

		var posX = this.transform.position.x + spawnRange[_spawnPosIndex];
		var spawnPos = new Vector3 (posX, this.transform.position.y, transform.position.z + 1f);

		var particle = _particle [_nextParticleIndex];
		particle.SetActive(true);
		particle.transform.position = spawnPos;
		float newScale = UnityEngine.Random.Range(0.65f,0.9f);
		particle.transform.localScale = new Vector3(newScale,newScale);
		_nextParticleIndex ++;
		_spawnPosIndex ++;
	}
}
