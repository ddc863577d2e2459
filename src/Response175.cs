using UnityEngine;

/// <summary>
/// 트로피 랭킹 보상 리스트 가져오기
/// </summary>
public class Response175 : BaseResponse
{
    /// <summary>
    /// Users listed for trophy ranking rewards.
    /// </summary>
    public WinnerTrophy[] RANKING;
}
public class WinnerTrophy
{
    /// <summary>
    /// 유저 고유번호
    /// </summary>
    public int USERNUM;

    /// <summary>
    /// 닉네임
    /// </summary>
    public string NICKNAME;

    /// <summary>
    /// 트로피의 수
    /// </summary>
    public int TROPY_COUNT;

    /// <summary>
    /// 이미지 URL
    /// </summary>
    public string IMG_URL;

}
