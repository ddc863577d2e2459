/// <summary>
/// 이벤트 행운의 보물 체크 하기
/// </summary>
public class Response161 : BaseResponse
{
	/// <summary>
	///  보상 획득 상태
	///  0 : 정상
	///  1 : 하나 이상 문제140 : 이벤트 시간이 만료
	///  141 : 동일한 타입의 보상을 받은 경우
	///  150 : 상품 보상 태닉 한도 초과	
	/// </summary>
	public int RESULT;

}
