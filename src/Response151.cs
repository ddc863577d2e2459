/// <summary>
/// 친구들이 만든 맵 리스트 불러오기
/// </summary>
public class Response151 : BaseResponse
{
	/// <summary>
	/// Same map entry layout as in Response107.
	/// </summary>
	public UserMapListData[] MAP;
}
