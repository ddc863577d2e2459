/*
 * On click, sends MethodName to Reciver, ignoring it if no method matches.
 */
using UnityEngine;

public class SASendMessageOnClick : SAOnClickAction {

	public GameObject Reciver;
	public string MethodName;


	protected override void OnClick() {	
		Reciver.SendMessage(MethodName, SendMessageOptions.DontRequireReceiver);
	}


}
