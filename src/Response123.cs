using System;

/**
 * * 하트 1개 획득하기
 * 

PROTOCOL : 123/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_123 : RESULT				//성공 실패 여부 [0,1]

 */
public class Response123:BaseResponse
{
	/// <summary>
	/// 0 or 1, success or failure.
	/// </summary>
	public int RESULT;
}
