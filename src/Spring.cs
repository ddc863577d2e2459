/*
 * Bounces 2D bodies that hit it, except those tagged Clouds, and plays a sound and an animation.
 * The body's velocity is replaced by an impulse along this object's up direction, scaled by mass,
 * 5 and _springForce. The body's horizontal momentum is added to that impulse only when it is
 * large enough.
 */
using UnityEngine;

public class Spring : MonoBehaviour {

	public AudioSource _audioSource;
	public float _springForce;
	public Animation _animation;

	void OnEnable()
	{
		_animation.transform.localScale = Vector3.one;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(!col.transform.tag.Equals( "Clouds" )){
			if (col.rigidbody != null) {
				
				_audioSource.PlayOneShot (SoundTableManager.Instance.GetAudioClip(25));
				_animation.Play();

				print("col.rigidbody.velocity : " + col.rigidbody.velocity);

				Vector3 carry = new Vector3 (col.rigidbody.velocity.x, 0f) * col.rigidbody.mass;

				print("carry : " + carry);
				Vector3 elasticity = (transform.up * col.rigidbody.mass * 5f) * _springForce;

				print("elasticity : " + elasticity);

				// Horizontal carry is dropped when |carry.x| − |elasticity.x| < 3. For example, 2 −
				// 0 = 2, so it is cancelled.
				if (System.Math.Abs (carry.x) - System.Math.Abs (elasticity.x) < 3f) {
					carry = new Vector3 (0f , carry.y);
				}


				// Zeroing first makes the bounce independent of the incoming speed.
				col.rigidbody.velocity = Vector3.zero;
				col.rigidbody.AddForce( 
					elasticity + carry, ForceMode2D.Impulse);
				
				print("after col.rigidbody.velocity : " + col.rigidbody.velocity);
			}
		}
	}
}
