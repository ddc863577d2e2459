/*
 * Checks the trophy ranking screen and the partner-points box by seeding server state directly
 * before logging in with CollectionShopTests.LogIn. The seeding makes players with
 * CollectionShopTests.Player, sets trophy and win counts on their accounts, adds a user map and
 * fills the winner list. The asserts then read the captured screens, often with InOrder, and count
 * the server's request codes.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The trophy screen and the partner-points box, played from the start as a player would.
public class TrophyTests
{
	/// <summary>
	/// Each search starts at the index where the previous part was found. A part therefore passes
	/// only if it appears at or after that spot, even at the very same position.
	/// </summary>
	static void InOrder(string show, params string[] parts)
	{
		int i = 0;
		foreach (var p in parts) Assert.True((i = show.IndexOf(p, i)) >= 0, p + " (in this order) not in\n" + show);
	}

	[Fact]
	public async Task TrophyScreenShowsRankListsProfileAndLastWeeksWinnersOncePerRun()
	{
		await using var server = await GameRun.Server.Start(GameRun.NoPresetMaps);
		string data = GameRun.NewFolder();
		// me is the account behind data's folder, so its trophies and wins show as the player's
		// own.
		var me = CollectionShopTests.Player(server, data, "ねこ");
		me.Trophy = 5;
		me.Win = 6;
		// Three more players are created with a nation, t trophies, t + 1 wins and one loss. A
		// null folder gives them no data folder.
		foreach (var (n, nara, t) in new[] { ("はなこ", "kr", 9), ("じろう", "jp", 2), ("さくら", "us", 1) })
		{
			var a = CollectionShopTests.Player(server, null, n);
			(a.Nara, a.Trophy, a.Win, a.Lose) = (nara, t, t + 1, 1);
		}
		var hanako = server.Game.S.Accounts.First(a => a.Nick == "はなこ");
		// The map is owned by はなこ and built from the preset1 file, so a level on her profile can
		// be opened in the user levels.
		server.Game.S.Maps.Add(new GameServer.Map { Key = server.Game.S.NextMap++, Owner = hanako.Num, Title = "はなのみち", Date = "2026-12-01",
			Bytes = System.IO.File.ReadAllBytes(System.IO.Path.Combine(System.AppContext.BaseDirectory, "maps", "preset1.bytes")) });
		// The winners are the first three accounts with 10 added to their trophies: ねこ 5 → 15, はなこ
		// 9 → 19 and じろう 2 → 12, which matches count0 to count2.
		server.Game.S.Winners = server.Game.S.Accounts.Take(3).Select(a => new GameServer.Winner { Num = a.Num, Trophy = a.Trophy + 10 }).ToList();
		var run = GameRun.Play(server.Url, "RELEASE", data, CollectionShopTests.LogIn.Concat(new[] { "click MainMenuUI.OnTrophy", "wait 3", "show",
			"click TrophySceneCtrl._currRankIconImage.get_sprite", "click TrophyWinnerBox.OnCancel", "click TrophySceneCtrl.OnPersonalTap", "show",
			"click TrophySceneCtrl.OnShowProfile TrophyPersonalItemFrame#2", "wait 3", "show", "click UserInfoBoxCtrl.OnCancel", "click TrophySceneCtrl.OnNationTap", "show",
			"click TrophySceneCtrl.ShowWeeklyRewardPopup", "show", "key escape", "click TrophySceneCtrl.OnPersonalTap", "show", "click TrophySceneCtrl.OnUsermap", "wait 3", "click UserLevelSceneCtrl.OnTrophy", "wait 3", "show",
			"click TrophySceneCtrl.OnPersonalTap", "click TrophySceneCtrl.OnShowProfile TrophyPersonalItemFrame#2", "click UserInfoBoxCtrl.OnSubmitLevel1", "wait 3", "show",
			"click UserInfoBoxCtrl.OnSubmitLevel1", "wait 3", "show", "click UserLevelSceneCtrl.OnTrophy", "wait 3",
			"click TrophySceneCtrl.OnBack", "wait 3", "show" }).ToArray());
		InOrder(run.Shows[0], "popups: TrophyWinnerBox\n", "_trophyCntText: 5 (50%)", "winner0/_nickname: ねこ", "count0: 15", "winner1/_nickname: はなこ", "count1: 19", "winner2/_nickname: じろう", "count2: 12");
		Assert.Matches("_myGradeRemainTimeText: 残り \\d+:\\d\\d:\\d\\d\n", run.Shows[0]);
		Assert.Contains("= _trophyRankIcon2 (UnityEngine.Sprite)", run.Output);
		Assert.Matches("_totalRankRemainTimetext: \\d+:\\d\\d:\\d\\d\n", run.Shows[1]);
		// The personal list is sorted by trophies: はなこ 9, ねこ 5, じろう 2, and さくら 1 as item 3 with
		// low rank 4.
		InOrder(run.Shows[1], "popups: \n", "_myPersonalTrophyFrame/_profileIcon/_nickname: ねこ", "item_0/_profileIcon/_nickname: はなこ", "item_0/_trophyCntText: 9",
			"item_1/_profileIcon/_nickname: ねこ", "item_2/_profileIcon/_nickname: じろう", "item_3/_lowRankText: 4", "item_3/_profileIcon/_nickname: さくら");
		InOrder(run.Shows[2], "popups: UserInfoBoxCtrl\n", "UserInfoBox(Clone)/_profileIcon/_nickname: はなこ");
		// Nation totals add up per country, so JP is 5 + 2 = 7 from ねこ and じろう, ahead of KR 9 only
		// in list order by total.
		InOrder(run.Shows[3], "_myNationTrophyFrame/_currNationCodeText: JP", "_myNationTrophyFrame/_trophyCntText: 7", "item_0/_currNationCodeText: KR", "item_0/_trophyCntText: 9",
			"item_1/_currNationCodeText: JP", "item_2/_currNationCodeText: US");
		Assert.Contains("popups: _weeklyRewardPopup\n", run.Shows[4]);
		// The nation tab shows its panel, and another tab hides it again.
		Assert.Contains("popups: \n", run.Shows[5]);
		Assert.DoesNotContain("_currNationCodeText: KR", run.Shows[5]);
		Assert.Contains("scene: 14_Trophy\npopups: \n", run.Shows[6]);
		// A level pressed while the profile's previews load opens nothing; once they are in, it opens in the user levels with its preview.
		Assert.Contains("scene: 14_Trophy\npopups: UserInfoBoxCtrl\n", run.Shows[7]);
		Assert.Contains("scene: 04_UserLevel\n", run.Shows[8]);
		Assert.Contains("_levelTitle: はなのみち", run.Shows[8]);
		Assert.Contains("scene: 01_MainMenu", run.Shows[9]);
		// The trophy screen is entered three times, and each visit sends 168 and 170. 174 is sent
		// only on the first visit, so the winners box shows once per run.
		Assert.Equal(new[] { "168", "170", "174", "144", "168", "170", "144", "168", "170" }, server.Requests.Where(r => r == "168" || r == "170" || r == "174" || r == "144"));
	}

	[Fact]
	public async Task WithFewerThanThreeWinnersNoBoxShowsAndALonePlayerHasTheFirstRankIcon()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		var me = CollectionShopTests.Player(server, data, "ねこ");
		// One winner is fewer than three, so no winners box opens.
		server.Game.S.Winners.Add(new GameServer.Winner { Num = me.Num, Trophy = 3 });
		var run = GameRun.Play(server.Url, "RELEASE", data, CollectionShopTests.LogIn.Concat(new[] { "click MainMenuUI.OnTrophy", "wait 3", "show", "click TrophySceneCtrl._currRankIconImage.get_sprite" }).ToArray());
		Assert.Contains("scene: 14_Trophy\npopups: \n", run.Shows[0]);
		// A lone player with 0 trophies is at 100% and gets icon 0.
		Assert.Contains("_trophyCntText: 0 (100%)", run.Shows[0]);
		Assert.Contains("= _trophyRankIcon0 (UnityEngine.Sprite)", run.Output);
		Assert.Contains("174", server.Requests);
	}

	[Fact]
	public async Task PartnerPointsBoxOpensTheJoinPageChecksTheNumberAndShowsTheServersAnswer()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		CollectionShopTests.Player(server, data, "ねこ");
		// A nine-digit number gets the 10-digit minimum message. Eleven digits register, and
		// repeating the same number gets the already-registered message.
		var run = GameRun.Play(server.Url, "RELEASE", data, CollectionShopTests.LogIn.Concat(new[] { "click ZaldevikBoxCtrl.ShowMessage", "click ZaldevikBoxCtrl.JoinZaldevik",
			"type ZaldevikBoxCtrl._text 090123456", "click ZaldevikBoxCtrl.RequestRewardPoint", "show", "click MessageBoxCtrl.OnConfirm",
			"type ZaldevikBoxCtrl._text 09012345678", "click ZaldevikBoxCtrl.RequestRewardPoint", "wait 1", "show", "click MessageBoxCtrl.OnConfirm",
			"click ZaldevikBoxCtrl.RequestRewardPoint", "wait 1", "show", "click MessageBoxCtrl.OnConfirm", "click ZaldevikBoxCtrl.OnCancel", "show" }).ToArray());
		Assert.Contains("OpenURL: http://www.zaldevik.com/member/join.html", run.Output);
		Assert.Contains("popups: MessageBoxCtrl, ZaldevikBoxCtrl", run.Shows[0]);
		Assert.Contains("_msg: 10자리 이상 입력해주세요.", run.Shows[0]);
		Assert.Contains("_msg: 등록에 성공하셨어요.", run.Shows[1]);
		Assert.Contains("_msg: 이미 등록된 번호에요.", run.Shows[2]);
		Assert.DoesNotContain("Zaldevik", run.Shows[3]);
		// Only two 172 requests are sent, so the short number is refused before any request.
		Assert.Equal(2, server.Requests.Count(r => r == "172"));
		Assert.Contains("09012345678", server.Game.S.Phones);
	}
}
