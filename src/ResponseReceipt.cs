/// <summary>
/// Store receipt fields; the payload is carried as a string.
/// </summary>
public class ResponseReceipt : BaseResponse
{
	/// <returns>The Store.</returns>
	public string Store;
	/// <returns>The transaction identifier.</returns>
	public string TransactionID;
	/// <returns>The Payload.</returns>
	public string Payload;
}
/// <summary>
/// Holds the raw JSON and its signature.
/// </summary>
public class payload:BaseResponse
{
	public string json;
	public string signature;
}
