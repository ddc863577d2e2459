/// <summary>
/// 이벤트 행운의 보물 아이템 지급 하기
/// </summary>
public class Response173 : BaseResponse
{
	/// <summary>
	///  보상 획득 상태
	///  0 : 정상
	///  1 : 하나 이상 문제
	///  100 : 회원 식별 오류
	///  200 : 파라매터 오류
	///  140 : 이벤트 시간이 만료
	///  141 : 보상을 받은 기록이 있을 경우
	/// </summary>
	public int RESULT;
}
