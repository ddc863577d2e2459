/*
 * Shows a status text on two TextMeshes, a title and its shadow, kept equal by SetText; the static
 * text property finds the scene's bar on every access.
 */
using UnityEngine;

public class SA_StatusBar : MonoBehaviour {

	public TextMesh title;
	public TextMesh shadow;


	public void SetText(string text) {
		title.text = text;
		shadow.text = text;
	}




	public static string text {
		get {
			SA_StatusBar bar =  GameObject.FindObjectOfType(typeof(SA_StatusBar)) as SA_StatusBar;
			// With no bar in the scene, reads return an empty string and writes do nothing.
			if(bar == null) {
				return string.Empty;
			}


			return bar.title.text;
		}

		set {
			SA_StatusBar bar =  GameObject.FindObjectOfType(typeof(SA_StatusBar)) as SA_StatusBar;
			if(bar == null) {
				return;
			}
			bar.SetText(value);
		}


	}

}
