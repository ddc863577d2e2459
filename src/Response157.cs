/// <summary>
/// * 미션 보상 획득 하기
/// </summary>
public class Response157 : BaseResponse
{
	/// <summary>
	/// 보상 획득 상태
	/// 0 : 정상
	/// 1 : 하나 이상 문제
	/// 100 : 회원 식별 오류
	/// 200 : 파라매터 오류
	/// 500 : 미션 상태 오류
	/// 501 : 미션 보상 오류
	/// 502 : 미션 기간 완료
	/// 503 : 보상이 없는 미션
	/// </summary>
	public int RESULT;
}
