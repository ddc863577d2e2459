using System;

/**
 * * 우편함 내 선물 삭제하기
 * 

 PROTOCOL : 113/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_113 : RESULT				//결과
PROTOCOL_113 : ITEM_KEY				

 */
public class Response113:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// Key of the deleted item.
	/// </summary>
	public int ITEM_KEY;

}
