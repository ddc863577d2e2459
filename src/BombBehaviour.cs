/*
 * Arms a pooled bomb on collision, shows a fuse effect from BombEffectPool for a delay, then
 * places an explosion effect whose PointEffector2D force depends on the bomb's index and
 * deactivates the bomb. triggerOn is reset on each enable, and lets a bomb arm only once until it
 * is enabled again.
 */
using UnityEngine;
using System.Collections;

public class BombBehaviour : IngameObjectBehaviour
{
	public Transform fusePos;
	public GameObject fuse;
	public GameObject explosion;

	public bool triggerOn = false;
	/// <summary>
	/// Prefab index read from PrefData on each enable; it picks both the trigger rule and the
	/// explosion force.
	/// </summary>
	public int currBombIndex;

	private GameObject currFuse;

	private float explosion_delay = 1f;
	private float MgntSmall = 50f;
	private float MgntLarge = 50f;
	private float MgntPower = 400f;
	private float MgntTimer = 100f;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		triggerOn = false;
		currBombIndex = this.GetComponent<PrefData>().Index;
		currFuse = null;

		// A pooled bomb can come back with a fuse still parented under fusePos, so that fuse goes
		// back to the pool first.
		if(fusePos.childCount > 0)
		{
			GameObject obj = fusePos.GetChild(0).gameObject;
			BombEffectPool.Instance.ReturnUsedFuse(ref obj);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{		
		if (triggerOn)
			return;
		
		switch (currBombIndex) {
		case 10000:
		case 10001:
		case 10002:
		case 10100:
		case 10101:
		case 10103:
		case 10200:
		case 10201:
		case 10203:
		case 10300:
		case 10301:
		case 10303:
		case 10400:
		case 10401:
		case 10403:
			// This group arms only on hitting an object tagged InGameObjects, with a 1 second
			// fuse.
			explosion_delay = 1f;
			if (coll.gameObject.tag == "InGameObjects")
				StartCoroutine("KillOnAnimationEnd");
			break;
		case 10003:
		case 10102:
		case 10202:
		case 10302:
		case 10402:
			// This group arms on any collision, with a 2 second fuse.
			explosion_delay = 2f;
			StartCoroutine("KillOnAnimationEnd");
			break;
		}
	}
	
	private IEnumerator KillOnAnimationEnd()
	{
		if (triggerOn)
			yield break;

		triggerOn = true;
		currFuse = BombEffectPool.Instance.PopToFuseEffect();
		if(currFuse == null)
		{
			currFuse = Instantiate(fuse);
			BombEffectPool.Instance.PushToFuseEffect(ref currFuse);
		}
		
		currFuse.transform.SetParent(fusePos);
		currFuse.transform.localPosition = Vector3.zero;
		currFuse.transform.localRotation = transform.rotation;
		currFuse.transform.localScale = Vector3.one;
		currFuse.SetActive(true);
		
		yield return new WaitForSeconds(explosion_delay);
		

		var pointEffecter = BombEffectPool.Instance.PopToBombEffect();
		if(pointEffecter == null)
		{
			pointEffecter = Instantiate(explosion, transform.position, Quaternion.identity);
			BombEffectPool.Instance.PushToBombEffect(ref pointEffecter);
		}
		
		pointEffecter.transform.localPosition = transform.localPosition;
		pointEffecter.transform.localRotation = transform.localRotation;	
		pointEffecter.SetActive(true);
		// Each index that can arm appears in exactly one case here, so every exploding bomb sets
		// the magnitude on the reused effect.
		switch (currBombIndex){
		case 10000:
		case 10101:
		case 10201:
		case 10301:
		case 10401:
			pointEffecter.GetComponent<PointEffector2D>().forceMagnitude = MgntSmall;
			break;
		case 10001:
		case 10103:
		case 10203:
		case 10303:		
		case 10403:
			pointEffecter.GetComponent<PointEffector2D>().forceMagnitude = MgntLarge;
			break;
		case 10002:
		case 10100:
		case 10200:
		case 10300:
		case 10400:			
			pointEffecter.GetComponent<PointEffector2D>().forceMagnitude = MgntPower;
			break;
		case 10003:
		case 10102:
		case 10202:
		case 10302:
		case 10402:			
			pointEffecter.GetComponent<PointEffector2D>().forceMagnitude = MgntTimer;
			break;
		}

		BombEffectPool.Instance.ReturnUsedFuse(ref currFuse);
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Deactivation stops the coroutine, so a bomb disabled while its fuse burns never explodes;
	/// its fuse is returned here.
	/// </summary>
	private void OnDisable()
	{
		if (currFuse != null)
		{
			BombEffectPool.Instance.ReturnUsedFuse(ref currFuse);
		}
	}
}
