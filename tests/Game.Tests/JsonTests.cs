/*
 * Checks the game's JSON layer in both directions. Requests built with convertJson carry
 * upper-case field names, and replies parse back into nullable numbers, string-keyed dictionaries,
 * UTC times and nested arrays. Unknown fields in a reply are skipped.
 */
using Xunit;

public class JsonTests
{
	[Fact]
	public void RequestCarriesUpperCaseFieldNames()
	{
		// Send104 is expected to pick up the user number set here, so this call must come before
		// convertJson.
		UserDataCtrl.setUserNum(12);
		string json = new Send104().convertJson();
		Assert.Contains("\"PROTOCOL\":104", json);
		Assert.Contains("\"USERNUM\":12", json);
		Assert.Contains("\"AUTHENTICODE\"", json);
		// Send100 is built with 120, yet the JSON is expected to hold CLIENT 8.
		Assert.Contains("\"CLIENT\":8", new Send100(120).convertJson());
	}

	public class Nullables { public int? COUNT; public float? RATE; }

	[Fact]
	public void NumbersParseIntoNullableMembers()
	{
		Nullables r = JsonUtility.Deserialize<Nullables>("{\"COUNT\":5,\"RATE\":1.5}");
		Assert.Equal(5, r.COUNT);
		Assert.Equal(1.5f, r.RATE);
	}

	public class Counts { public System.Collections.Generic.Dictionary<string, int> ITEMS; }

	[Fact]
	public void AStringKeyedDictionaryParsesBackEveryEntry()
	{
		var counts = new Counts { ITEMS = new System.Collections.Generic.Dictionary<string, int> { { "red", 1 }, { "blue", 2 }, { "green", 3 } } };
		// Assert.Equal compares the two dictionaries entry by entry. All three pairs must survive
		// a serialize and parse round trip.
		Assert.Equal(counts.ITEMS, JsonUtility.Deserialize<Counts>(JsonUtility.Serialize(counts)).ITEMS);
		// An empty JSON object must give an empty dictionary, not null, because Assert.Empty fails
		// on null.
		Assert.Empty(JsonUtility.Deserialize<Counts>("{\"ITEMS\":{}}").ITEMS);
	}

	public class Stamp { public System.DateTimeOffset TIME; }

	[Fact]
	public void AUtcTimeReadsTheSameInAnotherTimeZone()
	{
		// The zone is set through TZ and the cache cleared so local-time lookups see it. The
		// finally block restores both so later tests keep their own zone.
		string tz = System.Environment.GetEnvironmentVariable("TZ");
		System.Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		System.TimeZoneInfo.ClearCachedData();
		try
		{
			Stamp r = JsonUtility.Deserialize<Stamp>("{\"TIME\":\"2026-12-14T03:00:00Z\"}");
			// A time written with Z must keep offset zero and the same hour when parsed under a
			// zone nine hours ahead.
			Assert.Equal(new System.DateTimeOffset(2026, 12, 14, 3, 0, 0, System.TimeSpan.Zero), r.TIME);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("TZ", tz);
			System.TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void ReplyWithNestedArraysParsesBack()
	{
		// The reply mixes an escaped nickname, a long millisecond time, arrays of objects and an
		// UNKNOWN field, which the parse must pass over.
		string json = "{\"STATUS\":0,\"NICKNAME\":\"\\u306f\\u306a\",\"HART\":7,\"SERVER_TIME\":1765600000000,"
			+ "\"ITEM\":[{\"ITEM_INDEX\":4,\"ITEM_COUNT\":2}],\"PASS\":[{\"LEVEL_INDEX\":30},{\"LEVEL_INDEX\":50}],\"UNKNOWN\":1}";
		Response105 r = BaseResponse.covert<Response105>(json);
		Assert.True(r.isSuccess);
		Assert.Equal("はな", r.NICKNAME);
		Assert.Equal(7, r.HART);
		Assert.Equal(1765600000000L, r.SERVER_TIME);
		Assert.Equal(4, r.ITEM[0].ITEM_INDEX);
		Assert.Equal(new[] { 30, 50 }, System.Array.ConvertAll(r.PASS, p => p.LEVEL_INDEX));
	}
}
