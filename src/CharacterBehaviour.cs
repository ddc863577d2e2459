/*
 * Kills the character when it touches an object tagged Clouds or Deadline, or enters an Explosion
 * trigger, but only while the character is tagged InGameObjects. isDead lets only the first cause
 * start a sequence. Each sequence freezes the body, shows its effect and then reports the death to
 * the level manager picked by LevelMode.CurrMode.
 */
using UnityEngine;
using System.Collections;

public class CharacterBehaviour : IngameObjectBehaviour
{
	public bool isDead = false;

	public Transform _thisSpriteTransform;
	public GameObject _bombDeath;
	public GameObject _cloudDeath;

	protected override void OnEnable()
	{
		base.OnEnable();
		isDead = false;
		// The bomb death hides the sprite, so a reused character shows it again here.
		gameObject.GetComponentInChildren<SpriteRenderer>().enabled = true;
		gameObject.SetActive(true);
		
		// Both death effects start hidden; each sequence turns on only its own.
		_bombDeath.SetActive(false);
		_cloudDeath.SetActive(false);
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Clouds" || col.gameObject.tag == "Deadline") // 문자열 비교를 tag로 개선
		{
			if(transform.tag == "InGameObjects") {
				DeadCauseCloud();
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Explosion" && transform.tag == "InGameObjects")
		{
			DeadCauseBomb();
		}
	}
	
	private void DeadCauseCloud()
	{
		if (!isDead) {
			isDead = true;
			StartCoroutine(DeathCauseCloudSyquence());
		}
	}
	
	private void DeadCauseBomb()
	{
		if (!isDead) {
			isDead = true;
			StartCoroutine(DeathCauseBombSyquence());
		}
	}
	
	private void ActionByMode()
	{
		D.Log("Mode : " + LevelMode.CurrMode);
		switch(LevelMode.CurrMode)
		{
		case MODE.STORY:			
			MainGameLevelManager.Instance.CharacterDied();
			break;
		case MODE.TEST:
			TestGameLevelManager.Instance.CharacterDied();
			break;
		case MODE.BROWSER:
			CustomGameLevelManager.Instance.CharacterDied();
			break;
		default:
			// Any other mode only logs, and no manager learns of the death.
			D.Log("Unvalied Mode : " + LevelMode.CurrMode);
			break;
		}
	}
	
	
	//type1. 폭발
	private IEnumerator DeathCauseBombSyquence()
	{
		yield return new WaitForSeconds(0.1f);
		D.Log("DeathCauseBombSyquence");
		_bombDeath.SetActive(true);
		gameObject.GetComponent<Rigidbody2D>().isKinematic = true;	
		gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
		
		yield return new WaitForSeconds(0.5f);
		ActionByMode();
		gameObject.SetActive(false);
	}
	
	//type2. 다른 구름이랑 부딪힘 화산
	private IEnumerator DeathCauseCloudSyquence()
	{
		// Unlike the bomb sequence, this one leaves the sprite shown and the character active.
		yield return new WaitForSeconds(0.1f);
		_cloudDeath.SetActive(true);
		gameObject.GetComponent<Rigidbody2D>().isKinematic = true;		
		yield return new WaitForSeconds(0.3f);
		ActionByMode();
	}
}
