/// <summary>
/// 유저 고유번호로 적정 랭킹 가져오기
/// </summary>
public class Response149 : BaseResponse {

	/// <summary>
	/// Result of the ranking query.
	/// </summary>
	public int RESULT;

}
