/*
 * On click, passes the url field to Application.OpenURL to open it.
 */
using UnityEngine;

public class SAOpenUrlOnClick : SAOnClickAction {

	public string url;

	protected override void OnClick() {
		Application.OpenURL(url);
	}


}
