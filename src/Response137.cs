/// <summary>
/// 맵에 대한 신고하기
/// </summary>
public class Response137 : BaseResponse {

    /// <summary>
    /// Result code for the report.
    /// </summary>
    public int RESULT;
}
