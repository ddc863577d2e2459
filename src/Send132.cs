using UnityEngine;

/// <summary>
/// Send132 derives from MonoBehaviour, not BaseSend, and holds no request fields.
/// </summary>
public class Send132 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
		
	}
	
	// Update is called once per frame
	void Update()
    {
		
	}
}
