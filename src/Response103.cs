using System;
using UnityEngine;

/**
 * * 인텐션 로그인 응답
 * 

 	PROTOCOL : 103/[0,1]		//PROTOCOL CODE 103/Message Type 0: Error, 1:Success
	PROTOCOL_103 : USERNUM		//계정 식별 넘버
 */

public class Response103:BaseResponse
{

	/// <summary>
	/// Result code for the login request.
	/// </summary>
	public int RESULT;

	public int USERNUM;

}
