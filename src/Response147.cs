using UnityEngine;

/// <summary>
/// 맵의 좋아요 수 업데이트하기 
/// </summary>
public class Response147 : BaseResponse
{
    /// <summary>
	/// 결과
	/// </summary>
	public int RESULT;
}
