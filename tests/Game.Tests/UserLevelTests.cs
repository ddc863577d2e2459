/*
 * Plays the user-made levels. Enter signs up, closes the main menu's popups and opens the user
 * levels. Play previews a map, starts it and drops one block, and Run adds a test's commands after
 * Enter in RELEASE mode. The tests read screens, printed get_ values, the map files cached under
 * the folder's files directory and the server's request list. char.IsDigit filters that list to
 * numeric codes, leaving out file paths such as /maps/1.bytes.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// User levels: browse, preview, play, rate, and today's recommended levels, played through the host as a player would.
public class UserLevelTests
{
	/// <summary>
	/// The first fifteen commands end just before OnUserMap, which lets the challenge test take
	/// Enter.Take(15) and go to missions instead.
	/// </summary>
	static readonly string[] Enter = { "wait 5", "type TitleSceneCtrl._nicknameText ねこ", "click TitleSceneCtrl.RequestSignNickname TitleSceneCtrl._nicknameText", "wait 1",
		"click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click EventBoxCtrl.OnCancel", "wait 1", "click StarterSaleBoxCtrl.OnCancel", "wait 1",
		"click MainMenuUI.HideAttendance", "wait 1", "click RecommenderBoxCtrl.OnCancel", "wait 1", "click MainMenuUI.OnUserMap", "wait 5" };
	// Preview the chosen map, play it (one block dropped in the middle), and let the cloud pass.
	static readonly string[] Play = { "wait 3", "click UserLevelPreviwBoxCtrl.OnConfirm", "wait 3", "show", "click LevelStartBoxCtrl.OnConfirm", "wait 3", "touch 640 500", "wait 1" };

	/// <summary>
	/// For example, Trophy(0) gives "click UserLevelPreviwBoxCtrl.trophy0.get_activeSelf", which
	/// prints whether trophy icon 0 is active.
	/// </summary>
	static string Trophy(int i) { return "click UserLevelPreviwBoxCtrl.trophy" + i + ".get_activeSelf"; }

	static GameRun Run(GameRun.Server s, string data, params string[] commands) { return GameRun.Play(s.Url, "RELEASE", data, Enter.Concat(commands).ToArray()); }

	[Fact]
	public async Task BrowseCategoriesPagesSortsSearchAndTheWeeklyCountdown()
	{
		// 13 maps: the category list holds 12 a page. A title too long to be padded runs in its box to the last character.
		await using var server = await GameRun.Server.Start(d => d.Replace("\"presetMaps\": [", "\"presetMaps\": [" + string.Concat(Enumerable.Repeat("{ \"nickname\": \"さぶろう\", \"title\": \"もっとたくさんのしかくのおやま\", \"file\": \"preset1.bytes\" },", 10))));
		// Twenty-five reads of frame 4's title give its running text the time to reach its full
		// length, which the = line check below finds.
		var run = Run(server, GameRun.NewFolder(), new[] { "click RecommendBoxCtrl.OnCancel", "click UserLevelSceneCtrl.OnCategoryHard", "wait 1", "show" }.Concat(Enumerable.Repeat("click MapListBoxFrame#4._titleText.get_text", 25)).Concat(new[] { "click UserLevelElseUICtrl._go.Title1.get_activeSelf",
			"click UserLevelElseUICtrl.NextPage", "show", "click UserLevelElseUICtrl.PrevPage", "click UserLevelSceneCtrl.OnBack", "show", "click UserLevelSceneCtrl.OnCategoryRanking", "wait 1", "show",
			"click UserLevelRankingUICtrl.SortByRating", "wait 1", "show", "click UserLevelRankingUICtrl.SortByCount", "wait 1", "show", "click UserLevelRankingUICtrl.SortByRandom", "wait 1",
			"click UserLevelRankingUICtrl.SortByMyMap", "wait 1", "show",
			"type UserLevelRankingUICtrl._go.Search ブロック", "click UserLevelRankingUICtrl.SortByName UserLevelRankingUICtrl._go.Search", "wait 1", "show",
			"click UserLevelRankingUICtrl.SortByName UserLevelRankingUICtrl._go.Search", "wait 1", "show", "click UserLevelRankingUICtrl.ShowWeeklyRewardPopup", "show", "key escape", "show" }).ToArray());
		// Ten added maps plus the presets make 13, which at 12 a page is two pages: Map12 closes
		// page 1.
		Assert.Contains("_currPageText: 1/2", run.Shows[0]);
		Assert.Contains("= もっとたくさんのしかくのおやま\n", run.Output);
		Assert.Contains("Map12/_titleText", run.Shows[0]);
		Assert.Contains("= True", run.Output);
		Assert.Contains("_currPageText: 2/2", run.Shows[1]);
		Assert.DoesNotContain("Map2/_titleText", run.Shows[1]);
		Assert.DoesNotContain("_elseUICtrl", run.Shows[2]);
		// The hour field may have two or three digits.
		Assert.Matches(@"_currRemainTimeText: \d\d\d?:\d\d:\d\d", run.Shows[3]);
		Assert.Contains("item_0/_title: ブロック山", run.Shows[3]);
		Assert.Contains("item_0/Rating: +12", run.Shows[4]);
		Assert.Contains("item_0/_count: 7", run.Shows[5]);
		Assert.Contains("item_1/_count: 7", run.Shows[5]);
		// The player has made no maps, so the my-map sort lists nothing.
		Assert.DoesNotContain("item_0", run.Shows[6]);
		Assert.Contains("item_0/_title: ブロック山", run.Shows[7]);
		Assert.DoesNotContain("item_1", run.Shows[7]);
		Assert.DoesNotContain("Search:", run.Shows[7]);
		// Pressing SortByName again without a new search brings back the wider list.
		Assert.Contains("item_1/_title", run.Shows[8]);
		Assert.Contains("popups: _weeklyRewardPopup", run.Shows[9]);
		Assert.DoesNotContain("_weeklyRewardPopup", run.Shows[10]);
		Assert.Equal(8, server.Requests.Count(r => r == "106"));
	}

	[Fact]
	public async Task ARecommendedMapIsPreviewedPlayedClearedAndRated()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		var run = Run(server, data, new[] { "show", "click RecommendBoxCtrl.OnSubmitLevel1", "wait 3", "show", Trophy(0), Trophy(1) }.Concat(Play).Concat(new[] { "wait 25", "show",
			"click UserLevelSceneCtrl.OnSelectRating UserLevelSceneCtrl._ratingPopup.4", "type UserLevelSceneCtrl._ratingReviewInputField すごい",
			"click UserLevelSceneCtrl.OnGradeRating UserLevelSceneCtrl._ratingReviewInputField", "wait 2", "show", "click SuccessUI.OnConfirmGetTrophy", "wait 1", "show",
			"click UserLevelLevelInfoUICtrl.OnBrowser", "click UserLevelSceneCtrl.OnCategoryBest", "wait 1", "show",
			"click UserLevelSceneCtrl.OnPreviewSubmitLevel UserLevelElseUICtrl._listBoxParent.Map1", "wait 3", "show", Trophy(0) }).ToArray());
		Assert.Contains("map0/_title: はじめて", run.Shows[0]);
		Assert.Contains("map2/_title: ブロック山", run.Shows[0]);
		// The first download is cached as files/1.bytes.
		Assert.True(File.Exists(Path.Combine(data, "files", "1.bytes")));
		Assert.Contains("_levelTitle: はじめて", run.Shows[1]);
		// The \\n is a literal backslash and n, as the text holds it.
		Assert.Contains("_winLose: 成功:5\\n<color=red>失敗</color>:2", run.Shows[1]);
		Assert.Contains("LevelStartBox(Clone)/_usermapTitle: はじめて", run.Shows[2]);
		Assert.Contains("LevelStartBox(Clone)/_profileIcon/_nickname: はなこ", run.Shows[2]);
		Assert.Contains("popups: _ratingPopup", run.Shows[3]);
		Assert.Contains("_currIngameTrophy: 1", run.Shows[4]);
		Assert.Contains("SuccessUI/_titleText: はじめて", run.Shows[4]);
		Assert.Contains("SuccessUI/_profileIcon/_nickname: はなこ", run.Shows[5]);
		// The 4 stars are on the server's rating (12 + 4), the clear on its count; the review runs in the preview's marquee.
		Assert.Contains("Map1/_titleText: はじめて", run.Shows[6]);
		Assert.Contains("_playCountInfo: 評価:16\\nプレイ数:8", run.Shows[7]);
		Assert.Contains("_winLose: 成功:6", run.Shows[7]);
		// Trophies on offer: one on the first preview, none once won; the map file is downloaded once, then read from the cache.
		Assert.Equal(new[] { "= True", "= False", "= False" }, run.Output.Split('\n').Where(l => l.StartsWith("= ")));
		Assert.Single(server.Requests, "/maps/1.bytes");
		Assert.Matches("_reviewMarqueeText: す", run.Shows[7]);
		// These are the first six numeric codes from the first 150 on, in the order sent.
		Assert.Equal(new[] { "150", "164", "128", "122", "106", "118" }, server.Requests.Where(r => char.IsDigit(r[0])).SkipWhile(r => r != "150").Take(6));
	}

	[Fact]
	public async Task AMapTheServerCannotSendIsNotCachedAndIsFetchedAgain()
	{
		await using var server = await GameRun.Server.Start();
		// With no bytes on the server, the fetch ends in the file size error, nothing is written
		// to the cache, and the second try downloads again.
		server.Game.S.Maps.First(m => m.Key == 1).Bytes = null;
		string data = GameRun.NewFolder();
		var run = Run(server, data, "click RecommendBoxCtrl.OnSubmitLevel1", "wait 3", "show", "click MessageBoxCtrl.OnConfirm", "click RecommendBoxCtrl.OnSubmitLevel1", "wait 3");
		Assert.Contains("_msg: file size error", run.Shows[0]);
		Assert.False(File.Exists(Path.Combine(data, "files", "1.bytes")));
		Assert.Equal(2, server.Requests.Count(r => r == "/maps/1.bytes"));
	}

	[Fact]
	public async Task AFailedPlayWithSpeedUpAndLastChancePaysHeartsAndReportsALoss()
	{
		await using var server = await GameRun.Server.Start();
		var run = Run(server, GameRun.NewFolder(), new[] { "click RecommendBoxCtrl.OnSubmitLevel2" }.Concat(Play).Concat(new[] { "touch 640 500", "wait 1",
			"click UserLevelLevelInfoUICtrl.OnSpeedUp", "wait 1", "click Time.get_timeScale", "show", "click UserLevelLevelInfoUICtrl.OnManual", "wait 3", "touch 640 500", "wait 25", "show",
			"click UserLevelSceneCtrl.OnGradeRating UserLevelSceneCtrl._ratingReviewInputField", "wait 2", "show", "click UserLevelLevelInfoUICtrl.OnBrowser", "click UserLevelSceneCtrl.OnCategoryRanking", "wait 1", "show" }).ToArray());
		// = 2 is the timeScale read after speed-up.
		Assert.Contains("= 2", run.Output);
		Assert.Contains("_currHeart: 31", run.Shows[0]);
		Assert.Contains("_currHeart: 28", run.Shows[1]);
		// Hearts go 31 → 28 → 23, so speed-up costs 3 and the last chance costs 5.
		Assert.Contains("_currHeart: 23", run.Shows[2]);
		Assert.Contains("popups: _ratingPopup", run.Shows[2]);
		Assert.Contains("FailUI/_profileIcon/_nickname: はなこ", run.Shows[3]);
		Assert.Contains("_title: 雨の日", run.Shows[4]);
		Assert.Contains("_successFailCount: 2 / 5", run.Shows[4]);
		// These are the four numeric codes from the first 114 on: two 114s, then 118 and 122.
		Assert.Equal(new[] { "114", "114", "118", "122" }, server.Requests.Where(r => char.IsDigit(r[0])).SkipWhile(r => r != "114").Take(4));
	}

	[Fact]
	public async Task AfterALostChallengeAMapFromTheListIsRatedAndTheListFetchedAgain()
	{
		await using var server = await GameRun.Server.Start();
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Enter.Take(15).Concat(new[] { "click MainMenuUI.OnMission", "wait 1",
			"click MainMenuUI.ShowCurrChallengeMission ChallengeItemFrame#1", "wait 3", "click UserLevelPreviwBoxCtrl.OnConfirm", "wait 3", "click LevelStartBoxCtrl.OnConfirm", "wait 3",
			"touch 200 500", "wait 25", "click UserLevelSceneCtrl.OnGradeRating UserLevelSceneCtrl._ratingReviewInputField", "wait 2", "click FailUI.OnWorld", "wait 2",
			"click UserLevelSceneCtrl.OnCategoryBest", "wait 1", "click UserLevelSceneCtrl.OnPreviewSubmitLevel UserLevelElseUICtrl._listBoxParent.Map3" }).Concat(Play)
			.Concat(new[] { "wait 2", "touch 400 500", "wait 2", "touch 900 500", "wait 2", "touch 640 500", "wait 25", "show",
			"click UserLevelSceneCtrl.OnGradeRating UserLevelSceneCtrl._ratingReviewInputField", "wait 2", "show" }).ToArray());
		Assert.Contains("LevelStartBox(Clone)/_usermapTitle: ブロック山", run.Shows[0]);
		Assert.Contains("popups: _ratingPopup", run.Shows[1]);
		Assert.Contains("FailUI/_profileIcon/_nickname: じろう", run.Shows[2]);
		// The challenge's way back is not taken for this map: the list is fetched again after the rating.
		Assert.Equal(new[] { "122", "106" }, server.Requests.Where(r => char.IsDigit(r[0])).TakeLast(2));
	}

	[Theory]
	[InlineData(3, 1)]
	[InlineData(2, 2)]
	public async Task TheRecommendedBoxNeedsThreeMapsAndShowsOncePerRun(int maps, int requests)
	{
		// For the two-map case, the third preset points at a file the server cannot load, leaving
		// two maps.
		await using var server = await GameRun.Server.Start(d => maps == 3 ? d : d.Replace("\"file\": \"preset3.bytes\"", "\"file\": \"none.bytes\""));
		var run = Run(server, GameRun.NewFolder(), "show", "click RecommendBoxCtrl.OnCancel", "click UserLevelSceneCtrl.OnBack", "wait 5", "click MainMenuUI.OnUserMap", "wait 5", "show");
		Assert.Equal(maps == 3, run.Shows[0].Contains("RecommendBoxCtrl"));
		Assert.DoesNotContain("RecommendBoxCtrl", run.Shows[1]);
		Assert.Contains("scene: 04_UserLevel", run.Shows[1]);
		// With three maps the box shows once and 150 is sent once. With two, no box shows and each
		// of the two visits sends 150.
		Assert.Equal(requests, server.Requests.Count(r => r == "150"));
	}
}
