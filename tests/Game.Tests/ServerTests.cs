/*
 * Asks the test server directly over HTTP, as the game does, and checks the replies the login and
 * main-menu flows depend on. Ask posts a JSON body to /Contact.aspx and parses the reply as an
 * object. LogIn chains 98 for a new key, 100 for a token and 102 to set a nickname, and returns
 * the token that authorises later requests.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

// The server stand-in's rules that the login and main-menu jobs rest on, asked over HTTP as the game asks.
public class ServerTests
{
	/// <summary>
	/// One client is shared by every request in this class.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	static async Task<JsonObject> Ask(GameRun.Server server, string json)
	{
		var reply = await http.PostAsync(server.Url + "/Contact.aspx", new StringContent(json, Encoding.UTF8, "application/json"));
		return JsonNode.Parse(await reply.Content.ReadAsStringAsync()).AsObject();
	}

	static async Task<string> LogIn(GameRun.Server server, string nickname)
	{
		string key = (string)(await Ask(server, "{\"PROTOCOL\":98}"))["USER_KEY"];
		string token = (string)(await Ask(server, "{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "\"}"))["AUTHENTICODE"];
		await Ask(server, "{\"PROTOCOL\":102,\"AUTHENTICODE\":\"" + token + "\",\"NICKNAME\":\"" + nickname + "\"}");
		return token;
	}

	[Fact]
	public async Task NicknamesAreUniqueAndAKnownPlayerLogsInWithoutOne()
	{
		await using var server = await GameRun.Server.Start();
		string key = (string)(await Ask(server, "{\"PROTOCOL\":98}"))["USER_KEY"];
		var login = await Ask(server, "{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "\"}");
		// A key without a nickname logs in with RESULT 4; once the nickname is set, the same key
		// gets 0.
		Assert.Equal(4, (int)login["RESULT"]);
		string token = (string)login["AUTHENTICODE"];
		Assert.Equal(0, (int)(await Ask(server, "{\"PROTOCOL\":102,\"AUTHENTICODE\":\"" + token + "\",\"NICKNAME\":\"ねこ\"}"))["RESULT"]);
		await LogIn(server, "いぬ");
		// Appending -2 makes a second key, which logs in as another account.
		string other = (string)(await Ask(server, "{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "-2\"}"))["AUTHENTICODE"];
		// Asking for a nickname another account already holds gets RESULT 1.
		Assert.Equal(1, (int)(await Ask(server, "{\"PROTOCOL\":102,\"AUTHENTICODE\":\"" + other + "\",\"NICKNAME\":\"ねこ\"}"))["RESULT"]);
		Assert.Equal(0, (int)(await Ask(server, "{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "\"}"))["RESULT"]);
	}

	[Fact]
	public async Task ARequestWithAnUnknownTokenIsRefused()
	{
		await using var server = await GameRun.Server.Start();
		var reply = await Ask(server, "{\"PROTOCOL\":104,\"AUTHENTICODE\":\"nobody\",\"USERNUM\":1}");
		// A token the server never issued gets STATUS 100 instead of a normal reply.
		Assert.Equal(100, (int)reply["STATUS"]);
	}

	[Fact]
	public async Task AttendanceRewardsOnceADayAndCouponsOncePerPlayer()
	{
		await using var server = await GameRun.Server.Start();
		string token = await LogIn(server, "ねこ");
		// Builds a request body carrying the token. The more argument is inserted before the
		// closing brace, so it must begin with a comma.
		string Me(int protocol, string more = "") => "{\"PROTOCOL\":" + protocol + ",\"AUTHENTICODE\":\"" + token + "\"" + more + "}";
		int hearts = (int)(await Ask(server, Me(104)))["HART"];
		// Attendance gives RESULT 0 the first time and 1 the second. Hearts rise by exactly one,
		// not two.
		Assert.Equal(0, (int)(await Ask(server, Me(140)))["RESULT"]);
		Assert.Equal(1, (int)(await Ask(server, Me(140)))["RESULT"]);
		Assert.Equal(hearts + 1, (int)(await Ask(server, Me(104)))["HART"]);
		// The mail count is taken before the coupons, so the check below can count what they add.
		int mails = (await Ask(server, Me(110)))["MAIL"].AsArray().Count;
		// Coupon results are 0 when accepted, 1 when this player already used the code, and 2 for
		// an unknown code. Only the accepted one adds a mail.
		Assert.Equal(0, (int)(await Ask(server, Me(154, ",\"COUPON\":\"WELCOME\"")))["RESULT"]);
		Assert.Equal(1, (int)(await Ask(server, Me(154, ",\"COUPON\":\"WELCOME\"")))["RESULT"]);
		Assert.Equal(2, (int)(await Ask(server, Me(154, ",\"COUPON\":\"NOSUCHCODE\"")))["RESULT"]);
		Assert.Equal(mails + 1, (await Ask(server, Me(110)))["MAIL"].AsArray().Count);
	}
}
