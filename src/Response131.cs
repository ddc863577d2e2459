using System;

public class Response131:BaseResponse
{
	/**
	 * 스테이지별 소셜 정보들
	 */
	public StageSocialInfo[] STAGE;

}
[Serializable]
public class StageSocialInfo
{
	/**
	 * 레벨
	 */
	public int LEVEL;

	/**
	 * 이미지 URL
	 */
	public String IMG_URL;

	/**
	 * 닉네임
	 */
	public String NICKNAME;

	/**
	 * 평균 플레이 타임(ms)
	 */
	public int PLAY_TIME;

	/**
	 * 나머지 자동으로 풀리기 까지 남은 시간값
	 */
	public int REMAIN_TIME;

	/**
	 * 유저의 고유번호
	 */
	public int USERNUM;

	/// <summary>
	/// Sets -1 and null sentinels for a stage that has no social data. USERNUM is left unchanged.
	/// </summary>
	public void Default()
	{
		LEVEL = -1;

		IMG_URL = null;

		NICKNAME = null;

		PLAY_TIME = -1;
		REMAIN_TIME = -1;

	}
}
