/// <summary>
/// 별점 타이틀 리스트 가져오기
/// </summary>
public class Response167 : BaseResponse
{
	/// <summary>
	///  보상 획득 상태
	///  0 : 정상
	///  1 : 하나 이상 문제
	///  100 : 회원 식별 오류
	///  200 : 파라매터 오류
	///  500 : 획득할 수 있는 보상이 없음
	///  501 : 획득 가능한 보상이 2번 넘으면 .
	/// </summary>
	public int RESULT;
	
}
