/*
 * Writes to the Unity console only while the static _isShow flag is true.
 */
using UnityEngine;

public class D : MonoBehaviour
{
	public static bool _isShow;

	public static void Log(object msg) { if(_isShow){ Debug.Log(msg);} }
}
