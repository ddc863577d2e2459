/*
 * Plays the inherited sound on any 2D collision unless IsBatching is set.
 */
using UnityEngine;

public class PropBehaviour : IngameObjectBehaviour {

	public bool IsBatching{ get; set; }

	void OnCollisionEnter2D(Collision2D col)
	{
		
		if (!IsBatching) {
			PlaySound ();
		}
	}
}
