// Stand-in for the 14 scene files: each builder creates the scene's real classes and sets the values and list lengths their code needs on top of the engine's blanks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Fields;

public static class SceneBuilders
{
	/// <summary>
	/// Rebuilt with each scene load. It stays inactive, so templates parked here never wake or
	/// show.
	/// </summary>
	static Transform _tpl;

	public static void RegisterAll()
	{
		Reg("01_MainMenu", MainMenu);
		Reg("02_WorldMap", r => Set(On<WorldMapSceneCtrl>(r), "_uiFrameWorldMapIconArr", Many<UIFrameWorldMapIcon>(5, r, "World").ToArray()));
		Reg("02_BasicStage", BasicStage);
		Reg("02_PlayGame", PlayGame);
		Reg("04_UserLevel", UserLevel);
		Reg("05_Collection", r => Set(On<CollectionSceneCtrl>(r), "_storybookItemFrameArr", Many<StorybookItemFrame>(10, r, "Page").ToArray()));
		Reg("06_ItemShop", ItemShop);
		Reg("02_LevelEditor", Editor);
		Reg("07_Title", Title);
		Reg("09_Intro", Intro);
		// The splash has only its canvas root.
		Reg("11_Splash", r => { });
		Reg("12_ThemaIntro", r => On<ThemaIntroSceneCtrl>(r));
		Reg("13_LevelEditorTutorial", r => Hidden(On<LevelEditorTutorialCtrl>(r).tutoCanvas = Many<GameObject>(10, r, "Tuto").ToArray()));
		Reg("14_Trophy", Trophy);
	}

	// The scene's root (its canvas) stays inactive while it is filled, then wakes as a loaded scene does.
	static void Reg(string name, Action<GameObject> build)
	{
		SceneManager.RegisterScene(name, () =>
		{
			_tpl = Go("Templates", null).transform;
			var r = Go(name, null);
			r.AddComponent<Canvas>();
			build(r);
			// The root is activated only after build, so Awake and OnEnable see the filled fields.
			r.SetActive(true);
		});
	}

	static GameObject Go(string name, Transform parent)
	{
		var g = new GameObject(name);
		g.AddComponent<RectTransform>();
		// Roots start inactive. Children keep their own active flag and wake with the root.
		if (parent == null) g.SetActive(false);
		else g.transform.SetParent(parent, false);
		return g;
	}

	static T Add<T>(string name, GameObject parent) where T : Component { return Go(name, parent.transform).AddComponent<T>(); }

	static T On<T>(GameObject r) where T : Component
	{
		var c = r.AddComponent<T>();
		if (Find(c.GetType(), "_currCanvas") != null) Set(c, "_currCanvas", r.GetComponent<Canvas>());
		return c;
	}

	static List<T> Many<T>(int n, GameObject parent, string prefix) where T : Object
	{
		var l = new List<T>();
		// Names count from 1, for example World1 to World5.
		for (int i = 1; i <= n; i++)
		{
			var g = Go(prefix + i, parent.transform);
			// Asking for GameObject yields the objects themselves; any other type is added as a
			// component.
			l.Add((T)(typeof(T) == typeof(GameObject) ? (object)g : g.AddComponent(typeof(T))));
		}
		return l;
	}

	// A [Serializable] group: `_go` is its own object, its other objects are children.
	static List<T> Objs<T>(int n, GameObject parent, string prefix)
	{
		var l = new List<T>();
		for (int i = 1; i <= n; i++)
		{
			// Non-public constructors are allowed.
			var o = (T)Activator.CreateInstance(typeof(T), true);
			var g = Go(prefix + i, parent.transform);
			foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.FieldType == typeof(GameObject)) f.SetValue(o, f.Name == "_go" ? g : Go(f.Name, g.transform));
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(o, Go(f.Name, g.transform).AddComponent(f.FieldType));
			l.Add(o);
		}
		return l;
	}

	static void Hidden(IEnumerable<GameObject> l) { foreach (var g in l) g.SetActive(false); }

	// Moves the objects held in these fields (single, array or list) under the parent.
	static void In(GameObject parent, object o, params string[] fields)
	{
		foreach (var n in fields)
		{
			var v = Get(o, n);
			foreach (var x in v is IEnumerable e ? e.Cast<object>() : new[] { v })
				((x as Component)?.transform ?? ((GameObject)x).transform).SetParent(parent.transform, false);
		}
	}

	static void Box(object o, params string[] fields) { In(Get<GameObject>(o, "_go"), o, fields); }

	// A recycling list: its size, and its row template (the blank itemPrefab with the frame) kept aside.
	static T Rows<T>(Component view, float w, float h, float iw, float ih) where T : Component
	{
		view.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		var p = Get<GameObject>(view, "itemPrefab");
		// The row template goes under the inactive Templates root, so only the rows the list
		// spawns are seen.
		p.transform.SetParent(_tpl, false);
		p.GetComponent<RectTransform>().sizeDelta = new Vector2(iw, ih);
		return p.AddComponent<T>();
	}

	static void Currency(GameCurrencyInfo g)
	{
		In(Get<GameObject>(g, "_userIngameGO"), g, "_currHeart", "_currIngameTrophy");
		In(Get<GameObject>(g, "_userLobbyGO"), g, "_currUserLobbyHeart", "_currUserLobbyTrophy");
		In(Get<GameObject>(g, "_presentBtn"), g, "_currPresentTime", "_presentNewMark");
	}

	static void MainMenu(GameObject r)
	{
		var ui = On<MainMenuUI>(r);
		On<MainMenuCtrl>(r);
		Currency(Get<GameCurrencyInfo>(ui, "_gameCurrencyInfo"));
		var mb = Get(ui, "_missionBox");
		Box(mb, "_scrollView", "_challengeCountText", "_completeCountText");
		// A 600 × 800 view with rows 100 high shows eight rows.
		var cf = Rows<ChallengeItemFrame>(Get<Component>(mb, "_scrollView"), 600, 800, 600, 100);
		In(cf._challengeDesc, cf, "_challengeDescText", "_hour");
		In(cf._completeDesc, cf, "_completeDescText");
		var pb = Get(ui, "_presentBox");
		var pgo = Get<GameObject>(pb, "_go");
		// Five tabs, each with a title and a new mark.
		Set(pb, "_tapTitleText", Many<Text>(5, pgo, "Tab"));
		Set(pb, "_tapNewMark", Many<GameObject>(5, pgo, "TabNew"));
		Box(pb, "_allGetBtn", "_presentListVerticalScrollView");
		var pf = Rows<PresentItemFrame>(Get<Component>(pb, "_presentListVerticalScrollView"), 600, 800, 600, 100);
		pf._profileSet = Objs<PresentItemFrame.ProfileSet>(3, pf.gameObject, "Profile");
		pf._rewardSet = Objs<PresentItemFrame.RewardSet>(4, pf.gameObject, "Reward");
		// Fourteen days, placed under the attendance box's own object.
		Many<AttendanceItemFrame>(14, Get<GameObject>(ui, "_attendBox._go"), "Day");
		Box(Get(ui, "_couponPopup"), "_inputFieldText");
		var tp = Get<MainMenuUI.TipPopup>(ui, "_tipPopup");
		tp._pageGO = Many<GameObject>(7, Get<GameObject>(tp, "_go"), "Tip");
		Box(tp, "_pageBtn", "_pageText", "_tutoBtn");
		Box(Get(ui, "_settingPopup"), "_offMark");
		// Each popup's object takes its field name. These all end in Box or Popup, so Show lists
		// the ones that are active.
		foreach (var n in new[] { "_missionBox", "_presentBox", "_attendBox", "_couponPopup", "_tipPopup", "_settingPopup" }) Get<GameObject>(ui, n + "._go").name = n;
	}

	static void BasicStage(GameObject r)
	{
		var c = On<BasicStageSceneCtrl>(r);
		// One background per world, worldMapBG1 to worldMapBG5.
		Set(c, "_worldMapBGArr", Enumerable.Range(1, 5).Select(i => (Sprite)Resources.Load("worldMapBG" + i, typeof(Sprite))).ToArray());
		Get<Component>(c, "_refUIFrameStageIcon").transform.SetParent(_tpl, false);
		Set(c, "_refUIFrameSize", new Vector2(150, 150));
	}

	static void PlayGame(GameObject r)
	{
		var c = On<PlayGameSceneCtrl>(r);
		var info = Add<LevelInfoUI>("LevelInfoUI", r);
		// The level info's last-chance object is the controller's _lastChance.
		Set(info, "_lastChanceGO", Get(c, "_lastChance"));
		In(info._nonPreTest, info, "_pauseMenu");
		In(info._preTest, info, "_preTestPauseMenu");
		Results(r);
	}

	static void Results(GameObject r)
	{
		var s = Add<SuccessUI>("SuccessUI", r);
		Set(s, "_twoTrophyArr", Many<GameObject>(2, Get<GameObject>(s, "_twoGO"), "Trophy").ToArray());
		Set(s, "_threeTrophyArr", Many<GameObject>(3, Get<GameObject>(s, "_threeGO"), "Trophy").ToArray());
		Add<FailUI>("FailUI", r);
	}

	static void UserLevel(GameObject r)
	{
		var c = On<UserLevelSceneCtrl>(r);
		Results(r);
		Currency(c._gameCurrencyInfo);
		var rk = c._rankingUICtrl;
		Box(rk, "_levelListScrollView", "_currRemainTimeText");
		var bf = Rows<BrowserUIFrame>(rk._levelListScrollView, 600, 800, 600, 100);
		bf._star._countText = new[] { Add<Text>("Rating", bf.gameObject) };
		Add<Text>("Search", rk._go); // the search box's text, which the search button passes to SortByName
		var el = c._elseUICtrl;
		el._titleList = Many<GameObject>(7, el._go, "Title");
		Many<MapListBoxFrame>(12, el._listBoxParent, "Map");
		Box(el, "_listBoxParent", "_currPageText");
		Box(c._levelInfoUICtrl, "_pauseBtn", "_pauseUI", "_speedUpBtn", "_lastChanceGO");
		// Five star buttons named "1" to "5", each with a Star child that goes into _starImage.
		c._ratingBox._starImage = Many<Button>(5, c._ratingPopup, "").Select(b => Go("Star", b.transform)).ToArray();
		In(c._ratingPopup, c, "_ratingReviewInputField");
		// These start hidden.
		Hidden(new[] { c._ratingPopup, rk._weeklyRewardPopup, Get<GameObject>(c._levelInfoUICtrl, "_lastChanceGO") });
	}

	static void ItemShop(GameObject r)
	{
		var c = On<ItemShopSceneCtrl>(r);
		// Prices 0 to 5 sit in the cash shop and 6 and 7 in the package shop, each tied to the
		// GOODSINDEX of the same number.
		for (int i = 0; i < 8; i++)
		{
			var g = Go("Price" + i, Get<GameObject>(c, i < 6 ? "_cashShop" : "_packageShop").transform);
			g.AddComponent<Text>();
			g.AddComponent<PriceLocalization>()._index = (GOODSINDEX)i;
		}
	}

	static void Editor(GameObject r)
	{
		var c = On<LevelEditorCtrl>(r);
		GameObject sb = Get<GameObject>(c, "_setBlockTapGO"), td = Get<GameObject>(c, "_toDropTapGO");
		foreach (var t in new[] { "SetBlock", "ToDrop" })
		{
			var tab = t == "SetBlock" ? sb : td;
			var subs = Many<GameObject>(6, tab, "SubTab");
			Set(c, "_subTab" + t + "List", subs);
			Set(c, "_subTab" + t + "TextList", subs.Select(s => new LevelEditorCtrl.SubTapText { _textList = Many<Text>(5, s, "Kind").ToArray() }).ToList());
			// For SetBlock this moves _1SetBlockText to _6SetBlockText, _currSetBlockPageText and
			// _setBlockListBoxParent into the tab.
			In(tab, c, Enumerable.Range(1, 6).Select(i => "_" + i + t + "Text").Concat(new[] { "_curr" + t + "PageText", "_" + char.ToLower(t[0]) + t.Substring(1) + "ListBoxParent" }).ToArray());
		}
		In(td, c, "_pickedBlockSrollView");
		// Twelve block frames and six drop frames. The picked list's row template is appended
		// below.
		var frames = Many<BlockShopItemFrame>(12, Get<GameObject>(c, "_setBlockListBoxParent"), "Block").Concat(Many<BlockShopItemFrame>(6, Get<GameObject>(c, "_toDropListBoxParent"), "Drop"));
		foreach (var f in frames.Append(Rows<BlockShopItemFrame>(Get<Component>(c, "_pickedBlockSrollView"), 800, 150, 150, 150)))
		{
			Set(f, "_prefData", null);
			In(Get<GameObject>(f, "_lock"), f, "_lockText");
		}
		c._bgSpriteRenderer.sprite = (Sprite)Resources.Load("60000", typeof(Sprite));
		var ui = Get(c, "_editorUI");
		In(Get<GameObject>(ui, "_savePopup"), ui, "_saveName");
		In(c._editCanvas, c, "_setBlockTapGO", "_toDropTapGO", "_guideText", "_devBtn", "_parentTap", "_editorUI._setBlockBtn", "_editorUI._toDropBtn", "_editorUI._savePopup", "_editorUI._devSavePopup");
		Hidden(new[] { Get<GameObject>(ui, "_savePopup"), Get<GameObject>(ui, "_devSavePopup") });
		var so = Get(c, "_selectObjUI");
		var st = Get<Transform>(so, "_transform").gameObject;
		// The selection buttons get their own canvas.
		st.AddComponent<CanvasScaler>();
		st.AddComponent<GraphicRaycaster>();
		st.AddComponent<Canvas>();
		var sets = Objs<LevelEditorCtrl.SelectObjUI.SelectObjBtnSet>(6, st, "BtnSet");
		Set(so, "_btnSetList", sets);
		string[] sides = { "Upper", "Under", "LeftSide", "RightSide", "LeftSideUnder", "RightSideUnder" };
		// Set i gets the rotation button for sides[i].
		for (int i = 0; i < 6; i++) Add<Button>("Rotation" + sides[i], sets[i]._go);
		var d = Get(c, "_editDummyObject");
		var dg = Get<GameObject>(d, "_go");
		Set(d, "_circleRenderer", dg.AddComponent<SpriteRenderer>());
		dg.GetComponent<SpriteRenderer>().sprite = (Sprite)Resources.Load("circle", typeof(Sprite));
		Set(d, "_collider", dg.AddComponent<CircleCollider2D>());
		Set(d, "_prevParent", null);
		Set(d, "_prevParentTr", null);
	}

	static void Title(GameObject r)
	{
		var c = On<TitleSceneCtrl>(r);
		In(Get<GameObject>(c, "_nicknameMsgBox"), c, "_nicknameText");
		c._speed = 8;
	}

	static void Intro(GameObject r)
	{
		var c = On<IntroCtrl>(r);
		c._introImage = Many<Image>(6, r, "Intro").ToArray();
		// One IntroText per image, so both arrays hold six items in the same order.
		c._introText = c._introImage.SelectMany(i => Objs<IntroCtrl.IntroText>(1, i.gameObject, "Text")).ToArray();
	}

	static void Trophy(GameObject r)
	{
		var c = On<TrophySceneCtrl>(r);
		c._rankIconArrow = Many<GameObject>(6, c._myGradeGO, "Arrow").ToArray();
		In(c._myGradeGO, c, "_profileIcon", "_currRankIconImage", "_trophyCntText", "_myGradeRemainTimeText");
		In(c._personalGO, c, "_myPersonalTrophyFrame", "_personalScrollView", "_totalRankRemainTimetext");
		In(c._nationGO, c, "_myNationTrophyFrame", "_nationScrollView", "_nationRankRemainTimeText");
		// Four rank objects each go to the player's two frames and to both lists' row templates.
		foreach (var f in new Component[] { c._myPersonalTrophyFrame, c._myNationTrophyFrame, Rows<TrophyPersonalItemFrame>(c._personalScrollView, 600, 800, 600, 100), Rows<TrophyNationItemFrame>(c._nationScrollView, 600, 800, 600, 100) })
			Set(f, "_rankIcon", Many<GameObject>(4, f.gameObject, "Rank").ToArray());
		c._weeklyRewardPopup.SetActive(false);
	}
}
