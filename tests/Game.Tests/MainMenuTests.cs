using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The main-menu jobs (issue 5), played through the host as a player would.
public class MainMenuTests
{
	// Login, leaving the title, then the daily flow's boxes up to the referral box.
	static string[] Enter(string name)
	{
		return new[] { "wait 5" }.Concat(GameRun.SignUp(name)).Concat(new[] { "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "show",
			"click EventBoxCtrl.OnCancel", "show", "click StarterSaleBoxCtrl.OnCancel", "wait 1", "show", "click MainMenuUI.HideAttendance", "wait 1", "show" }).ToArray();
	}

	static string[] Play(params string[] c) { return c; }

	// The protocol numbers from the first main-menu refresh (104) on.
	static string Protocols(GameRun.Server s) { return string.Join(" ", s.Requests.Where(r => char.IsDigit(r[0])).SkipWhile(r => r != "104")); }

	[Fact]
	public async Task LeavingTheTitleRunsTheDailyFlowOnceADay()
	{
		await using var server = await GameRun.Server.Start();
		GameRun.Play(server.Url, "RELEASE", GameRun.NewFolder(), new[] { "wait 5" }.Concat(GameRun.SignUp("ねこ")).ToArray());
		string data = GameRun.NewFolder();
		Directory.CreateDirectory(Path.Combine(data, "files"));
		File.WriteAllText(Path.Combine(data, "files", "old.png"), "cached");
		var run = GameRun.Play(server.Url, "RELEASE", data, Enter("いぬ").Concat(Play("type RecommenderBoxCtrl._inputFieldText だれか", "click RecommenderBoxCtrl.OnConfirm", "wait 1", "show",
			"click MessageBoxCtrl.OnConfirm", "type RecommenderBoxCtrl._inputFieldText ねこ", "click RecommenderBoxCtrl.OnConfirm", "wait 1", "show", "click MessageBoxCtrl.OnConfirm",
			"click MainMenuUI._preventInput.get_activeSelf", "click MainMenuUI.OnCollection", "click MainMenuUI.OnTrophy", "wait 3", "show", "click CollectionSceneCtrl.OnBack", "wait 3", "show",
			"click StarterSaleBoxCtrl.OnCancel", "wait 1", "show")).ToArray());
		File.WriteAllText("/tmp/i5-out.txt", run.Output + run.Prefs);
		Assert.False(File.Exists(Path.Combine(data, "files", "old.png")));
		Assert.Contains("scene: 01_MainMenu\npopups: EventBoxCtrl\n", run.Shows[0]);
		Assert.Contains("popups: StarterSaleBoxCtrl\n", run.Shows[1]);
		Assert.Contains("popups: _attendBox\n", run.Shows[2]);
		Assert.Contains("_currHeart: 31\n", run.Shows[2]);
		Assert.Contains("popups: RecommenderBoxCtrl\n", run.Shows[3]);
		Assert.Contains("_msg: 失敗", run.Shows[4]);
		Assert.Contains("RecommenderBoxCtrl", run.Shows[4]);
		Assert.Contains("ありがとうございました！", run.Shows[5]);
		Assert.Contains("= False", run.Output);
		// Only one change at a time: the trophy request made during the collection's load is dropped.
		Assert.Contains("scene: 05_Collection\n", run.Shows[6]);
		Assert.Contains("scene: 01_MainMenu\npopups: StarterSaleBoxCtrl\n", run.Shows[7]);
		Assert.Contains("popups: \n", run.Shows[8]);
		Assert.Contains("_currHeart: 31\n", run.Shows[8]);
		Assert.Equal("104 110 166 152 140 156 156 110 158 104 110 110 158", Protocols(server));
		foreach (var key in new[] { "aleadyGetRecommender\ti\t1", "attendance\ti\t1", "today\ti\t" + System.DateTime.Now.Day + "\n" }) Assert.Contains(key, run.Prefs);
	}
}
