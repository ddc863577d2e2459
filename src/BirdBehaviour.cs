using UnityEngine;
using System.Collections;

// The reward bird, a child of IngameController's object: it flies across on StartMove and drops
// its egg when tapped (TouchBird). When the egg has broken, or the bird has flown off untouched,
// IngameController starts the level (EndEggRewardSyquence).
public class BirdBehaviour : MonoBehaviour
{
	[SerializeField] private EggBehaviour _egg;
	[SerializeField] private float _speed = 2f;
	[SerializeField] private float _startX = -4f;
	[SerializeField] private float _endX = 4f;

	private void StartMove()
	{
		_egg.Init();
		transform.localPosition = new Vector3(_startX, transform.localPosition.y, 0f);
		StartCoroutine("Fly");
	}

	private void StopMove()
	{
		StopCoroutine("Fly");
		StopCoroutine("WaitEgg");
		transform.localPosition = new Vector3(_startX, transform.localPosition.y, 0f);
	}

	private IEnumerator Fly()
	{
		while (transform.localPosition.x < _endX)
		{
			transform.localPosition += new Vector3(_speed * Time.deltaTime, 0f, 0f);
			yield return null;
		}
		EndBird();
	}

	// The server is told the bird was caught; the reward is then counted locally too.
	private void TouchBird(BirdInfo birdInfo)
	{
		StopCoroutine("Fly");
		ServerRequest._instance.requestBirdReward((obj) => { birdInfo._birdReward.ApplyReward(); });
		_egg.transform.position = transform.position;
		_egg.Drop(birdInfo);
		StartCoroutine("WaitEgg");
	}

	private IEnumerator WaitEgg()
	{
		while (_egg.gameObject.activeSelf)
		{
			yield return null;
		}
		EndBird();
	}

	private void EndBird()
	{
		transform.localPosition = new Vector3(_startX, transform.localPosition.y, 0f);
		IngameController.Instance.gameObject.SendMessage("EndEggRewardSyquence", SendMessageOptions.RequireReceiver);
	}
}
