/// <summary>
/// 이벤트 행운의 보물 리워드 얻기
/// </summary>
public class Response163 : BaseResponse
{
	/// <summary>
	/// 보상 획득 상태
	/// 0 : 정상
	/// 1 : 하나 이상 문제
	/// 100 : 회원 식별 오류
	/// 200 : PARAM_ERROR
	/// 140 : 이벤트 시간이 만료
	/// 141 : 리워드를 받은 기록이 있을 경우
	/// 150 : 계정 생성 오류 `
	/// </summary>
	public int RESULT;
	/// <summary>
	/// 보상 종류
	///0 : 하트
	///1 : 코인
	/// </summary>
	public int REWARD_TYPE;
	/// <summary>
	/// 아이템 index
	/// </summary>
	public int INDEX;

	/// <summary>
	/// 개수
	/// </summary>
	public int COUNT;


}
