/*
 * Exposes the main texture of this object's renderer, whose material is replaced by a fresh copy
 * on Awake before any texture change.
 */
using UnityEngine;

public class SA_Texture : MonoBehaviour {

	private void Awake() {
		GetComponent<Renderer>().material = new Material(GetComponent<Renderer>().material);
	}


	public Texture texture {
		get {
			return GetComponent<Renderer>().material.mainTexture;
		}

		set {
			GetComponent<Renderer>().material.mainTexture = value;
		}
	}
}
