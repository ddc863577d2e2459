/// <summary>
/// 클리어 상태 업데이트 하기
/// </summary>
public class Response139 : BaseResponse {

   /// <summary>
   /// Result code for the clear update.
   /// </summary>
   public int RESULT;
}
