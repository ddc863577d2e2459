/// <summary>
/// 성실 보상(출석 보상) 획득 유무  
/// </summary>

public class Response141 : BaseResponse
{
	/// <summary>
	/// 결과
	/// </summary>
	public int RESULT;

	/// <summary>
	/// 연속 출석 횟수(출석 보상으로 나타날 결과 다)
	/// </summary>
	public int ATTEND_COUNT;
}
