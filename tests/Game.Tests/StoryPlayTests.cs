/*
 * Plays story mode end to end: each test signs up, reaches the world map through Map, and then
 * scripts touches that drop blocks at screen points. The results are checked through screens,
 * values printed by click commands, prefs, and request codes filtered to the ones of interest. The
 * shared arrays chain together. Stage1 enters world 1 stage 1 and passes the intro, and Start
 * confirms the start box and hides the tutorial, so the commands after them land in a running
 * level. Each test rewrites the server data with NoEvents and string replaces to set startHearts
 * and birdEvery.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// Story play: world map, worlds, stages, intro, playing a level with typed touches, clear, fail, hints, speed-up and last chance.
// Stage 1 of each world: one character at (0,-2), one block; the camera shows 72 px a unit around (640,360), so (640,432) drops it above the character.
public class StoryPlayTests
{
	/// <summary>
	/// Screen x 300 is 340 px, about 4.7 units at 72 px a unit, left of centre, so an Aside block
	/// falls beside the character instead of on it.
	/// </summary>
	const string Above = "touch 640 432", Aside = "touch 300 432";

	// Logs in and leaves the main menu's first-play tip for the world map.
	static string[] Map(params string[] then)
	{
		// Seven OnNextTip clicks step through the tip, and the caller's commands follow a
		// three-second wait on the map.
		return new[] { "wait 5" }.Concat(GameRun.SignUp("ねこ")).Concat(new[] { "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click MainMenuUI.OnPlay" })
			.Concat(Enumerable.Repeat("click MainMenuUI.OnNextTip", 7)).Concat(new[] { "wait 3" }).Concat(then).ToArray();
	}

	// The intro's six panels; then world 1's stage 1: the start box, the tutorial, the platforms dropping in.
	static readonly string[] Intro = Enumerable.Repeat(new[] { "click IntroCtrl.OnNextIntro", "wait 1.2" }, 6).SelectMany(x => x).Append("wait 2").ToArray();
	/// <summary>
	/// Each two-second wait gives a scene time to load before the next click reaches it.
	/// </summary>
	static readonly string[] Stage1 = new[] { "click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#1", "wait 2", "click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#1", "wait 2" }.Concat(Intro).ToArray();
	/// <summary>
	/// The bird test takes only the first three commands and drops the final five-second wait, so
	/// its touches begin sooner.
	/// </summary>
	static readonly string[] Start = { "click LevelStartBoxCtrl.OnConfirm", "wait 2", "click PlayGameSceneCtrl.HideTutorial", "wait 5" };

	[Fact]
	public async Task MapStagesIntroThenAClearedStageWithItsReward()
	{
		await using var server = await GameRun.Server.Start(GameRun.NoEvents);
		// Stage 2's touches at x 586 and 694 lie 54 px, or 0.75 unit, either side of centre,
		// matching the characters in the two-character stages of the world 5 test.
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Map(new[] { "show", "click UIFrameWorldMapIcon#2.get_IsLock", "click UIFrameWorldMapIcon#1.get_IsLock",
			"click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#1", "wait 2", "show", "click BasicStageSceneCtrl.NextPage", "show", "click BasicStageSceneCtrl.PrevPage",
			"click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#1", "wait 2", "show" }
			.Concat(Intro).Append("show").Concat(Start)
			.Concat(new[] { Above, "wait 12", "click SuccessUI.OnGetReward", "wait 4", "show", "click SuccessUI.OnStage", "wait 3", "click UIFrameStageIcon#1._checkImage.get_enabled",
				"click UIFrameStageIcon#2._lockImage.get_enabled", "click UIFrameStageIcon#3._lockImage.get_enabled", "click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#2", "wait 3",
				"click LevelStartBoxCtrl.OnConfirm", "wait 5", "touch 586 648", "wait 0.3", "touch 586 560", "touch 694 432", "wait 12", "click SuccessUI.OnWorld", "wait 3", "show" }).ToArray()));
		Assert.Contains("World1/_stageCountText: 0/30", run.Shows[0]);
		Assert.Contains("World5/_stageCountText: 0/10", run.Shows[0]);
		// World 2 reads as locked and world 1 as open.
		Assert.Contains("get_IsLock\n= True\n> click UIFrameWorldMapIcon#1.get_IsLock\n= False", run.Output);
		Assert.Contains("_currPageText: 1/2", run.Shows[1]);
		Assert.Contains("_currPageText: 2/2", run.Shows[2]);
		Assert.Contains("worldMapIcon9/_localIndexText: 30", run.Shows[2]);
		Assert.Contains("scene: 09_Intro", run.Shows[3]);
		Assert.Contains("scene: 02_PlayGame", run.Shows[4]);
		Assert.Contains("_levelIndexText: ステージ1", run.Shows[4]);
		Assert.Contains("_presentCount: +1個", run.Shows[5]);
		// After one clear, stage 1 has its check, stage 2 is unlocked and stage 3 is still locked.
		Assert.Contains("_checkImage.get_enabled\n= True\n> click UIFrameStageIcon#2._lockImage.get_enabled\n= False\n> click UIFrameStageIcon#3._lockImage.get_enabled\n= True\n", run.Output);
		// 2/30 counts stages 1 and 2 as cleared.
		Assert.Contains("World1/_stageCountText: 2/30", run.Shows[6]);
		// With 104 and 110 dropped, what follows the first 128 is one 128 then 118 pair for each
		// of the two stages played.
		Assert.Equal(new[] { "128", "118", "128", "118" }, server.Requests.SkipWhile(r => r != "128").Where(r => r != "104" && r != "110"));
	}

	[Fact]
	public async Task PauseThenRainOnTheCharacterFailsWithAFreeHintAContinueAdAndAReplay()
	{
		await using var server = await GameRun.Server.Start(GameRun.NoEvents);
		// The order is pause and return (each followed by a timeScale read), a missed drop that
		// fails, a free hint, the continue ad, and playing on. Then come replay, world and main
		// from the pause menu, each followed by a show.
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Map(Stage1.Concat(Start)
			.Concat(new[] { "click LevelInfoUI.OnPause", "click Time.get_timeScale", "click LevelInfoUI.OnReturn", "click Time.get_timeScale", Aside, "wait 12", "show",
				"click HintMessageBoxCtrl.OnHintByHeart", "wait 1", "show", "click HintBoxCtrl.OnCancel", "click FailUI.OnShowAd", "wait 1", "click UserDataCtrl.GetHeart",
				"click FailUI.OnPlay", "wait 3", "show", "click GiftBoxCtrl.OnConfirm", "click LevelStartBoxCtrl.OnConfirm", "wait 3", "click LevelInfoUI.OnPause", "click LevelInfoUI.OnReplay", "wait 3", "show",
				"click LevelStartBoxCtrl.OnConfirm", "wait 3", "click LevelInfoUI.OnPause", "click LevelInfoUI.OnWorld", "wait 3", "show", "click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#1", "wait 3",
				"click LevelStartBoxCtrl.OnConfirm", "wait 3", "click LevelInfoUI.OnPause", "click LevelInfoUI.OnMain", "wait 3", "show" }).ToArray()));
		Assert.Contains("get_timeScale\n= 0\n> click LevelInfoUI.OnReturn\n> click Time.get_timeScale\n= 1\n", run.Output);
		Assert.Contains("HintMessageBoxCtrl", run.Shows[0]);
		Assert.Contains("heart: 無料", run.Shows[0]);
		Assert.Contains("HintBoxCtrl", run.Shows[1]);
		Assert.Contains("GetHeart\n= 33\n", run.Output);
		Assert.Contains("GiftBox(Clone)/_countText: +2個", run.Shows[2]);
		Assert.Contains("LevelStartBoxCtrl", run.Shows[2]);
		// A failed or abandoned stage sends no 118.
		Assert.DoesNotContain("118", server.Requests);
		Assert.Contains("LevelStartBoxCtrl", run.Shows[3]);
		Assert.Contains("scene: 02_BasicStage", run.Shows[4]);
		Assert.Contains("scene: 02_WorldMap", run.Shows[5]);
		// One 128 follows each start-box confirm: the first play, the play after the fail box, the
		// replay and the re-entered stage. 136 falls between the first two.
		Assert.Equal(new[] { "128", "136", "128", "128", "128" }, server.Requests.SkipWhile(r => r != "128").Where(r => r != "104" && r != "110"));
	}

	[Fact]
	public async Task ALockedWorldIsPretestedWithoutAServerCallThenBoughtItsHintsCostAHeartOrAnAdAndTooFewHeartsLeadToTheShop()
	{
		// Forty start hearts cover world 2's price of 30.
		await using var server = await GameRun.Server.Start(t => GameRun.NoEvents(t).Replace("\"startHearts\": 30", "\"startHearts\": 40"));
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Map(new[] { "click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#2", "wait 1", "show",
			"click ThemaOpenBoxCtrl.OnPretest", "wait 3", "show", Above, "wait 12", "show", "click ThemaOpenBoxCtrl.OnConfirm", "wait 3", "show", "click NewBlockListBoxCtrl.OnConfirm", "wait 3", "show",
			"click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#1", "wait 2" }.Concat(Intro).Concat(new[] { "click LevelStartBoxCtrl.OnConfirm", "wait 5", Aside, "wait 12", "show",
			"click UserDataCtrl.GetHeart", "click HintMessageBoxCtrl.OnHintByHeart", "wait 1", "click UserDataCtrl.GetHeart", "show", "click HintBoxCtrl.OnCancel", "click FailUI.OnHint",
			"click HintMessageBoxCtrl.OnHintByAd", "wait 1", "click HintBoxCtrl.OnCancel", "click FailUI.OnMain", "wait 3", "click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#5", "wait 1", "click ThemaOpenBoxCtrl.OnPretest", "wait 3", Aside, "wait 12", "show",
			"click FailUI._preTestBtnSet.get_activeSelf", "click ThemaOpenBoxCtrl.OnConfirm", "wait 3", "show", "click MessageBoxCtrl.OnConfirm", "wait 3", "show" }).ToArray()));
		Assert.Contains("ThemaOpenBox(Clone)/_priceText: 30個", run.Shows[0]);
		Assert.Contains("ステージ1", run.Shows[1]);
		Assert.DoesNotContain("LevelStartBoxCtrl", run.Shows[1]);
		Assert.Contains("ThemaOpenBoxCtrl", run.Shows[2]);
		Assert.Contains("NewBlockListBoxCtrl", run.Shows[3]);
		Assert.Contains("scene: 02_BasicStage", run.Shows[4]);
		Assert.Contains("_worldNameText: 工具ワールド", run.Shows[4]);
		// The GetHeart reads around OnHintByHeart give 11 and then 10, so the hint costs one
		// heart, as its -1 button shows.
		Assert.Contains("_twoBtnGo/heart: -1", run.Shows[5]);
		Assert.Contains("GetHeart\n= 11\n", run.Output);
		Assert.Contains("GetHeart\n= 10\n", run.Output);
		Assert.Contains("hint_31(Clone)", run.Shows[6]);
		// A lost pretest shows the pretest buttons and the world offer, not the hint chooser.
		Assert.Contains("scene: 02_PlayGame\npopups: ThemaOpenBoxCtrl\n", run.Shows[7]);
		// World 5's offer costs 60.
		Assert.Contains("ThemaOpenBox(Clone)/_priceText: 60個", run.Shows[7]);
		Assert.Contains("_preTestBtnSet.get_activeSelf\n= True\n", run.Output);
		// The last balance read was 10, below the 60 price, so confirming shows the not-enough
		// message, and OK leads to the item shop.
		Assert.Contains("キャンディが足りません。", run.Shows[8]);
		Assert.Contains("scene: 06_ItemShop", run.Shows[9]);
		// Three plays happen but only one 128 is sent, so neither pretest run sends any of these
		// codes.
		Assert.Equal(new[] { "114", "128", "118", "136" }, server.Requests.SkipWhile(r => r != "110").Where(r => r == "114" || r == "128" || r == "118" || r == "136"));
	}

	[Fact]
	public async Task TheBirdsEggPaysThenSpeedUpAndLastChanceSaveTheStageAndTooFewHeartsAreRefused()
	{
		// startHearts 7 keeps the balance low enough for stage 2's speed-up to be refused.
		await using var server = await GameRun.Server.Start(t => GameRun.NoEvents(t).Replace("\"birdEvery\": 5", "\"birdEvery\": 1").Replace("\"startHearts\": 30", "\"startHearts\": 7"));
		// The eighteen touches at y 612, 252 px or 3.5 units above centre, fall between the
		// GetHeart reads that must go from 8 to 9.
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Map(Stage1.Concat(Start.Take(3))
			.Concat(new[] { "click UserDataCtrl.GetHeart", "wait 0.3" }).Concat(Enumerable.Repeat("touch 640 612", 18)).Concat(new[] { "click UserDataCtrl.GetHeart", "wait 4", Aside, "wait 0.5",
				"click LevelInfoUI.OnSpeedup", "click Time.get_timeScale", "click LevelInfoUI.OnManual", "click UserDataCtrl.GetHeart", "wait 1", "click LevelInfoUI._lastChanceGO.get_activeSelf",
				"wait 1.5", Above, "wait 12", "click SuccessUI.OnNextLevel", "wait 3", "click LevelStartBoxCtrl.OnConfirm", "wait 1", "click LevelInfoUI.OnSpeedup", "show",
				"click UserDataCtrl.PaymentHeart 3", "click UserDataCtrl.GetHeart" }).ToArray()));
		Assert.Contains("GetHeart\n= 8\n", run.Output);
		Assert.Contains("GetHeart\n= 9\n", run.Output);
		Assert.Contains("get_timeScale\n= 2\n", run.Output);
		// After speed-up at timeScale 2 and the switch back to manual, the balance reads 1 and the
		// last-chance object is active.
		Assert.Contains("GetHeart\n= 1\n", run.Output);
		Assert.Contains("get_activeSelf\n= True\n", run.Output);
		Assert.Contains("_msg: キャンディが足りません。", run.Shows[0]);
		Assert.Contains("ステージ2", run.Shows[0]);
		// A payment larger than the balance is refused and leaves the balance as it was.
		Assert.EndsWith("PaymentHeart 3\n= False\n> click UserDataCtrl.GetHeart\n= 2\n", run.Output.Replace("\r", ""));
		// Two 114s come between stage 1's 128 and its 118, and stage 2's start adds the final 128.
		Assert.Equal(new[] { "128", "134", "114", "114", "118", "128" }, server.Requests.SkipWhile(r => r != "128").Where(r => r != "104" && r != "110"));
	}

	[Fact]
	public async Task ClearingWorld5sTenStagesOpensStorybookPage10AndTheWorldClearBox()
	{
		// birdEvery 0 turns the bird off here, and 70 start hearts cover world 5's price of 60.
		await using var server = await GameRun.Server.Start(t => GameRun.NoEvents(t).Replace("\"birdEvery\": 5", "\"birdEvery\": 0").Replace("\"startHearts\": 30", "\"startHearts\": 70"));
		// The characters' x in stages 91 to 100; one block is dropped above each.
		float[][] xs = { new[] { 0f }, new[] { -0.75f, 0.75f }, new[] { -1.5f, 0, 1.5f }, new[] { -1f }, new[] { -0.75f, 0.75f }, new[] { -1.5f, 0, 1.5f }, new[] { 1f }, new[] { -0.75f, 0.75f }, new[] { -1.5f, 0, 1.5f }, new[] { 0f } };
		// Every stage after the first is entered through OnNextLevel. Only the tenth, i == 9, adds
		// a show and closes the storybook box before the reward is taken.
		var play = xs.SelectMany((x, i) => (i > 0 ? new[] { "click SuccessUI.OnNextLevel", "wait 3" } : new string[0]).Concat(new[] { "click LevelStartBoxCtrl.OnConfirm", "wait 5" })
			.Concat(x.SelectMany(v => new[] { "touch " + (640 + 72 * v) + " 432", "wait 0.5" })).Concat(new[] { "wait 12" }).Concat(i == 9 ? new[] { "show", "click StorybookBoxCtrl.OnCancel", "wait 1" } : new string[0])
			.Concat(new[] { "click SuccessUI.OnGetReward", "wait 5" }));
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Map(new[] { "click WorldMapSceneCtrl.OnEnterWorld UIFrameWorldMapIcon#5", "wait 1", "click ThemaOpenBoxCtrl.OnConfirm", "wait 3",
			"click NewBlockListBoxCtrl.OnConfirm", "wait 3", "click BasicStageSceneCtrl.OnEnterStage UIFrameStageIcon#1", "wait 2" }.Concat(Intro).Concat(play).Concat(new[] { "click SuccessUI.OnStage", "wait 3", "show" }).ToArray()));
		Assert.Contains("page_10(Clone)/text: ストーリー 10", run.Shows[0]);
		// Clearing world 5 sets the getNewStorybook pref to 1.
		Assert.Contains("getNewStorybook\ti\t1", run.Prefs);
		Assert.Contains("WorldClearBoxCtrl", run.Shows[1]);
		// One 118 is sent for each of the ten stages cleared.
		Assert.Equal(10, server.Requests.Count(r => r == "118"));
	}
}
