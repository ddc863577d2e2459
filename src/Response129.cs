using System;

/**
 * * 플레이 카운트 1개 증가
 * 

 PROTOCOL : 129/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_133 : RESULT				//용돈을 획득 실패 여부 [0,1]
PROTOCOL_133 : PLAY_INFO			//변경된 카운트를 반환 다수일때는 모두 리턴
PROTOCOL_133 : BIRD_EVENT			//[ 1 = 이벤트 , 0 = 노 이벤트 ]
 */
public class Response129:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// Changed play count.
	/// </summary>
	public int PLAY_INFO;

	public int BIRD_EVENT;

	/// <summary>
	/// Rewards granted on this play.
	/// </summary>
	public ResponseReward[] REWARD;
}
