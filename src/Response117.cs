/// <summary>
/// 돈가방 획득 횟수 가져오기
/// </summary>
public class Response117 : BaseResponse
{
    /// <summary>
    /// Number of money bags obtained.
    /// </summary>
    public int RESULT;

}
