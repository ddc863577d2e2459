using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		//target aspect ratio
		float targetaspect = 1.7777778f;


		// The target aspect is 16:9. For 1024x768, windowaspect 1.333 / 1.778 gives scaleheight
		// 0.75.
		float windowaspect= (float)Screen.width/(float)Screen.height;
		// current viewport height should be scaled by this amount
		float scaleheight = windowaspect / targetaspect;

		// In that case scalewidth is 1.333 and x is -0.167, and orthographicSize is later
		// multiplied by 1.333. Wider screens keep width 1, so the size stays unchanged.
		Camera camera = gameObject.GetComponent<Camera> ();

		if (scaleheight >= 1.0f) {
			Rect rect = camera.rect;
			
			rect.width = 1.0f; // need to be fulled
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			
			camera.rect = rect;
		} else {
			
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;
			
			rect.width = scalewidth;
			rect.height = 1.0f; //need to be fulled
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
			
		}
		//in spite of fixed rect size, have to scale the camera instead.
		//because the rect work without unifying resluotion resutl.
		//so, have to scaled prefab camera rect magnificated by the magnificane of 
		//changed reuslot of supportting device.

		camera.orthographicSize = camera.orthographicSize * camera.rect.width;

	}

}
