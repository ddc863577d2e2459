/// <summary>
/// * 이벤트 보상 획득 하기
/// </summary>
public class Response155 : BaseResponse
{
	/// <summary>
	/// Result code for the event reward.
	/// </summary>
	public int RESULT;
}
