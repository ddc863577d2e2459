using System;
using UnityEngine;
/**
 * * 보물, 아이템, 코인 1개 획득하기( 돈가방 열기)
 * 
 PROTOCOL : 119/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_119 : RESULT				//결과
"REWARD" :{
PROTOCOL_119 : -INSIDE:TYPE 	//받은 이벤트 타입["cash", "heart","item"][0,1,2]
PROTOCOL_119 : -INSIDE:INDEX 	//아이템 코드
PROTOCOL_119 : -INSIDE:COUNT 	//증가된 화폐나 아이템의 수
 */

public class Response119:BaseResponse
{
	public int RESULT;

	/// <summary>
	/// ONLY "NEW_RECORD" INT VALUE : 0 -> NEW RECORD , 1 -> NOT NEW RECORD
	/// </summary>
	public int NEW_RECORD;

	/// <summary>
	/// The rewards granted for opening the bag.
	/// </summary>
	public ResponseReward[] REWARD;
}
