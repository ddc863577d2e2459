using System;

/**
 * * 트로피 1개 획득하기
 * 
 PROTOCOL : 121/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_121 : RESULT				//성공 실패 여부 [0,1]
PROTOCOL_121 : TROPY_COUNT			//성공시 갯수
 */
public class Response121:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// Trophy count after a success.
	/// </summary>
	public int TROPY_COUNT;
}
