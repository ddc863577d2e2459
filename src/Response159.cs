using System;

/// <summary>
/// 챌린지 미션 리스트 가져오기
/// </summary>
public class Response159 : BaseResponse
{
	/// <summary>
	/// 미션 정보
	/// </summary>
	public ChallengeMission[] MISSION;
}
/// <summary>
/// One challenge mission with the map data it points to.
/// </summary>
[Serializable]
public class ChallengeMission
{
	/// <summary>
	/// 고유 넘버
	/// </summary>
	public int MISSION_KEY;

	/// <summary>
	/// 맵 고유 넘버
	/// </summary>
	public int MAP_KEY;

	/// <summary>
	/// 제
	/// </summary>
	public string TITLE;
	/// <summary>
	///  (1 클리어해야하는 , 2 클리어해도 되고 안 해도 되고, 3 클리어하면
	///		손해임 )
	/// </summary>
	public int STATE;

	/// <summary>
	/// 남은 시간
	/// </summary>
	public int REMAIN_TIME;

	/// <summary>
	/// These fields copy UserMapListData, so that the mission's map can be shown.
	/// </summary>
	public string IMG_URL;
	public int USERNUM;
	public string NICKNAME;
	public string MAP_URL;
	public int SUCCESS_COUNT;
	public int FAIL_COUNT;
	public int RATING;

	/// <summary>
	/// 일일 미션: 1, 누적 미션 : 0
	/// </summary>
	public int MISSION_TYPE;
}
