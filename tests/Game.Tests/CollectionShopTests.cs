/*
 * Plays the game end to end against a test server started for each test, feeding it scripted
 * commands (waits, clicks on named members, keys, snapshots) and then checking what comes back.
 * Lines starting with "= " carry the values that clicked members return, Shows holds the snapshot
 * of each "show" in order, and Prefs, the server's account and its request log show what was
 * saved. Player seeds an account on the server and writes its key into the data folder, so LogIn's
 * steps reach the main menu without signing up. Two tests run the game through GameRun.Play; the
 * paid purchase runs it in this process through PlayHere so that it can switch the static
 * AppStore.Paid flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The collection (storybook) and the item shop, played from the start as a player would.
public class CollectionShopTests
{
	/// <summary>
	/// Wait out start-up, confirm the first message box, leave the title, then cancel the event
	/// box; the waits give each scene frames to load.
	/// </summary>
	public static readonly string[] LogIn = { "wait 5", "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click EventBoxCtrl.OnCancel", "wait 1" };
	/// <summary>
	/// Product names in shop order. Each is spliced into OnPurchase&lt;name&gt;byCash, and the paid
	/// test expects the heart gains in this same order.
	/// </summary>
	static readonly string[] Buys = { "Heart40", "Heart80", "Heart200", "Heart500", "Heart1000", "Heart2000", "VIPPackage", "GoldPackage" };

	// A player the server already knows (progress and trophies seeded instead of played), whose key is in the folder's prefs.
	public static GameServer.Account Player(GameRun.Server server, string data, string nick, string prefs = "")
	{
		// Num is taken from the server's counter, and the counter is advanced so that the next
		// seeded account gets a fresh number.
		var s = server.Game.S;
		var a = new GameServer.Account { Num = s.NextNum++, Key = "guest-" + nick, Nick = nick, Hearts = 30, Nara = "jp" };
		s.Accounts.Add(a);
		// Prefs are written one per line as name, type and value separated by tabs, with the extra
		// prefs appended after the key line. With data null, no file is written and only the
		// server knows the account.
		if (data != null) File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "ACCOUNT_USERKEY\ts\t" + a.Key + "\n" + prefs);
		return a;
	}

	/// <summary>
	/// Keeps only the result lines, strips the "= " prefix and any carriage return, so "= True\r"
	/// becomes "True".
	/// </summary>
	static string[] Results(string output) { return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).TrimEnd('\r')).ToArray(); }

	const string NewMark = "click MainMenuUI._collectionNew.get_activeSelf";

	[Fact]
	public async Task CollectionOpensClearedPagesAndLockedOnesLeadToTheirWorld()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// The extra pref sets getNewStorybook to 1; the last assert expects the visit to leave it
		// at 0.
		var me = Player(server, data, "ねこ", "getNewStorybook\ti\t1\n");
		// Progress is seeded rather than played: 20 in world 0 and nothing in world 1.
		me.Worlds[0] = 20;
		me.Worlds[1] = 0;
		var run = GameRun.Play(server.Url, "RELEASE", data, LogIn.Concat(new[] { NewMark, "click MainMenuUI.OnCollection", "wait 2" })
			.Concat(Enumerable.Range(1, 10).Select(i => "click StorybookItemFrame#" + i + ".get_IsOpen"))
			.Concat(new[] { "click CollectionSceneCtrl.OnStorybookPage StorybookItemFrame#2", "wait 2", "show", "click StorybookBoxCtrl.OnCancel",
				"click CollectionSceneCtrl.OnStorybookPage StorybookItemFrame#4", "show", "click MessageBoxCtrl.OnConfirm", "wait 3", "show",
				"key escape", "wait 3", "key escape", "wait 3", NewMark, "click MainMenuUI.OnCollection", "wait 2",
				"click CollectionSceneCtrl.OnStorybookPage StorybookItemFrame#6", "show", "click MessageBoxCtrl.OnConfirm", "wait 4", "show" }).ToArray());
		// Twelve results in order: the first NewMark, the ten IsOpen checks, then NewMark after
		// returning. Three True and then nine False mean the mark was lit, only pages 1 and 2 are
		// open, and the mark is gone on the second visit.
		Assert.Equal(new[] { "True", "True", "True" }.Concat(Enumerable.Repeat("False", 9)), Results(run.Output));
		Assert.Contains("StorybookBox(Clone)/_box/page_2(Clone)/text: ストーリー 2", run.Shows[0]);
		Assert.Contains("_msg: 工具ワールドの10ステージを\\nクリアしてください！", run.Shows[1]);
		// Confirming on locked page 4 enters the stage scene of the world its message names. Page
		// 6 instead reaches the world map with that world's opening box.
		Assert.Contains("scene: 02_BasicStage\npopups: \nText: 02_BasicStage/_worldNameText: 工具ワールド", run.Shows[2]);
		Assert.Contains("_msg: 遊びの楽園の10ステージを", run.Shows[3]);
		Assert.Contains("scene: 02_WorldMap\npopups: ThemaOpenBoxCtrl", run.Shows[4]);
		Assert.Contains("ThemaOpenBox(Clone)/_titleText: 遊びの楽園", run.Shows[4]);
		Assert.Contains("getNewStorybook\ti\t0", run.Prefs);
	}

	[Fact]
	public async Task TheShopShowsStorePricesAndTheUnpaidStoreCreditsNothing()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		var me = Player(server, data, "ねこ");
		// Format pattern that asks whether a shop tab's label has the tap yellow colour; {0} takes
		// cash or package.
		string yellow = "click ItemShopSceneCtrl._{0}ShopTapText.color.Equals Utility.onTapYellowColor";
		var run = GameRun.Play(server.Url, "RELEASE", data, LogIn.Concat(new[] { "click MainMenuUI.OnItemShop", "wait 2", "show", string.Format(yellow, "cash") })
			.Concat(Buys.Select(b => "click ItemShopSceneCtrl.OnPurchase" + b + "byCash"))
			.Concat(new[] { "wait 1", "click UserDataCtrl.GetHeart", "click ItemShopSceneCtrl.OnPackageShopTap", "show", string.Format(yellow, "package"), string.Format(yellow, "cash"),
				"click ItemShopSceneCtrl.Restore", "click ItemShopSceneCtrl.OnBack", "wait 3", "show" }).ToArray());
		Assert.Contains("_cashShop/Price0: ¥120\nText: 06_ItemShop/_cashShop/Price1: ¥240", run.Shows[0]);
		Assert.Contains("_cashShop/Price5: ¥4,800", run.Shows[0]);
		Assert.DoesNotContain("_packageShop", run.Shows[0]);
		Assert.Contains("_packageShop/Price6: ¥1,200\nText: 06_ItemShop/_packageShop/Price7: ¥2,400", run.Shows[1]);
		Assert.Contains("購入できませんでした。", run.Shows[1]);
		Assert.DoesNotContain("_cashShop", run.Shows[1]);
		// The cash tab is yellow on arrival and there are 31 hearts after all eight buys. After
		// switching tabs, the package tab is yellow and the cash tab is not.
		Assert.Equal(new[] { "True", "31", "True", "False" }, Results(run.Output));
		// The store is unpaid in this run, so each of the eight purchases logs one not-paid line
		// and none reaches the server as 114.
		Assert.Equal(8, run.Output.Split('\n').Count(l => l.StartsWith("AppStore: purchase ") && l.EndsWith(" not paid")));
		Assert.Contains("AppStore: restore failed", run.Output);
		Assert.Contains("scene: 01_MainMenu", run.Shows[2]);
		Assert.DoesNotContain("114", server.Requests);
		Assert.Equal(31, me.Hearts);
	}

	// The host in this process, so that the test's own call can set the store to paid (a child process cannot); the game is torn down after.
	static string PlayHere(GameRun.Server server, string data, params string[] commands)
	{
		// The game reads its commands from this file, which the --commands argument below names.
		string file = Path.Combine(data, "commands.txt");
		File.WriteAllLines(file, commands);
		var output = new StringWriter();
		var console = Console.Out;
		// Output is captured for the return value, and the finally block restores the console even
		// if the game throws.
		Console.SetOut(output);
		// Sends the game's HTTP through the test server as a proxy; the true argument bypasses it
		// for local addresses.
		HttpClient.DefaultProxy = new WebProxy(server.Url, true);
		AppStore.Paid = true;
		// Runs the game assembly's own entry point synchronously, in this thread, with the data
		// folder and command file.
		try { typeof(SceneBuilders).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "--data", data, "--commands", file } }); }
		finally
		{
			// Teardown resets the static state that this process shares with later tests: the
			// store flag, the console, loaded scenes and every root object, then steps one frame
			// after the destroys.
			AppStore.Paid = false;
			Console.SetOut(console);
			foreach (var s in SceneManager.LoadedScenes.ToList()) SceneManager.UnloadScene(s);
			foreach (GameObject g in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) if (g.transform.parent == null) UnityEngine.Object.Destroy(g);
			EngineLoop.Frame();
		}
		return output.ToString();
	}

	[Fact]
	public async Task APaidPurchaseIsCreditedBy114AsThePackSays()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		var me = Player(server, data, "ねこ");
		string output = PlayHere(server, data, LogIn.Concat(new[] { "click MainMenuUI.OnItemShop", "wait 2", "click UserDataCtrl.GetHeart" })
			.Concat(Buys.SelectMany(b => new[] { "click ItemShopSceneCtrl.OnPurchase" + b + "byCash", "wait 1", "click UserDataCtrl.GetHeart" }))
			.Concat(new[] { "click BGMCtrl._uiAudioSource.get_clip", "click ItemShopSceneCtrl.Restore" }).ToArray());
		// Results holds nine GetHeart counts, one before the buys and one after each buy, followed
		// by the clip line, which SkipLast drops before parsing.
		var hearts = Results(output).SkipLast(1).Select(int.Parse).ToArray();
		// Consecutive differences give the credit per product in Buys order: Heart40 adds 40,
		// Heart80 adds 84, and the two packages add 400 and 200.
		Assert.Equal(new[] { 40, 84, 220, 480, 1040, 2250, 400, 200 }, hearts.Skip(1).Select((h, i) => h - hearts[i]));
		Assert.Equal(hearts.Last(), me.Hearts);
		Assert.Equal(1, me.Member);
		// Exactly eight 114 requests are expected, one for each paid purchase.
		Assert.Equal(8, server.Requests.Count(r => r == "114"));
		Assert.Contains("= Buy (UnityEngine.AudioClip)", output);
		Assert.Contains("AppStore: restore done", output);
	}
}
