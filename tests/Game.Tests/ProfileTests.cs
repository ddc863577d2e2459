/*
 * Plays profile screens, other players and account sign-in through the host, and checks shows,
 * output, preferences and the server's request log. Players are created by short sign-up runs in
 * their own folders. UploadMaps then logs such a player in directly over HTTP, using the key saved
 * in that folder, and posts bundled story levels as their maps, so profiles have content without
 * the editor. Later runs reuse a folder through Enter, which skips sign-up, or start fresh through
 * NewPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Profiles and other players, played through the host as a player would.
public class ProfileTests
{
	/// <summary>
	/// Login for a folder that already has an account, with no sign-up step.
	/// </summary>
	static readonly string[] Enter = { "wait 5", "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5" };

	/// <summary>
	/// Sign-up from an empty folder, then the menu, then the given commands. Shows start at index 0
	/// with the first show in then.
	/// </summary>
	static string[] NewPlayer(string name, params string[] then)
	{
		return new[] { "wait 5" }.Concat(GameRun.SignUp(name)).Concat(new[] { "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5" }).Concat(then).ToArray();
	}

	// The player of that folder uploads story levels as maps "map<n>", as the editor would from another device.
	static async Task<int> UploadMaps(string url, string data, params int[] levels)
	{
		using var http = new HttpClient();
		// The key comes from the ACCOUNT_USERKEY line, of type s, so the folder must already have
		// finished a sign-up run.
		string key = Regex.Match(File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")), "ACCOUNT_USERKEY\ts\t(\\S+)").Groups[1].Value;
		string login = await (await http.PostAsync(url + "/Contact.aspx", new StringContent("{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "\"}"))).Content.ReadAsStringAsync();
		// The 100 login reply gives the player's number, which each upload sends in its usernum
		// header.
		int num = int.Parse(Regex.Match(login, "\"USERNUM\":(\\d+)").Groups[1].Value);
		foreach (int n in levels)
		{
			// Level n is read from the bundled BasicLevel<n>.bytes and posted with title map<n>. A
			// failed upload throws through EnsureSuccessStatusCode.
			var body = new ByteArrayContent(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "MainLevel", "BasicLevel" + n + ".bytes")));
			body.Headers.Add("usernum", num.ToString());
			body.Headers.Add("title", "map" + n);
			(await http.PostAsync(url + "/ImageUpload.aspx", body)).EnsureSuccessStatusCode();
		}
		return num;
	}

	/// <summary>
	/// Reads the heart count from a show; if the field is absent, int.Parse gets an empty string
	/// and throws.
	/// </summary>
	static int Hearts(string show) { return int.Parse(Regex.Match(show, "_currUserLobbyHeart: (\\d+)").Groups[1].Value); }

	[Fact]
	public async Task OwnProfileShowsThreeNewestMapsTakesACommentAndAPictureScaledTo128()
	{
		await using var server = await GameRun.Server.Start(GameRun.NoPresetMaps);
		string data = GameRun.NewFolder();
		GameRun.Play(server.Url, "RESET", data, new[] { "wait 5" }.Concat(GameRun.SignUp("ねこ")).ToArray());
		// Maps are uploaded in the order 1 to 4, so map4 is the newest.
		await UploadMaps(server.Url, data, 1, 2, 3, 4);
		var env = new Dictionary<string, string> { ["GAME_GALLERY_IMAGE"] = Path.Combine(AppContext.BaseDirectory, "images", "event1.png") };
		// The comment is set to a greeting, then cleared with an empty keyboard entry. After that
		// come the picture change and a read of the profile address.
		var run = GameRun.Play(env, server.Url, "RELEASE", data, Enter.Concat(new[] { "click MainMenuUI.OnProfile", "wait 3", "show",
			"click ProfileBoxCtrl.ChangeComment", "type keyboard こんにちは", "show", "click ProfileBoxCtrl.ChangeComment", "type keyboard", "show",
			"click ProfileBoxCtrl.ChangeProfileImage", "wait 2", "click UserDataCtrl.getProfileURL" }).ToArray());
		Assert.Contains("ProfileBox(Clone)/_currentlyLoginDate: 最終ログイン：", run.Shows[0]);
		// Only the three newest maps are listed, newest first: map4, map3, map2. Map1 is left out.
		foreach (var t in new[] { "map0/_title: map4", "map1/_title: map3", "map2/_title: map2" }) Assert.Contains(t, run.Shows[0]);
		Assert.DoesNotContain("map1\n", run.Shows[0]);
		Assert.Contains("ProfileBox(Clone)/_todayComment: こんにちは", run.Shows[1]);
		Assert.DoesNotContain("_todayComment", run.Shows[2]);
		// The uploaded picture's name is taken from the profile address, and the copy saved under
		// files is opened.
		string name = Regex.Match(run.Output, "= http://game-server.example:8787/images/([^/.]+)\\.png").Groups[1].Value;
		byte[] png = File.ReadAllBytes(Path.Combine(data, "files", name + ".png"));
		// PNG stores width and height as four-byte big-endian values at bytes 16 and 20, and only
		// the low two bytes are read. A value of 128 means byte 18 is 0 and byte 19 is 128, on
		// both sides.
		Assert.Equal(128, png[19] | png[18] << 8);
		Assert.Equal(128, png[23] | png[22] << 8);
		// After the profile request 144 come downloads of the three shown maps, newest first. Then
		// come two 146 requests, one per comment change, and the picture upload.
		Assert.Equal(new[] { "144", "/maps/4.bytes", "/maps/3.bytes", "/maps/2.bytes", "146", "146", "/ProfilUpload.aspx" }, server.Requests.SkipWhile(r => r != "144").Take(7));
	}

	[Fact]
	public async Task WithoutAPickedPictureTheBoxSaysSoAndNothingIsUploaded()
	{
		await using var server = await GameRun.Server.Start();
		// With the gallery setting empty, no picture is picked.
		var env = new Dictionary<string, string> { ["GAME_GALLERY_IMAGE"] = "" };
		var run = GameRun.Play(env, server.Url, "RESET", GameRun.NewFolder(), NewPlayer("ねこ", "click MainMenuUI.OnProfile", "wait 1", "click ProfileBoxCtrl.ChangeProfileImage", "wait 1", "show"));
		Assert.Contains("_msg: 画像を読み込めませんでした。", run.Shows[0]);
		Assert.DoesNotContain("/ProfilUpload.aspx", server.Requests);
	}

	[Fact]
	public async Task AnotherPlayersProfileFromAMissionTakesAHeartAndTheyGetAMailAfterTheLimitTheServerRefuses()
	{
		// The daily heart limit is lowered to one, so a second send on the same day is refused.
		await using var server = await GameRun.Server.Start(t => GameRun.NoPresetMaps(t).Replace("\"heartsPerDay\": 5", "\"heartsPerDay\": 1"));
		string other = GameRun.NewFolder();
		GameRun.Play(server.Url, "RESET", other, new[] { "wait 5" }.Concat(GameRun.SignUp("いぬ")).ToArray());
		// The other player gets maps 5 and 6, which show newest first on their profile.
		await UploadMaps(server.Url, other, 5, 6);
		// Three sends follow. A 21-character message is rejected by the box before sending,
		// against the limit of 20 shown in Shows[1]. よろしく is then accepted. Another send is
		// refused by the server as over the limit.
		var run = GameRun.Play(server.Url, "RESET", GameRun.NewFolder(), NewPlayer("ねこ", "click MainMenuUI.OnMission", "wait 1",
			"click MainMenuUI.OnShowChallengerProfile ChallengeItemFrame#1", "wait 3", "show",
			"click UserInfoBoxCtrl.OnSendHeart", "type SendHeartBoxCtrl._inputFieldText あいうえおかきくけこさしすせそたちつてとな", "click SendHeartBoxCtrl.OnConfirm", "show",
			"click MessageBoxCtrl.OnConfirm", "type SendHeartBoxCtrl._inputFieldText よろしく", "click SendHeartBoxCtrl.OnConfirm", "wait 1", "show",
			"click MessageBoxCtrl.OnConfirm", "click UserInfoBoxCtrl.OnSendHeart", "click SendHeartBoxCtrl.OnConfirm", "wait 1", "show"));
		Assert.Contains("UserInfoBox(Clone)/_profileIcon/_nickname: いぬ", run.Shows[0]);
		Assert.Contains("map0/_title: map6", run.Shows[0]);
		Assert.Contains("map1/_title: map5", run.Shows[0]);
		Assert.Contains("20글자까지", run.Shows[1]);
		Assert.Contains("キャンディを送りました！", run.Shows[2]);
		Assert.Contains("今日はこれ以上キャンディを送れません。", run.Shows[3]);
		// The heart count drops by one for the accepted send and stays there after the refused
		// one.
		Assert.Equal(new[] { Hearts(run.Shows[1]) - 1, Hearts(run.Shows[1]) - 1 }, new[] { Hearts(run.Shows[2]), Hearts(run.Shows[3]) });
		// Two 148 requests reach the server, from the accepted and the refused send; the over-long
		// message never does.
		Assert.Equal(2, server.Requests.Count(r => r == "148"));
		// The other player's next run finds the message in the user-gift tab and opens the
		// sender's profile from it.
		var mail = GameRun.Play(server.Url, "RELEASE", other, Enter.Concat(new[] { "click MainMenuUI.OnPresent", "wait 1", "click MainMenuUI.OnTapUserGift", "show",
			"click MainMenuUI.OnShowMailProfile PresentItemFrame#1", "wait 2", "show" }).ToArray());
		Assert.Contains("item_0/_descText: よろしく", mail.Shows[0]);
		Assert.Contains("UserInfoBox(Clone)/_profileIcon/_nickname: ねこ", mail.Shows[1]);
	}

	[Fact]
	public async Task GooglePlaySignsInTheNamedAccountAsUserKeyAndAchievementsReachIt()
	{
		await using var server = await GameRun.Server.Start();
		var env = new Dictionary<string, string> { ["GAME_PLAY_ACCOUNT"] = "g-100" };
		// GAME_PLAY_ACCOUNT names the account the sign-in returns; signing in makes it the saved
		// user key.
		var run = GameRun.Play(env, server.Url, "RESET", GameRun.NewFolder(), NewPlayer("ねこ", new[] { "click MainMenuUI.OnGoogleLogin", "show", "click MessageBoxCtrl.OnConfirm", "click MainMenuUI.OnPlay" }
			.Concat(Enumerable.Repeat("click MainMenuUI.OnNextTip", 7)).Concat(new[] { "wait 5", "click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#2", "click ThemaOpenBoxCtrl.OnConfirm" }).ToArray()));
		Assert.Contains("Google Play: signed in as g-100", run.Output);
		Assert.Contains("ACCOUNT_USERKEY\ts\tg-100", run.Prefs);
		// No 98 request, the call that hands out a fresh key, is made in this run.
		Assert.DoesNotContain("98", server.Requests);
		Assert.Contains("Googleにログインしました。", run.Shows[0]);
		Assert.Contains("Achievement: YOUR_ACHIEVEMENT_ID_1", run.Output);
	}

	[Fact]
	public async Task WithoutAnAccountTheSignInIsRefusedAndTheGuestLogsInAgainThroughTheTitle()
	{
		await using var server = await GameRun.Server.Start();
		// Without GAME_PLAY_ACCOUNT, confirming the sign-in is refused and the game goes back to
		// the title.
		var run = GameRun.Play(server.Url, "RESET", GameRun.NewFolder(), NewPlayer("ねこ", "click MainMenuUI.OnGoogleLogin", "show", "click MessageBoxCtrl.OnConfirm", "wait 5", "show"));
		Assert.Contains("Googleにログインしますか？", run.Shows[0]);
		Assert.Contains("Google Play: sign-in refused", run.Output);
		Assert.Contains("scene: 07_Title", run.Shows[1]);
		// Two 100 logins, one at the first start and one through the title afterwards, and the
		// saved key stays a guest key.
		Assert.Equal(2, server.Requests.Count(r => r == "100"));
		Assert.Contains("ACCOUNT_USERKEY\ts\tguest-", run.Prefs);
	}
}
