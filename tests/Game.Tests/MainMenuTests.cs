/*
 * Drives the host through the main menu after login and checks screens, protocol numbers and saved
 * preferences. Each test starts its own server, plays one command script through GameRun.Play and
 * then reads three results. These are run.Shows, with one entry per show in script order; the raw
 * output, where "= value" lines answer value-reading clicks; and the PlayerPrefs file. Enter
 * supplies the shared login prefix, whose four shows fill Shows[0] to Shows[3], so a test's own
 * shows count on from index 4. Protocols trims the server log to numeric entries from the first
 * 104 on, for whole-sequence checks.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

// The main-menu jobs, played through the host as a player would.
public class MainMenuTests
{
	// Login, leaving the title, then the daily flow's boxes up to the referral box.
	static string[] Enter(string name)
	{
		// Each show here lands in a fixed slot. Shows[0] follows the title and lists EventBoxCtrl.
		// Shows[1] follows its cancel and lists StarterSaleBoxCtrl. Shows[2] follows that cancel
		// and holds the attendance box. Shows[3] follows the escape key and lists
		// RecommenderBoxCtrl.
		return new[] { "wait 5" }.Concat(GameRun.SignUp(name)).Concat(new[] { "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "show",
			"click EventBoxCtrl.OnCancel", "show", "click StarterSaleBoxCtrl.OnCancel", "wait 1", "show", "key escape", "wait 1", "show" }).ToArray();
	}

	/// <summary>
	/// Returns its arguments unchanged so a script can be written as a plain list and joined with
	/// Concat.
	/// </summary>
	static string[] Play(params string[] c) { return c; }

	// The protocol numbers from the first main-menu refresh (104) on.
	static string Protocols(GameRun.Server s) { return string.Join(" ", s.Requests.Where(r => char.IsDigit(r[0])).SkipWhile(r => r != "104")); }

	[Fact]
	public async Task LeavingTheTitleRunsTheDailyFlowOnceADay()
	{
		await using var server = await GameRun.Server.Start();
		// A first player, ねこ, signs up from another folder so that a later referral can name a
		// nickname that exists.
		GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), new[] { "wait 5" }.Concat(GameRun.SignUp("ねこ")).ToArray());
		// A stale file is planted in the second player's files folder, and the run is expected to
		// delete it.
		string data = GameRun.NewFolder();
		Directory.CreateDirectory(Path.Combine(data, "files"));
		File.WriteAllText(Path.Combine(data, "files", "old.png"), "cached");
		// The referral box is answered twice: first with a nickname nobody has, which fails and
		// keeps the box open, then with ねこ, which succeeds. The script then reads two flags, opens
		// the collection and presses the trophy button while it loads, comes back, and closes the
		// starter box that reopens.
		var run = GameRun.Play(server.Url, "RELEASE", data, Enter("いぬ").Concat(Play("type RecommenderBoxCtrl._inputFieldText だれか", "click RecommenderBoxCtrl.OnConfirm", "wait 1", "show",
			"click MessageBoxCtrl.OnConfirm", "type RecommenderBoxCtrl._inputFieldText ねこ", "click RecommenderBoxCtrl.OnConfirm", "wait 1", "show", "click MessageBoxCtrl.OnConfirm",
			"click MainMenuUI._preventInput.get_activeSelf", "click GameManager._snowEffect.get_activeSelf", "click MainMenuUI.OnCollection", "click MainMenuUI.OnTrophy", "wait 3", "show", "click CollectionSceneCtrl.OnBack", "wait 3", "show",
			"click StarterSaleBoxCtrl.OnCancel", "wait 1", "show")).ToArray());
		Assert.False(File.Exists(Path.Combine(data, "files", "old.png")));
		Assert.Contains("scene: 01_MainMenu\npopups: EventBoxCtrl\n", run.Shows[0]);
		Assert.Contains("popups: StarterSaleBoxCtrl\n", run.Shows[1]);
		Assert.Contains("popups: _attendBox\n", run.Shows[2]);
		Assert.Contains("_currHeart: 31\n", run.Shows[2]);
		Assert.Contains("popups: RecommenderBoxCtrl\n", run.Shows[3]);
		Assert.Contains("_msg: 失敗", run.Shows[4]);
		Assert.Contains("RecommenderBoxCtrl", run.Shows[4]);
		Assert.Contains("ありがとうございました！", run.Shows[5]);
		// The first value read is the menu's input blocker, which must be off once the referral
		// box is done.
		Assert.Contains("= False", run.Output);
		Assert.Contains("> click GameManager._snowEffect.get_activeSelf\n= True", run.Output);
		// Only one change at a time: the trophy request made during the collection's load is dropped.
		Assert.Contains("scene: 05_Collection\n", run.Shows[6]);
		// Back from the collection, the starter box opens again. After it closes, Shows[8] has no
		// popups and the same 31 hearts, so the second entry to the menu grants no second
		// attendance reward.
		Assert.Contains("scene: 01_MainMenu\npopups: StarterSaleBoxCtrl\n", run.Shows[7]);
		Assert.Contains("popups: \n", run.Shows[8]);
		Assert.Contains("_currHeart: 31\n", run.Shows[8]);
		// Read against the script, the login round 104 110 166 152 140 comes first. The two 156
		// entries line up with the two referral confirms, and 110 158 follow the successful one.
		// 104 110 110 158 come after the return from the collection.
		Assert.Equal("104 110 166 152 140 156 156 110 158 104 110 110 158", Protocols(server));
		// Preferences are saved one per line as name, type and value, separated by tabs. The
		// trailing newline makes the today entry match the whole day of the month; for example,
		// day 1 would not match a stored 12.
		foreach (var key in new[] { "aleadyGetRecommender\ti\t1", "attendance\ti\t1", "today\ti\t" + System.DateTime.Now.Day + "\n" }) Assert.Contains(key, run.Prefs);
	}

	[Fact]
	public async Task SettingsTipsLinksBackKeyAndTheHiddenGiftPersistAcrossARestart()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// Ten taps on one spot, used twice: the first ten are expected to reveal the hidden gift
		// box, the second ten nothing.
		var taps = Enumerable.Repeat("touch 100 100", 10).ToArray();
		// The tip pages wrap. Starting on page 1, next gives 2/6 in Shows[5]. Two presses of
		// previous go 2, then 1, then 6, giving 6/6 in Shows[6]. Escape then closes every popup
		// for Shows[7].
		var run = GameRun.Play(server.Url, "RELEASE", data, Enter("うし").Concat(Play("click RecommenderBoxCtrl.OnCancel", "wait 1", "click MainMenuUI._preventInput.get_activeSelf", "click MainMenuUI.OnSettingPopup", "show",
			"click MainMenuUI.OffSound", "click AudioListener.get_volume", "click MainMenuUI.OnSound", "click AudioListener.get_volume", "click MainMenuUI.OffSound",
			"click MainMenuUI.OnTipPopup", "click MainMenuUI.OnNextTip", "show", "click MainMenuUI.OnPrevTip", "click MainMenuUI.OnPrevTip", "show", "key escape", "show",
			"click MainMenuUI.OnPrivacyPolicyPage", "click MainMenuUI.OnFacebook", "click MessageBoxCtrl.OnConfirm")).Concat(taps).Concat(Play("show", "click GiftBoxCtrl.OnConfirm"))
			.Concat(taps).Concat(Play("show", "key escape", "show", "click MessageBoxCtrl.OnConfirm", "show")).ToArray());
		// Closing the referral box runs the same mail and missions requests as a confirm, and frees the menu.
		Assert.Contains("> click MainMenuUI._preventInput.get_activeSelf\n= False\n", run.Output);
		Assert.EndsWith("152 140 110 158", Protocols(server));
		Assert.Contains("popups: _settingPopup\n", run.Shows[4]);
		// Sound off reads volume 0 and sound on reads 1. The script ends on sound off, which is
		// what soundOn 0 stores below.
		Assert.Contains("> click AudioListener.get_volume\n= 0\n", run.Output);
		Assert.Contains("> click AudioListener.get_volume\n= 1\n", run.Output);
		Assert.Contains("_tipPopup/_pageText: 2/6", run.Shows[5]);
		Assert.Contains("_tipPopup/_pageText: 6/6", run.Shows[6]);
		Assert.Contains("popups: \n", run.Shows[7]);
		Assert.Contains("OpenURL: http://studio.example/V4/privacypolicy/", run.Output);
		Assert.Contains("OpenURL: https://www.facebook.com/", run.Output);
		Assert.Contains("popups: GiftBoxCtrl\n", run.Shows[8]);
		Assert.Contains("popups: \n", run.Shows[9]);
		Assert.Contains("ゲームを終了しますか？", run.Shows[10]);
		Assert.Contains("Application.Quit", run.Output);
		// Twelve shows are scripted (four from Enter and eight here), but only eleven are
		// recorded. Once the quit prompt is confirmed and Application.Quit is logged, the final
		// show is never echoed.
		Assert.Equal(11, run.Shows.Count);
		Assert.Contains("soundOn\ti\t0", run.Prefs);
		Assert.Contains("getPreapplyCharacter\ti\t1", run.Prefs);
		// A second run on the same folder logs in without signing up. After the starter box
		// closes, no attendance or referral box reopens, the volume read is 0 from the saved sound
		// setting, and the ten taps no longer bring up the gift box.
		var again = GameRun.Play(server.Url, "RELEASE", data, new[] { "wait 5", "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click EventBoxCtrl.OnCancel",
			"click StarterSaleBoxCtrl.OnCancel", "wait 1", "show", "click AudioListener.get_volume" }.Concat(taps).Concat(Play("show")).ToArray());
		Assert.Contains("popups: \n", again.Shows[0]);
		Assert.Contains("= 0\n", again.Output);
		Assert.Contains("popups: \n", again.Shows[1]);
	}

	[Fact]
	public async Task CouponMailAndMissions()
	{
		// Preset maps are left out of the server data because this test counts missions.
		await using var server = await GameRun.Server.Start(GameRun.NoPresetMaps);
		// Coupons are tried three times: with the box still empty (invalid, Shows[4]), with
		// welcome (accepted, Shows[5]) and with welcome again (already used, Shows[6]). Then come
		// the present box's admin tab, one claim, claim-all, and the missions list with show,
		// reward and delete on its second item.
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Enter("とり").Concat(Play("click RecommenderBoxCtrl.OnCancel", "click MainMenuUI.OnSettingPopup",
			"click MainMenuUI.OnCouponPopup", "click MainMenuUI.OnRequestCouponReward", "wait 1", "show", "click MessageBoxCtrl.OnConfirm",
			"type MainMenuUI._couponPopup._inputFieldText welcome", "click MainMenuUI.OnRequestCouponReward", "wait 1", "show", "click MessageBoxCtrl.OnConfirm",
			"click MainMenuUI.OnRequestCouponReward", "wait 1", "show", "click MessageBoxCtrl.OnConfirm", "key escape",
			"click MainMenuUI.OnPresent", "wait 1", "click MainMenuUI.OnTapAdminReward", "show", "click MainMenuUI.OnGetPresentReward PresentItemFrame#0", "wait 1", "show",
			"click GiftBoxCtrl.OnConfirm", "click MainMenuUI.OnGetAllPresentReward", "wait 1", "show", "click MessageBoxCtrl.OnConfirm", "key escape",
			"click MainMenuUI.OnMission", "wait 1", "show", "click MainMenuUI.ShowCurrChallengeMission ChallengeItemFrame#1", "wait 1", "show", "key escape",
			"click MainMenuUI.OnMission", "wait 1", "click MainMenuUI.GetRewardCurrChallengeMission ChallengeItemFrame#1", "wait 1", "show", "click GiftBoxCtrl.OnConfirm",
			"click MainMenuUI.DeleteCurrChallengeMission ChallengeItemFrame#1", "click MessageBoxCtrl.OnConfirm", "wait 1", "show")).ToArray());
		Assert.Contains("無効なクーポンコードです。", run.Shows[4]);
		Assert.Contains("クーポンを使いました！", run.Shows[5]);
		Assert.Contains("このクーポンはすでに使われています。", run.Shows[6]);
		Assert.Contains("item_0/_descText: はじめてのプレゼント", run.Shows[7]);
		Assert.Contains("item_1/_descText: クーポンのプレゼント", run.Shows[7]);
		// Claiming the first present shows +10 and 41 hearts, ten above the 31 the daily flow
		// shows after attendance. The mission reward later adds one more, reaching 42.
		Assert.Contains("_currHeart: 41\n", run.Shows[8]);
		Assert.Contains("GiftBox(Clone)/_countText: +10個", run.Shows[8]);
		Assert.DoesNotContain("クーポンのプレゼント", run.Shows[8]);
		Assert.Contains("プレゼントをすべて受け取りました。", run.Shows[9]);
		Assert.DoesNotContain("_descText", run.Shows[9]);
		// The mission count goes from 4 to 3 after the reward is taken, then to 2 after the
		// delete.
		Assert.Contains("_challengeCountText: 4\n", run.Shows[10]);
		Assert.Contains("item_0/_challengeDesc/_challengeDescText: プロフィールを見よう", run.Shows[10]);
		Assert.Contains("popups: ProfileBoxCtrl\n", run.Shows[11]);
		Assert.Contains("_currHeart: 42\n", run.Shows[12]);
		Assert.Contains("_challengeCountText: 3\n", run.Shows[12]);
		Assert.Contains("_challengeCountText: 2\n", run.Shows[13]);
		// Traced against the script, the three coupon submits send 154 each, with a 110 after the
		// accepted one; opening presents sends 110. The single claim and the claim-all send one
		// 112 each, since one mail is left for claim-all. Then come 158 for the missions list, 144
		// when the mission opens a profile and 158 on reopening the list. Finally 162 and 160 for
		// reward and delete, each followed by another 158.
		Assert.EndsWith("154 154 110 154 110 112 112 158 144 158 162 158 160 158", Protocols(server));
	}

	[Fact]
	public async Task EventPagesUnpaidStarterAttendanceAdAndTheFreeGift()
	{
		// The server's event list gets a second page, default.png, after event1.png, so the event
		// box has two pages to step through.
		await using var server = await GameRun.Server.Start(d => d.Replace("\"img\": \"event1.png\" }", "\"img\": \"event1.png\" }, { \"img\": \"default.png\" }"));
		const string page = "click EventBoxCtrl._image.sprite.rect.get_width";
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), "wait 5", "type TitleSceneCtrl._nicknameText さる",
			"click TitleSceneCtrl.RequestSignNickname TitleSceneCtrl._nicknameText", "wait 1", "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5",
			page, "click EventBoxCtrl.NextPage", "wait 1", page, "click EventBoxCtrl.NextPage", "click EventBoxCtrl.PrevPage", "wait 1", page, "click EventBoxCtrl.OnNoMoreToday", "wait 1",
			"click StarterSaleBoxCtrl.PurchaseCurrGoods", "wait 1", "show", "click MessageBoxCtrl.OnConfirm", "click StarterSaleBoxCtrl.OnCancel", "wait 1", "click MainMenuUI.ShowAttendanceAdvertise", "wait 1", "show",
			"click GiftBoxCtrl.OnConfirm", "click RecommenderBoxCtrl.OnCancel", "click GameCurrencyInfo.GetPresent", "wait 1", "show", "click GiftBoxCtrl.OnConfirm",
			"click GameCurrencyInfo.GetPresent", "wait 1", "show");
		// Only the three page-width reads print "= " lines in this run. They read 480 on the first
		// page, 128 after next, and 480 again after next then previous from the second page.
		Assert.Equal(new[] { "= 480", "= 128", "= 480" }, run.Output.Split('\n').Where(l => l.StartsWith("= ")));
		Assert.Contains("AppStore: purchase starter not paid", run.Output);
		// The refusal message sits over the starter box, which stays open behind it.
		Assert.Contains("popups: MessageBoxCtrl, StarterSaleBoxCtrl\n", run.Shows[0]);
		Assert.Contains("購入できませんでした。", run.Shows[0]);
		Assert.Contains("_currHeart: 32\n", run.Shows[1]);
		Assert.Contains("GiftBox(Clone)/_countText: +1個", run.Shows[1]);
		Assert.Contains("_currHeart: 33\n", run.Shows[2]);
		Assert.Contains("popups: \n", run.Shows[3]);
		// By order, the daily round runs to 140. Then 136 is sent when the attendance ad is shown,
		// 110 158 when the referral box is cancelled, and one 108 followed by a 104 110 refresh
		// for the free gift. The second gift press and the unpaid purchase add no number.
		Assert.Equal("104 110 166 152 140 136 110 158 108 104 110", Protocols(server));
	}

	// A second claim-all pressed while the first still claims is ignored: each mail is claimed once.
	[Fact]
	public async Task ClaimAllPressedTwiceClaimsEachMailOnce()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// CollectionShopTests.Player supplies the player whose Mail list is filled below.
		var me = CollectionShopTests.Player(server, data, "ねこ");
		// Six one-count mails of type 4 are added straight to the server state, each taking the
		// next key from the shared counter.
		for (int i = 0; i < 6; i++) me.Mail.Add(new GameServer.Mail { MAIL_KEY = server.Game.S.NextMail++, MAIL_TYPE = 4, COUNT = 1, TITLE = "おまけ" });
		// Claim-all is pressed twice with no wait between, so the second press arrives while the
		// first is still claiming.
		var run = GameRun.Play(server.Url, "RELEASE", data, CollectionShopTests.LogIn.Concat(Play("click MainMenuUI.OnPresent", "wait 1", "click MainMenuUI.OnTapAdminReward",
			"click MainMenuUI.OnGetAllPresentReward", "click MainMenuUI.OnGetAllPresentReward", "wait 3", "show")).ToArray());
		// Exactly six 112 claims, one per mail, despite the double press.
		Assert.Equal(6, server.Requests.Count(r => r == "112"));
		Assert.Contains("popups: MessageBoxCtrl, _presentBox", run.Shows[0]);
		Assert.Contains("_msg: プレゼントをすべて受け取りました。", run.Shows[0]);
	}

	[Fact]
	public async Task TheRatingPromptShowsOnAReturnToTheMenuFromStageFive()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// A first run signs up and cancels the referral box, leaving the account key in the
		// folder's preferences.
		var first = GameRun.Play(server.Url, "RELEASE", data, Enter("へび").Append("click RecommenderBoxCtrl.OnCancel").ToArray());
		// Stages 1 to 4 cleared, as the game reports a clear (P118), so that stage 5 is open.
		var http = new HttpClient();
		// The key is the third tab-separated field of the ACCOUNT_USERKEY line.
		string key = first.Prefs.Split('\n').First(l => l.StartsWith("ACCOUNT_USERKEY")).Split('\t')[2];
		var login = await http.PostAsync(server.Url + "/Contact.aspx", new StringContent("{\"PROTOCOL\":100,\"USER_KEY\":\"" + key + "\"}", Encoding.UTF8, "application/json"));
		// The AUTHENTICODE from the 100 login authorises the 118 clear reports that follow.
		string token = (string)JsonNode.Parse(await login.Content.ReadAsStringAsync())["AUTHENTICODE"];
		for (int level = 1; level <= 4; level++)
			await http.PostAsync(server.Url + "/Contact.aspx", new StringContent("{\"PROTOCOL\":118,\"AUTHENTICODE\":\"" + token + "\",\"MODE_INFO\":0,\"CLEAR_INFO\":1,\"CLEAR_LEVEL\":" + level + ",\"WORLD\":0}", Encoding.UTF8, "application/json"));
		// Shows[0] is taken on the menu before playing, so no prompt yet. Then the script enters
		// world 1 and stage 5, starts it, goes back to the main menu and leaves the world map; the
		// prompt is expected on this return.
		var run = GameRun.Play(server.Url, "RELEASE", data, Play("wait 5", "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click EventBoxCtrl.OnCancel",
			"click StarterSaleBoxCtrl.OnCancel", "wait 1", "show", "click MainMenuUI.OnPlay").Concat(Enumerable.Repeat("click MainMenuUI.OnNextTip", 7)).Concat(Play("wait 3",
			"click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#1", "wait 3", "click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#5", "wait 3", "click LevelStartBoxCtrl.OnConfirm",
			"click LevelInfoUI.OnMain", "wait 3", "click WorldMapSceneCtrl.OnBack", "wait 5", "show", "click AppStoreGradeBoxCtrl.OnConfirm", "wait 1", "show")).ToArray());
		Assert.DoesNotContain("AppStoreGradeBoxCtrl", run.Shows[0]);
		Assert.Contains("scene: 01_MainMenu\npopups: AppStoreGradeBoxCtrl\n", run.Shows[1]);
		Assert.Contains("OpenURL: http://game-server.example:8787/update", run.Output);
		Assert.Contains("popups: \n", run.Shows[2]);
		// Confirming the prompt opens a URL and stores gradeAppStoreRating 1.
		Assert.Contains("gradeAppStoreRating\ti\t1", run.Prefs);
	}
}
