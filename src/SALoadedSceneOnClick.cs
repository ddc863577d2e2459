/*
 * On click, loads the level named by levelName through the SALevelLoader singleton.
 */
using UnityEngine;

public class SALoadedSceneOnClick : SAOnClickAction {

	public string levelName;


	protected override void OnClick() {
		SA_Singleton<SALevelLoader>.instance.LoadLevel(levelName);
	}


}
