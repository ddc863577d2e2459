using System;

/**
 * * 월드 맵 레벨 지문 개방 응답
 * 
PROTOCOL : 109/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_109 : RESULT				//인덱스 반환
PROTOCOL_109 : REWARD { 			//유저가 소지했던 데이터의 개수(결과값)
PROTOCOL_109 : PASS -INSIDE:REWARD 	//개방시 보상 멀타플 로딩 INDEX 인덱스
PROTOCOL_109 : PASS -INSIDE:REWARD 	//개방시 보상 멀타플 로딩 COUNT 차감/획득 한 아이템의 개수(옵션)
 */
public class Response109:BaseResponse
{
	/// <summary>
	/// Result code for the open request.
	/// </summary>
	public int RESULT;

	/// <summary>
	/// The rewards granted when the level opens.
	/// </summary>
	public ResponseReward[] REWARD;
}
