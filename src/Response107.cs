using System;

/**
 * 고객의 맵 리스트 불러오기
 */
public class Response107 : BaseResponse {


	/**
	 * 다음 받을 생명의 남은 시간 (초)
	 */
	public long REMAIN_TIME;


	/// <summary>
	/// Each entry converts to UserMapData through Convert.
	/// </summary>
	public UserMapListData[] MAP;

}

[Serializable]
public class UserMapListData
{

	/**
	 * 고유 키
	 */
	public int KEY;

    /**
	 * 유저 번호
	 */
	public int USERNUM;

	/**
	 * 맵 제목
	 * @return
	 */
	public string TITLE;

	/**
	 * 플레이어 닉네임
	 * @return
	 */
	public string NICKNAME;
	/**
	 * 플레이어 레이팅
	 * @return
	 */
	public int RATING;
	/**
	 * 플레이 성공 수
	 * @return
	 */
	public int SUCCESS_COUNT;
	/**
	 * 플레이 실패 수
	 * @return
	 */
	public int FAIL_COUNT;

	/**
	 * 맵 제작날짜
	 * @return
	 */
	public string CREATE_DATE;

	/**
	 * 맵정보가 있는 url
	 * @return
	 */
	public string MAP_URL;

	/**
	 * 맵에 대한 이미지 
	 * @return
	 */
	public string IMG_URL;


    /// <summary>
    /// Maps the fields one to one into UserMapData.
    /// </summary>
    public UserMapData Convert()
    {
        UserMapData data = new UserMapData();
        data._userMapKey = KEY;
        data._userNumber = USERNUM;
        data._title = TITLE;
        data._nickname = NICKNAME;
        data._rating = RATING;
        data._successCnt = SUCCESS_COUNT;
        data._failCtn = FAIL_COUNT;
        data._createDate = CREATE_DATE;
        data._mapURL = MAP_URL;
        data._imgURL = IMG_URL;
        return data;
    }
}
