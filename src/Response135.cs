/// <summary>
/// 스페셜 볼륨 혜택 받기 (멤버쉽 보상)
/// </summary>
public class Response135 : BaseResponse {

    /// <summary>
    /// Result code for the membership reward.
    /// </summary>
    public int RESULT;
}
