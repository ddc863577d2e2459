using System;

/**
 * * 하트 1개 시간 차감 획득하기
 * 
 PROTOCOL : 125/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_125 : RESULT				//성공 실패 [0,1]
 */
public class Response125:BaseResponse
{
	/// <summary>
	/// 0 or 1, success or failure.
	/// </summary>
	public int RESULT;

}
