/*
 * Drives the game through GameRun.Play, which takes a server address, a mode (RELEASE, RESET or
 * TEST), a data folder and a script of wait, show, click, key and type commands. It returns the
 * screens captured by the show commands that ran, plus the console Output, Error and the saved
 * Prefs text. Each test starts its own GameRun.Server, whose Requests list records in order the
 * request codes the game sent. The asserts therefore check both what the player saw and the exact
 * server traffic. Runs that reuse a folder depend on the prefs kept in it between Play calls.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The start and the login jobs, played through the host as a player would.
public class StartTests
{
	/// <summary>
	/// Five seconds lets the splash, the title and the login round trip finish before the script
	/// acts on the title's popups.
	/// </summary>
	const string Login = "wait 5";

	[Fact]
	public async Task ReleaseOnAnEmptyFolderShowsSplashThenTitleAndSignsUpANewPlayer()
	{
		// The server is disposed at the end of the test, and Requests holds only this test's
		// traffic.
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// The script checks the splash after one second and the title with its nickname box after
		// the login wait. Signing with an empty name opens a message box over the nickname box,
		// and escape closes only that box. The one-character name ね is refused, and ねこ is
		// accepted.
		var run = GameRun.Play(server.Url, "RELEASE", data, new[] { "wait 1", "show", Login, "show",
			"click TitleSceneCtrl.RequestSignNickname TitleSceneCtrl._nicknameText", "show", "key escape", "show" }
			.Concat(GameRun.SignUp("ね")).Concat(new[] { "show", "click MessageBoxCtrl.OnConfirm" })
			.Concat(GameRun.SignUp("ねこ")).Concat(new[] { "show", "click MessageBoxCtrl.OnConfirm", "show" }).ToArray());
		// Shows follow script order, so index 4 is the screen after the one-character try and
		// index 5 the one after ねこ.
		Assert.Contains("scene: 11_Splash", run.Shows[0]);
		Assert.Contains("scene: 07_Title\npopups: _nicknameMsgBox\n", run.Shows[1]);
		Assert.Contains("popups: MessageBoxCtrl, _nicknameMsgBox", run.Shows[2]);
		Assert.Contains("popups: _nicknameMsgBox\n", run.Shows[3]);
		Assert.Contains("2〜6文字でお願いします。", run.Shows[4]);
		Assert.Contains("ようこそ！", run.Shows[5]);
		Assert.Contains("popups: _pressToNextMsgBox\n", run.Shows[6]);
		// The sequence must match exactly, so an extra or repeated request fails this check.
		Assert.Equal(new[] { "98", "100", "102" }, server.Requests);
		// Each pref is a tab-separated name, type and value, as in the file the reset test writes.
		// The guest key is matched by its prefix only.
		foreach (var key in new[] { "currLanguage\ts\tjp", "currNation\ts\tjp", "ACCOUNT_USERKEY\ts\tguest-" }) Assert.Contains(key, run.Prefs);
	}

	[Fact]
	public async Task ASecondFolderCannotTakeTheNameAndTheFirstLogsInAgainWith100Alone()
	{
		await using var server = await GameRun.Server.Start();
		string first = GameRun.NewFolder();
		// The first folder keeps ねこ's account in its prefs for the third run below.
		GameRun.Play(server.Url, "RELEASE", first, new[] { Login }.Concat(GameRun.SignUp("ねこ")).ToArray());
		// A fresh folder tries the same name and must get the taken-name message with the nickname
		// box still open.
		var second = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), new[] { Login }.Concat(GameRun.SignUp("ねこ")).Concat(new[] { "show" }).ToArray());
		Assert.Contains("このニックネームはすでに使われています。", second.Shows[0]);
		Assert.Contains("_nicknameMsgBox", second.Shows[0]);
		// The list is cleared so the next equality sees only the third run's requests.
		server.Requests.Clear();
		// Play also takes its commands as params. The returning folder needs a single request and
		// no sign-up to reach the press-to-next box.
		var again = GameRun.Play(server.Url, "RELEASE", first, Login, "click MessageBoxCtrl.OnConfirm", "show");
		Assert.Equal(new[] { "100" }, server.Requests);
		Assert.Contains("popups: _pressToNextMsgBox\n", again.Shows[0]);
	}

	[Fact]
	public async Task ResetDeletesTheFilesAndPrefsThenLogsInAsANewGuest()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// Seeds an old guest key, showTip at 1 and a draft file, all of which RESET must remove or
		// replace.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "ACCOUNT_USERKEY\ts\tguest-old\nshowTip\ti\t1\n");
		Directory.CreateDirectory(Path.Combine(data, "files"));
		File.WriteAllText(Path.Combine(data, "files", "temporaryCustomLevel"), "draft");
		var run = GameRun.Play(server.Url, "RESET", data, Login, "show");
		Assert.False(File.Exists(Path.Combine(data, "files", "temporaryCustomLevel")));
		Assert.DoesNotContain("guest-old", run.Prefs);
		// showTip is written back as 0, not dropped.
		Assert.Contains("showTip\ti\t0", run.Prefs);
		Assert.Contains("ACCOUNT_USERKEY\ts\tguest-", run.Prefs);
		// As a new guest the login sends the same first two codes as an empty folder, then stops
		// at the nickname box.
		Assert.Equal(new[] { "98", "100" }, server.Requests);
		Assert.Contains("popups: _nicknameMsgBox\n", run.Shows[0]);
	}

	[Fact]
	public void TestModeOpensTheEditorWithNoServerAndTheBackKeyRunsItsBackAction()
	{
		// NoServer gives an address with nothing behind it. TEST mode must still reach the editor
		// without a network box.
		var run = GameRun.Play(GameRun.NoServer(), "TEST", GameRun.NewFolder(), "wait 3", "show", "click GameManager.GetLinePos", "key escape", "show", "click GameManager.GetLinePos");
		Assert.Contains("scene: 02_LevelEditor\n", run.Shows[0]);
		Assert.DoesNotContain("MessageBoxCtrl", run.Shows[0]);
		// SceneMoveCtrl puts the line at 0.9 on entering the editor; the completion it then runs (GameManager.InitRelativeIngame)
		// resets the cloud, which moves it to 10. The editor's back action (OnBack) puts it back at 0.9 and asks to confirm.
		Assert.Contains("> click GameManager.GetLinePos\n= 10\n", run.Output);
		Assert.Contains("popups: MessageBoxCtrl", run.Shows[1]);
		Assert.Contains("そのまま出ますか", run.Shows[1]);
		// The last result line is from the final GetLinePos after the back key, so this checks 0.9
		// and not the earlier 10.
		Assert.Equal("= 0.9", run.Output.Split('\n').Last(l => l.StartsWith("= ")));
		Assert.DoesNotContain("ネットワーク", run.Output);
	}

	[Fact]
	public void WithTheServerStoppedTheTitleShowsTheNetworkBoxAndOkQuits()
	{
		var run = GameRun.Play(GameRun.NoServer(), "RELEASE", GameRun.NewFolder(), Login, "show", "click MessageBoxCtrl.OnConfirm", "show");
		Assert.Contains("ネットワークが不安定です。", run.Shows[0]);
		Assert.Contains("Application.Quit", run.Output);
		// The OK quits the application, which ends the run before the second show, so only one
		// screen is captured.
		Assert.Single(run.Shows);
	}

	[Fact]
	public async Task WhenTheServerStopsOnTheWayBackToTheMenuOkGoesToTheTitle()
	{
		await using var server = await GameRun.Server.Start();
		// The way back from the shop asks for the player's data (104) before the menu loads; the server stops there.
		server.StopWhen = r => r.Count(p => p == "104") == 2;
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), new[] { "wait 5" }.Concat(GameRun.SignUp("しか")).Concat(new[] { "click MessageBoxCtrl.OnConfirm",
			"click TitleSceneCtrl.PressNext", "wait 5", "click MainMenuUI.OnItemShop", "wait 3", "click ItemShopSceneCtrl.OnBack", "wait 3", "show", "click MessageBoxCtrl.OnConfirm", "wait 3", "show" }).ToArray());
		Assert.Contains("scene: 06_ItemShop\npopups: MessageBoxCtrl", run.Shows[0]);
		Assert.Contains("ネットワークが不安定です。", run.Shows[0]);
		Assert.Contains("scene: 07_Title\n", run.Shows[1]);
	}

	[Theory]
	[InlineData(1, "アップデートをして下さい。", "OpenURL: http://game-server.example:8787/update")]
	[InlineData(3, "今日も楽しく遊んでね。", "Application.Quit")]
	public async Task OtherLoginRepliesReachTheirBranches(int result, string message, string afterOk)
	{
		// Start's argument rewrites the server's JSON data text, here replacing the loginResult
		// value 0 with 1 or 3.
		await using var server = await GameRun.Server.Start(d => d.Replace("\"loginResult\": 0", "\"loginResult\": " + result));
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Login, "show", "click MessageBoxCtrl.OnConfirm");
		Assert.Contains(message, run.Shows[0]);
		// Neither result reaches the press-to-next box that the default result 0 leads to in the
		// first test.
		Assert.DoesNotContain("_pressToNextMsgBox", run.Shows[0]);
		// afterOk is the log line for the OK: opening the update page for 1, quitting for 3.
		Assert.Contains(afterOk, run.Output);
	}

	[Fact]
	public async Task AConnectReplyWithoutANoticeShowsTheFailureBoxWhichOkAnswersByQuitting()
	{
		// The notice holds the two texts that the sign-up test and the result-3 case show. With it
		// null, login must end in the connect-failure box instead of the nickname box, and no
		// exception may appear in Error.
		await using var server = await GameRun.Server.Start(d => d.Replace("\"notice\": \"ようこそ！/今日も楽しく遊んでね。\"", "\"notice\": null"));
		var run = GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), Login, "show", "click MessageBoxCtrl.OnConfirm");
		Assert.Contains("サーバーに接続出来ませんでした。", run.Shows[0]);
		Assert.DoesNotContain("_nicknameMsgBox", run.Shows[0]);
		Assert.DoesNotContain("Exception", run.Error);
		Assert.Contains("Application.Quit", run.Output);
	}
}
