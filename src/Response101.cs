/**
 * 위시 메이커 버전 체크 응답
 */
public class Response101:BaseResponse
{

	/**
	 * 버전체크 결과
	 * 0:버전 최신
	 * 1:버전 업데이트
	 */
	public int RESULT;

	/** 
	 * 인증코드 
	 */
	public string AUTHENTICODE;
	
	/**
	 * 나의 번호
	 */
	public int USERNUM;

	/**
	 * 업데이트 받을 링크 주소
	 */
	public string GAME_UPDATE_URL;

	/**
	 * 확인사항
	 */
	public string NOTICE;

	/*
	 	0: 이벤트 정속 게임플레이 버튼 노출
		1: 이벤트 버튼 노출
		null: 노출 안됨
	 */
	public int EVENT_RESULT;
}
