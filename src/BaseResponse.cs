using System;
using UnityEngine;

/// <summary>
/// Shared header for every server reply.
/// </summary>
[Serializable]
public class BaseResponse
{
	/**
	 * 프로토콜 번호
	 */
	public int PROTOCOL;
	
	/**
	 * 상태코드
	 */
	public int STATUS;


	/**
	 * 상태가 정상 이표 true를 반환한다.
	* @return
		* @see Codes.Status
		*/
	public bool isSuccess
	{
		get
		{
			// Only status 0 counts as success.
			return this.STATUS == 0;
		}
	}
	
	/**
	 * JSON 문자열을 해당 오브젝트로 변환한다.
	* @param <T>
	* @param json
	* @return
		*/
	public static T covert<T>( String json )
	{
		return JsonUtility.Deserialize<T>(json);
	}
	
	/**
	 * 상태 문자열을 반환한다.
	* @return
	* @see Codes.Status
	*/
	public String getStatusMessage()
	{
		return getStatusMessage(this.STATUS);
	}
	
	/**
	 * 상태코드를 상태 문자열로 변환해 반환한다.
	* @param status
	* @return
		* @see Codes.Status
		*/
	public static String getStatusMessage(int status)
	{
		// Codes without a mapping come back as their number as text, for example "500".
		switch(status)
		{
			case 0:
				return "정상";
			case 100:
				return "인증코드 오류";
			case 200:
				return "파라메터 오류";
		}
		return status.ToString();
	}
}
