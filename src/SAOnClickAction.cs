/*
 * Base for click behaviours: OnClick runs whenever a DefaultPreviewButton on the same object
 * raises ActionClick.
 */
using UnityEngine;

public abstract class SAOnClickAction : MonoBehaviour {

	private void Awake() {
		DefaultPreviewButton button = GetComponent<DefaultPreviewButton>();
		if(button != null )  {
			button.ActionClick += OnClick;		
		}
	} 

	protected abstract void OnClick();

}
