/*
 * Scales the object so its bounds width, as PreviewScreenUtil reports it, becomes XMaxSize percent
 * of the screen width, on Awake and every physics step unless calulateStartOnly.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour 
{
	public float XMaxSize = 10.0f;

	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;

	void Awake () 
	{
		Calculate ();
	}

	void FixedUpdate()
	{
		if (!calulateStartOnly)
		{
			Calculate ();
		}
	}

	public void Calculate()
	{
		Rect r = PreviewScreenUtil.getObjectBounds (gameObject);
		
		float desiredSize = (Screen.width / 100.0f) * XMaxSize;
		
		if (r.width < desiredSize && scaleDownOnly){ return; }
		
		// Example: width 1000, XMaxSize 10, bounds 50 gives multiplier 2.
		float multiplyer = (desiredSize) / r.width;
		transform.localScale *= multiplyer; 
	}
}
