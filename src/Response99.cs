/**
 * 계정 등록에 대한 답
 */
public class Response99 : BaseResponse {

    /**
	* 회원 계정 정보
	*/
    public string USER_KEY;



	
}
