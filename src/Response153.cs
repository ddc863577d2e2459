using System;

public class Response153:BaseResponse
{

    /// <summary>
    /// Event banners with a link and an image.
    /// </summary>
    public EventList[] EVENT;
	
}

public class EventList
{
	/// <summary>
	/// 이벤트 페이지로 바로 이동하는 혹은 웹 페이지 이동에 대한 스트링.
	/// </summary>
    public String MOVE_URL;
	/// <summary>
	/// 이벤트 이미지.
	/// </summary>
    public String IMG_URL;
}
