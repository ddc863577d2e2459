using System;

/**
 * * 프로필 정보 불러오기
 * 

PROTOCOL : 145/[0,1]		//PROTOCOL CODE 33/Message Type 0: Error, 1:Success
PROTOCOL_145 : TODAY		//오늘의 감상
PROTOCOL_145 : PROFILL_URL	//프로필 이미지 URL
PROTOCOL_145 : LOGIN_TIME	//접속 시간
PROTOCOL_145 : NICKNAME  	//닉네임
PROTOCOL_145 : USERNUM  	//유저 번호
PROTOCOL_145 : MAP
	{PROTOCOL_145 : -INSIDE : KEY 	//ID
		PROTOCOL_145 : -INSIDE : TITLE 	//맵제목
		PROTOCOL_145 : -INSIDE : SUCCESS_COUNT 	//플레이된 횟수
		PROTOCOL_145 : -INSIDE : FAIL_COUNT		//실패된 횟수
		PROTOCOL_145 : -INSIDE : CREATE_DATE 	//제작날짜

		PROTOCOL_145 : -INSIDE : MAP_URL 	//맵정보가 있는 url
	}
 */
public class Response145 : BaseResponse
{
	/// <summary>
	/// 오늘의 감상
	/// </summary>
	public String TODAY;
	/// <summary>
	/// 프로필 이미지 URL
	/// </summary>
	public String PROFILL_URL;
	/// <summary>
	/// 접속 시간
	/// </summary>
	public String LOGIN_TIME;
	/// <summary>
	///  닉네임
	/// </summary>
	public String NICKNAME;
	/// <summary>
	///  유저 번호
	/// </summary>
	public int USERNUM;
	/// <summary>
	///  로그인 유저 국가 정보(ISO 639-1)
	/// </summary>
	public String NARA;

	/// <summary>
	/// Maps the user made. Unlike UserMapListData, this class is not marked Serializable.
	/// </summary>
	public ProfileMap[] MAP;
}
/// <summary>
/// Lighter map entry without nickname or image. RATING has no other comment.
/// </summary>
public class ProfileMap
{
	/// <summary>
	/// ID
	/// </summary>
	public int KEY;
	/// <summary>
	///  맵제목
	/// </summary>
	public string TITLE;

	/// <summary>
	/// 플레이된 횟수
	/// </summary>
	public int SUCCESS_COUNT;
	/// <summary>
	/// 실패된 횟수
	/// </summary>
	public int FAIL_COUNT;
	/// <summary>
	///  제작날짜
	/// </summary>
	public String CREATE_DATE;
	/// <summary>
	///  맵정보가 있는 url
	/// </summary>
	public string MAP_URL;
	public int RATING;
}
