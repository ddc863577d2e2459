/*
 * Base request carrying a protocol number and authentication code, serialized to JSON.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseSend
{
	/**
	 * 프로토콜 번호
	 */
	public int PROTOCOL;
	
	public string AUTHENTICODE;

	public virtual string convertJson()
	{
		return JsonUtility.Serialize<BaseSend>(this);
	}
}
