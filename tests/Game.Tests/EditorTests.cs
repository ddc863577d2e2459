/*
 * Drives the level editor through scripted command lists and checks the echoed output, screen
 * snapshots, prefs and saved files. The command lists are built from small helpers that sign a
 * player up and open the editor, prepare a folder with the tutorial already done, drag a catalog
 * piece into place, or queue a drop entry. Most tests play against a test server in RELEASE mode.
 * The two that use the developer tools run in TEST mode with no server, where a wait alone brings
 * up the editor.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The level editor: tutorial, editing, test play, upload, draft and the developer tools, played through the host.
public class EditorTests
{
	/// <summary>
	/// Prefix for clicks on editor members; a command built as E plus a member name calls that
	/// member, and its result is echoed as a "= " line.
	/// </summary>
	const string E = "click LevelEditorCtrl.";
	// A new player signs up, leaves the title and opens the editor from the main menu.
	static string[] Start(string name) => new[] { "wait 5" }.Concat(GameRun.SignUp(name))
		.Concat(new[] { "click MessageBoxCtrl.OnConfirm", "click TitleSceneCtrl.PressNext", "wait 5", "click MainMenuUI.OnEditor", "wait 3" }).ToArray();

	// A folder whose player has already done the editor tutorial.
	static string TutoDone()
	{
		string data = GameRun.NewFolder();
		// editorTuto at 1 is the value the tutorial leaves behind in the first test, so the editor
		// opens without the tutorial; isFirst is set alongside it.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "isFirst\ti\t1\neditorTuto\ti\t1\n");
		return data;
	}

	// Picks the catalog entry n of world 1's kind, then drags the new piece from the centre (where it lands) to screen y.
	static string[] Place(string kind, int n, int y) => new[] { E + "OnSetBlockTap", E + "On1SetBlock" + kind,
		E + "OnSelectItem BlockShopItemFrame#" + n, "drag 640 360 640 " + y, E + "OnConfirmSelectObj" };

	// The cat (20001) on the grass floor (40009), as in the tutorial's level.
	static readonly string[] CatOnFloor = Place("Static", 2, 197).Concat(Place("Character", 1, 216)).ToArray();

	// Opens the drop queue's catalog (world 1, special: 10000 bomb, 10003, 50000 cardboard, 50001) and queues entry n.
	static string Queue(int n) => E + "OnSelectPropItem BlockShopItemFrame#" + n;

	[Fact]
	public async Task FirstVisitPlaysTheTutorialWithItsTestLevelThenLaterVisitsOpenTheEditor()
	{
		await using var server = await GameRun.Server.Start();
		string data = GameRun.NewFolder();
		// tutoProcessIndex is read at three points: it is 1 on arrival, 8 after the eight next
		// clicks and the wait, and 10 once the spawn guide is off and 20 seconds pass.
		var cmds = Start("ねこ").Concat(new[] { "show", "click LevelEditorTutorialCtrl.tutoProcessIndex.ToString" })
			.Concat(Enumerable.Repeat("click LevelEditorTutorialCtrl.OnClickNextTuto", 8))
			.Concat(new[] { "wait 3", "click LevelEditorTutorialCtrl.tutoProcessIndex.ToString", "click PrefData#1.get_name", "click PrefData#2.get_name",
				"click LevelEditorTutorialCtrl.OffSpawnGuide", "wait 1", "click PrefData#3.get_name", "wait 20", "click LevelEditorTutorialCtrl.tutoProcessIndex.ToString",
				"show", "click LevelEditorTutorialCtrl.OnClickNextTuto", "wait 3", "show",
				E + "OnBack", "click MessageBoxCtrl.OnConfirm", "wait 3", "click MainMenuUI.OnEditor", "wait 3", "show" });
		var run = GameRun.Play(server.Url, "RELEASE", data, cmds.ToArray());
		Assert.Contains("scene: 13_LevelEditorTutorial", run.Shows[0]);
		Assert.Contains("= 1\n> click LevelEditorTutorialCtrl.OnClickNextTuto", run.Output);
		// The tutorial's test level holds the cat 20001 and the grass floor 40009, and cardboard
		// 50000 appears as the third piece after the spawn guide is turned off.
		Assert.Contains("= 8\n> click PrefData#1.get_name\n= 20001(Clone)\n> click PrefData#2.get_name\n= 40009(Clone)", run.Output);
		Assert.Contains("PrefData#3.get_name\n= 50000(Clone)", run.Output);
		Assert.Contains("= 10\n", run.Output);
		Assert.Contains("scene: 13_LevelEditorTutorial", run.Shows[1]);
		// Only the final next click leaves the tutorial. editorTuto is then saved, and a later
		// visit from the main menu goes straight to the editor.
		Assert.Contains("scene: 02_LevelEditor", run.Shows[2]);
		Assert.Contains("editorTuto\ti\t1", run.Prefs);
		Assert.Contains("scene: 02_LevelEditor", run.Shows[3]);
	}

	[Fact]
	public async Task EditingPlacesDragsCopiesRotatesScalesQueuesAndClearsAndLeavingKeepsTheDraft()
	{
		await using var server = await GameRun.Server.Start();
		var cmds = Start("ねこ").Concat(new[] { E + "_guideText.get_activeSelf", E + "OnSetBlockTap", E + "On2SetBlockTap", "show",
			E + "OnSelectItem BlockShopItemFrame#1", E + "_createdPlatformList.get_Count",
			E + "On1SetBlockTap", E + "On1SetBlockBG", E + "OnSelectItem BlockShopItemFrame#2", E + "_bgSpriteRenderer.sprite.get_name" })
			.Concat(Place("Static", 2, 197)).Concat(new[] { E + "_guideText.get_activeSelf", "touch 640 197",
			E + "OnCWRotateSelectObj", E + "OnCCWRotateSelectObj", E + "OnCCWRotateSelectObj",
			E + "OnXScaleChangeSelectObj", E + "OnYScaleChangeSelectObj", E + "OnYScaleChangeSelectObj",
			E + "_pickingPrefData.transform.get_localEulerAngles", E + "_pickingPrefData.transform.get_localScale",
			E + "OnCopySelectObj", E + "_createdPlatformList.get_Count", E + "OnDeleteSelectObj",
			E + "OnSetToDropBlockTap", Queue(3), Queue(1), Queue(3), E + "OnNextToDropPage", "show",
			E + "OnDeleteToDrop BlockShopItemFrame#6", E + "_pickedBlockList.get_Count",
			E + "OnBack", "click MessageBoxCtrl.OnConfirm", "wait 3", "click MainMenuUI.OnEditor", "wait 3",
			E + "_createdPlatformList.get_Count", E + "_pickedBlockList.get_Count", E + "_bgSpriteRenderer.sprite.get_name",
			"touch 640 197", E + "_pickingPrefData.transform.get_localPosition",
			E + "OnAllClear", "show", "click MessageBoxCtrl.OnConfirm", E + "_createdPlatformList.get_Count", E + "_pickedBlockList.get_Count" });
		string data = TutoDone();
		var o = GameRun.Play(server.Url, "RELEASE", data, cmds.ToArray()).Output;
		// Said returns the result line after an echoed editor command, and skip picks the
		// occurrence. For example, Said("_createdPlatformList.get_Count", 1) is the second count
		// read, the 2 after the copy.
		string Said(string cmd, int skip = 0) => o.Split("> click LevelEditorCtrl." + cmd + "\n").Skip(1 + skip).First().Split('\n')[0];
		Assert.Equal("= True", Said("_guideText.get_activeSelf"));
		// Tapping world 2's tab shows lock text naming 工具ワールド, and selecting a piece there adds
		// nothing, as the count of 0 shows.
		Assert.Contains("_lockText: <color=yellow><size=25>工具ワールド</size></color>", o);
		Assert.Equal("= 0", Said("_createdPlatformList.get_Count"));
		Assert.Equal("= 60001", Said("_bgSpriteRenderer.sprite.get_name"));
		Assert.Equal("= False", Said("_guideText.get_activeSelf", 1));
		// One clockwise turn and two counter-clockwise turns leave a net 10 degrees about z, so
		// each turn is 10 degrees with counter-clockwise positive. The y prints as -0.0 because F1
		// keeps the sign of a negative value that rounds to zero.
		Assert.Equal("= (0.0, -0.0, 10.0)", Said("_pickingPrefData.transform.get_localEulerAngles"));
		Assert.Equal("= (2.0, 0.5, 0.0)", Said("_pickingPrefData.transform.get_localScale"));
		Assert.Equal("= 2", Said("_createdPlatformList.get_Count", 1));
		// Queuing 3, 1 and 3 fills one page. Frame #6 is the second queued entry, since the four
		// catalog frames come first, so deleting it leaves two.
		Assert.Contains("_currToDropPageText: 1/1", o);
		Assert.Equal("= 2", Said("_pickedBlockList.get_Count"));
		// Leaving the editor writes the draft to files/temporaryCustomLevel, and reopening
		// restores it: one piece (the copy was deleted), two queued entries, background 60001, and
		// the piece at y -2.3, where screen y 197 put it.
		Assert.True(File.Exists(Path.Combine(data, "files", "temporaryCustomLevel")));
		Assert.Equal(new[] { "= 1", "= 2", "= 60001", "= (0.0, -2.3, 0.0)" }, new[] { Said("_createdPlatformList.get_Count", 2), Said("_pickedBlockList.get_Count", 1),
			Said("_bgSpriteRenderer.sprite.get_name", 1), Said("_pickingPrefData.transform.get_localPosition") });
		// All clear asks for confirmation before both lists drop to 0.
		Assert.Contains("置いたブロックをすべて消しますか？", o);
		Assert.Equal(new[] { "= 0", "= 0" }, new[] { Said("_createdPlatformList.get_Count", 3), Said("_pickedBlockList.get_Count", 2) });
	}

	[Fact]
	public async Task TestPlayRefusesEmptyOrCharacterlessLevelsReportsALossCancelsAndAClearedLevelUploadsUnderItsJapaneseName()
	{
		await using var server = await GameRun.Server.Start();
		// Test play is refused twice, first on an empty board and then with only a floor. With a
		// cat and a bomb queued it then runs, and touching at screen y 600 during the run ends in
		// the loss message of the third snapshot.
		var cmds = Start("ねこ").Concat(new[] { E + "OnTestMode", "show", "click MessageBoxCtrl.OnConfirm" }).Concat(Place("Static", 2, 197))
			.Concat(new[] { E + "OnTestMode", "show", "click MessageBoxCtrl.OnConfirm" }).Concat(Place("Character", 1, 216))
			.Concat(new[] { E + "OnSetToDropBlockTap", Queue(1), E + "OnTestMode", "wait 3", "touch 640 600", "wait 15", "show", "click MessageBoxCtrl.OnConfirm",
			E + "OnSetToDropBlockTap", E + "OnDeleteToDrop BlockShopItemFrame#5", Queue(3),
			E + "OnTestMode", E + "_editCanvas.get_activeSelf", E + "CancelTestMode", "wait 15", "show",
			E + "OnTestMode", "wait 3", "touch 640 600", "wait 15", "show",
			"type LevelEditorCtrl._editorUI._saveName ab", E + "OnSaveNewLevel", "show", "click MessageBoxCtrl.OnConfirm",
			"type LevelEditorCtrl._editorUI._saveName あいうえおかきくけこさしすせそたちつてとな", E + "OnSaveNewLevel", "show", "click MessageBoxCtrl.OnConfirm",
			"type LevelEditorCtrl._editorUI._saveName ねこのレベル", E + "OnSaveNewLevel", "wait 5", "show", "click GiftBoxCtrl.OnConfirm", "wait 1", "show",
			"click MessageBoxCtrl.OnConfirm", "click UserLevelSceneCtrl.OnMyMap", "wait 3", "show", "click BrowserUIFrame._title.get_text" });
		string data = TutoDone();
		var run = GameRun.Play(server.Url, "RELEASE", data, cmds.ToArray());
		var s = run.Shows;
		Assert.Contains("_msg: ブロックを置いてください。", s[0]);
		Assert.Contains("_msg: キャラクターを1つ以上置いてください。", s[1]);
		Assert.Contains("_msg: テストに失敗しました。クリアできるレベルにしてください。", s[2]);
		// During test play the edit canvas is hidden, and cancelling returns to editing with no
		// message box.
		Assert.Contains("_editCanvas.get_activeSelf\n= False\n", run.Output);
		Assert.DoesNotContain("popups: MessageBoxCtrl", s[3]);
		Assert.Contains("_savePopup", s[4]);
		// Names of two and of twenty-one characters are both refused; the messages set the limits
		// at 3 and 20 characters.
		Assert.Contains("3文字以上入力してください。", s[5]);
		Assert.Contains("20文字までの敵をすることができますよ。", s[6]);
		// The accepted name leads to the user level scene with one trophy awarded, then the posted
		// notice, then the level listed under the player's nickname with that title.
		Assert.Contains("scene: 04_UserLevel", s[7]);
		Assert.Contains("_trophyCountText: トロフィー<color=yellow>1</color>個獲得！", s[7]);
		Assert.Contains("_msg: レベルを投稿しました！", s[8]);
		Assert.Contains("_currUserLobbyTrophy: 1", s[8]);
		Assert.Contains("item_0/_profileIcon/_nickname: ねこ", s[9]);
		Assert.Contains("_title.get_text\n= ねこのレベル\n", run.Output);
		// The upload goes through the image upload page, and afterwards the draft file no longer
		// holds the cat 20001.
		Assert.Contains("/ImageUpload.aspx", server.Requests);
		Assert.DoesNotContain("20001", File.ReadAllText(Path.Combine(data, "files", "temporaryCustomLevel")));
	}

	[Fact]
	public void DeletingThePickedPieceKeepsTheEditButtonsForTheNextPickedPiece()
	{
		// Runs without a server in TEST mode: pick a floor, delete it, then place and pick a
		// second floor.
		var cmds = new[] { "wait 3" }.Concat(Place("Static", 2, 197)).Concat(new[] { "touch 640 197", E + "OnDelete", E + "_createdPlatformList.get_Count" })
			.Concat(Place("Static", 2, 197)).Concat(new[] { "touch 640 197", E + "_selectObjUI._transform.get_parent" });
		var run = GameRun.Play(GameRun.NoServer(), "TEST", GameRun.NewFolder(), cmds.ToArray());
		Assert.Contains("OnDelete\n> click LevelEditorCtrl._createdPlatformList.get_Count\n= 0\n", run.Output);
		// After the first floor is deleted, the selection buttons' transform ends up under the
		// second floor, 40009(Clone).
		Assert.EndsWith("get_parent\n= 40009(Clone) (UnityEngine.Transform)\n", run.Output);
	}

	[Fact]
	public async Task TestModeDevToolsShiftEveryItemSetLineAndDelayAndSaveAndReloadABasicLevel()
	{
		string data = GameRun.NewFolder();
		// The value typed into _DebugMsg2 is the argument for the next dev-tool click: 1.5 for
		// both position shifts, 3.5 for the line, 4 for the cloud delay, and 7 as the save and
		// reload slot.
		var cmds = new[] { "wait 3", E + "_devBtn.get_activeSelf" }.Concat(CatOnFloor).Concat(new[] {
			"type LevelEditorCtrl._DebugMsg2 1.5", E + "XPosChange LevelEditorCtrl._DebugMsg2", E + "YPosChange LevelEditorCtrl._DebugMsg2",
			E + "_pickingPrefData.transform.get_localPosition",
			"type LevelEditorCtrl._DebugMsg2 3.5", E + "OnLineSetting LevelEditorCtrl._DebugMsg2", "click GameManager.GetLinePos",
			"type LevelEditorCtrl._DebugMsg2 4", E + "OnCloudDelaySetting LevelEditorCtrl._DebugMsg2",
			"type LevelEditorCtrl._DebugMsg2 7", E + "DevSave LevelEditorCtrl._DebugMsg2", "show", "click MessageBoxCtrl.OnConfirm",
			E + "InitDevTestValue", E + "_testCloudDelay.ToString", "type LevelEditorCtrl._DebugMsg2 1", E + "OnLineSetting LevelEditorCtrl._DebugMsg2", "click GameManager.GetLinePos",
			"type LevelEditorCtrl._DebugMsg2 7", E + "DevReload LevelEditorCtrl._DebugMsg2", "click MessageBoxCtrl.OnConfirm", "show", E + "_createdPlatformList.get_Count", "click GameManager.GetLinePos", E + "_testCloudDelay.ToString" });
		var run = GameRun.Play(GameRun.NoServer(), "TEST", data, cmds.ToArray());
		Assert.Contains("_devBtn.get_activeSelf\n= True", run.Output);
		// Shifting both axes by 1.5 leaves the picked piece at x 1.5 and y -0.5; z is not checked.
		Assert.Contains("get_localPosition\n= (1.5, -0.5, ", run.Output);
		Assert.Contains("_msg: 저장 하시겠어요?", run.Shows[0]);
		// Saving to slot 7 asks for confirmation and writes files/BasicLevel7.
		Assert.True(File.Exists(Path.Combine(data, "files", "BasicLevel7")));
		Assert.Contains("GetLinePos\n= 3.5\n", run.Output);
		// InitDevTestValue resets the cloud delay to 2, and the line is then set to 1, so only the
		// reload can bring back 3.5 and 4.
		Assert.Contains("_testCloudDelay.ToString\n= 2\n", run.Output);
		Assert.Contains("GetLinePos\n= 1\n", run.Output);
		// A reload onto a board that holds pieces replaces them with the saved level's, with no box left open.
		Assert.Contains("popups: \n", run.Shows[1]);
		Assert.EndsWith("get_Count\n= 2\n> click GameManager.GetLinePos\n= 3.5\n> click LevelEditorCtrl._testCloudDelay.ToString\n= 4\n", run.Output);
	}
}
