using System;

/// <summary>
/// 리뷰 타이틀(매일 오픈 시간 갱신) 리스트 가져오기]
/// </summary>
public class Response165 : BaseResponse
{
	/// <summary>
	/// CLEAR : 바닥에 떨어지지 않은 트로피의 숫자, 알록 달록은 -1
	/// </summary>
	public int CLEAR_TROPY;
	/// <summary>
	///  TITLE : 리뷰. 확인하지 않은 리뷰. 리스트는 한 번에 최대 3 개 .
	/// </summary>
	public ReviewTitle[] REVIEW;
}

/// <summary>
/// One unread review title.
/// </summary>
public class ReviewTitle
{
	/// <summary>
	/// 타이틀
	/// </summary>
	public String TITLE;
}
