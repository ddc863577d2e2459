/// <summary>
/// 개인 승전보(랭킹) 가져오기
/// </summary>
public class Response169 : BaseResponse
{
	/// <summary>
	/// 리셋까지 남은 시간
	/// </summary>
	public long REMAIN_TIME;

	/// <summary>
	/// 나의 트로피 수
	/// </summary>
	public int MY_TROPY;

	/// <summary>
	/// 나의 승 수
	/// </summary>
	public int MY_WIN;
	
	/// <summary>
	/// 나의 패배 수
	/// </summary>
	public int MY_LOSE;

	/// <summary>
	/// 나의 랭크
	/// </summary>
	public int MY_RANK_CLASS;

	/// <summary>
	/// 나의 랭킹
	/// </summary>
	public int MY_RANK;

	/// <summary>
	/// Ranking list; each entry is one user with trophies and win/lose counts.
	/// </summary>
	public UserTrophy[] RANKING;
}
public class UserTrophy
{
	/// <summary>
	/// 유저 고유번호
	/// </summary>
	public int USERNUM;

	/// <summary>
	/// 국가 코드
	/// </summary>
	public string NARA;

	/// <summary>
	/// 닉네임
	/// </summary>
	public string NICKNAME;

	/// <summary>
	/// 트로피의 수
	/// </summary>
	public int TROPY_COUNT;

	/// <summary>
	/// Win and lose counts, plus the profile image.
	/// </summary>
	public int SUCCESS_COUNT;
	public int FAIL_COUNT;
	public string IMG_URL;
}
