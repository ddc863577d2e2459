using UnityEngine;
using System.Collections;

/// <summary>
/// Destroys its GameObject a fixed 0.5 seconds after Start, whatever the animation length actually
/// is.
/// </summary>
public class DeathBehaviour : MonoBehaviour
{
    private float animLength;

    // Use this for initialization
    void Start()
    {
        animLength = 0.5f;
        StartCoroutine("KillOnAnimationEnd");
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator KillOnAnimationEnd()
    {
        yield return new WaitForSeconds(animLength);
        Destroy(gameObject);
    }
}
