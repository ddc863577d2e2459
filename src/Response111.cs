using System;

/**
 * * 메일 정보 불러오기
 * 
 PROTOCOL : 111/[0,1]				//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
{ MAIL 							//조건에 맞는 모든 데이터를 확인 할 수 있는 배열
PROTOCOL_111 : MAIL -INSIDE:TYPE 	//받은 이벤트 타입["cash", "heart"][0,1]
PROTOCOL_111 : MAIL -INSIDE:INDEX 	//증가된 화폐의 인덱스
PROTOCOL_111 : MAIL -INSIDE:COUNT 	//증가된 화폐의 수
"MAIL":[{"TYPE":"cash","INDEX":01,"COUNT":20000},{"TYPE":"heart", "INDEX":02, "COUNT":10}]}
 */
public class Response111:BaseResponse
{
	/// <summary>
	/// Mail entries; each one carries a type, an index and a count.
	/// </summary>
	public PresentData[] MAIL;
}
