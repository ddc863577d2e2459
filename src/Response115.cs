using System;

/**
 * * 확인하지 않은 우편 갯수 가져오기
 * 

PROTOCOL : 115/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
{ RESULT							//미확인 우편 안 데이터 개수
 */
public class Response115:BaseResponse
{
	/// <summary>
	/// Number of unread mail.
	/// </summary>
	public int RESULT;
}
