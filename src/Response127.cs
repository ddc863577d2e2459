using System;

/**
 * * 하트 10개 차감 획득하기
 * 

PROTOCOL : 127/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_127 : RESULT				//성공 실패 [0,1]
PROTOCOL_127 : HART_COUNT			//변경된 하트 수
 */

public class Response127:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// Heart count after the change.
	/// </summary>
	public int HART_COUNT;
}
