using System;
using UnityEngine;

public class Response105:BaseResponse
{
	public String NICKNAME;

	public int CASH;

	public int HART;

	public int PRESENT_TIME;

	public int HART_TIME;

	public long SERVER_TIME;

	public int CLEAR_STAGE_INDEX;

	public String PROFIL_URL;

	public int STARTER_PACKAGE;

	public int BIGSALE_PACKAGE;

	public int MEMBER_TYPE;

	public int CHARGE_TYPE;

	public int ALL_OPEN;

	public int ADS_CLOSE;

	/**
	 * 로그인 회원 국가를 ISO 639-1 표준으로 출력해준다.
	 * (예를 들어 한국 계정의 경우 KO , 영어권 계정의 경우 en을 출력한다. )
	 */
	public String NARA;

	/**
	 * 하트를 무료로 받은 횟수
	 */
	public int HEART_FREE_TIME;

	/**
	 * 알콩 달콩 트로피
	 */

	public int MY_TROPY;


	/**
	 * 유저 재화 정보
	 * WorldMapProcessInfo의 아이템 정보는 WorldMapProcessData.cs에 아이템 코드별로 정의되어 있음 
	 * World Map COIN_NOTE ITEM_INDEX
		0 레벨 오픈 주머니
		1 콤보 보드
		2 피니시 보드
		3 돈 주머니
		4 하트 주머니
		5 망치
		6 박쥐 보드
		7 자전거 보드
		8 구름 제거자
		9 교체 아저씨
		10 균형 아저씨
	 */
	public WorldMapProcessInfo[] ITEM;

	/**
	 * 플레이 가능한 스테이지 월드 인덱스 목록
     * PassData JSON Object의 INDEX, LEVEL_INDEX 참조
	 */
	public PassLevelIndex[] PASS;

	/// <summary>
	/// Copies the login fields into a new UserData. It also sets the global server time as a side
	/// effect.
	/// </summary>
	public UserData getUserData()
	{
		UserData userData = new UserData();
		userData._nickname = NICKNAME;
		userData._coin = CASH;
		userData._heart = HART;
		userData._presentRemainTime = PRESENT_TIME;
		userData._heartRemainTime = HART_TIME;
		// SERVER_TIME is read as DateTime ticks, not as a Unix time.
		UserDataCtrl.DateTime.setServerTime(new DateTime(SERVER_TIME));
		userData._lastClearLevel = CLEAR_STAGE_INDEX;
		userData._profile_URL = PROFIL_URL;
		userData._showStater = STARTER_PACKAGE;
		userData._showBigSale = BIGSALE_PACKAGE;
		userData._memberType = MEMBER_TYPE;
		userData._chargeType = CHARGE_TYPE;
		userData._themaAllOpen = ALL_OPEN;
		userData._adsClose = ADS_CLOSE;
		userData._nara = NARA;
		userData._freeHeartTime = HEART_FREE_TIME;
		userData._myTrophy = MY_TROPY;
		// The arrays are assigned by reference, not copied.
		userData._worldProcessInfoArr = ITEM;
		userData._openWorldArr = PASS;
		return userData;
	}
}
/// <summary>
/// One item kind and the count the user holds.
/// </summary>
[Serializable]
public class WorldMapProcessInfo
{
	/// <summary>
	/// 아이템 코드
	/// </summary>
	public int ITEM_INDEX;
	public int ITEM_COUNT;
}
[Serializable]
public class PassLevelIndex
{
	public int LEVEL_INDEX;
}
