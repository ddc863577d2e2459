/*
 * Turns this object's direct children on one by one with the A key and off in reverse order with
 * S, waiting ss seconds between steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneChange : MonoBehaviour {

	public int childCnt;

	public List<GameObject> _sprites = new List<GameObject>();

	public float ss;
	// Use this for initialization
	void Start () {

		// Children are gathered once, so any added later are not in _sprites.
		childCnt = this.transform.GetChildCount ();

		for (int i=0; i<childCnt; i++) 
		{
			_sprites.Add (this.transform.GetChild(i).gameObject);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.A))
		{
			// Each key press starts a new coroutine, so presses during a running sequence run
			// alongside it.
			Show();
		}
		if (Input.GetKeyDown(KeyCode.S))
		{		
			Hide();
		}

	}

	void Show()
	{
		StartCoroutine (showEnume ());
	}

	IEnumerator showEnume()
	{
		for (int i=0; i<_sprites.Count; i++) 
		{
			_sprites [i].SetActive (true);
			yield return new WaitForSeconds (ss);
		}
	}

	void Hide()
	{
		StartCoroutine (hideEnume ());
	}

	IEnumerator hideEnume()
	{
		// Walks backwards so the last child shown is hidden first.
		for (int i=_sprites.Count-1; i>-1; i--) 
		{
			_sprites [i].SetActive (false);
			yield return new WaitForSeconds (ss);
		}
	}
}
