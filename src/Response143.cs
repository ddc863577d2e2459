using System;

/// <summary>
/// 성실 보상(출석 보상) 받기  
/// 
/// PROTOCOL : 143/[0,1]	//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
/// PROTOCOL_143 : RESULT	//성공 실패 여부 [0,1]
/// </summary>
public class Response143 : BaseResponse
{
	/// <summary>
	/// 결과
	/// </summary>
	public int RESULT;
}
