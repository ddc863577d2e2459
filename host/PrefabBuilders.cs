// Stand-in for the game's Resources prefabs: popups, items from CoverObjectList, their dummies, hint and storybook pages, built from the real classes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public static class PrefabBuilders
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// Collider box per kind (index / 10000): bomb, character, dynamic, static, prop, background. Characters stand on their position (pivot at the feet).
	static readonly Vector2[] Sizes = { default, new Vector2(0.8f, 0.8f), new Vector2(0.8f, 0.8f), new Vector2(2f, 0.5f), new Vector2(3f, 0.5f), new Vector2(1f, 1f), new Vector2(7.2f, 12.8f) };

	/// <summary>
	/// Only fields visible on the object's own type are found; a private field of a base class is
	/// not.
	/// </summary>
	static void Set(object o, string field, object value) { o.GetType().GetField(field, Any).SetValue(o, value); }
	static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

	static T Kid<T>(GameObject parent, string name) where T : Component
	{
		var g = new GameObject(name);
		g.AddComponent<RectTransform>();
		g.transform.SetParent(parent.transform, false);
		return g.AddComponent<T>();
	}

	static T[] Kids<T>(GameObject parent, string name, int count) where T : Component
	{
		var a = new T[count];
		for (int i = 0; i < count; i++) a[i] = Kid<T>(parent, name + i);
		return a;
	}

	// Three map slots, each with the RawImage its preview camera draws into.
	static List<UserMapFrame> Maps(GameObject g)
	{
		var list = new List<UserMapFrame>(Kids<UserMapFrame>(g, "map", 3));
		foreach (var f in list) f.gameObject.AddComponent<RawImage>();
		return list;
	}

	static Sprite Art(string name, Vector2 size, float pivotY)
	{
		// The rect is in pixels at 100 per unit, so a 0.8 box gives 80 × 80. Pivot y 0 puts the
		// pivot on the bottom edge.
		var s = Sprite.Create(null, new Rect(0, 0, size.x * 100, size.y * 100), new Vector2(0.5f, pivotY));
		s.name = name;
		return s;
	}

	static void Ui<T>(string name, Action<GameObject, T> fill = null) where T : Component
	{
		Resources.RegisterPrefab("UI/" + name, () =>
		{
			var g = new GameObject(name);
			g.AddComponent<RectTransform>();
			var c = g.AddComponent<T>();
			// fill runs after T is added, so it can read and extend what T's fields hold.
			fill?.Invoke(g, c);
			return g;
		});
	}

	static void Page(string path, string text)
	{
		Resources.RegisterPrefab(path, () =>
		{
			// The object is named after the last path segment, such as "hint_7".
			var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			g.AddComponent<RectTransform>();
			Kid<Text>(g, "text").text = text;
			return g;
		});
	}

	public static void RegisterAll()
	{
		Ui<MessageBoxCtrl>("MessageBox");
		// The heart text for the one-button group comes first, then the one for the two-button
		// group.
		Ui<HintMessageBoxCtrl>("HintMessageBox", (g, c) => c._spendHeartCountTextArr = new[] { Kid<Text>(Get<GameObject>(c, "_oneBtnGo"), "heart"), Kid<Text>(Get<GameObject>(c, "_twoBtnGo"), "heart") });
		Ui<HintBoxCtrl>("HintBox");
		Ui<GiftBoxCtrl>("GiftBox");
		Ui<LevelStartBoxCtrl>("LevelStartBox");
		Ui<StarterSaleBoxCtrl>("StarterSaleBox");
		Ui<RecommendBoxCtrl>("RecommendLevelBox", (g, c) => { Set(c, "_profileIcon", new List<ProfileIcon>(Kids<ProfileIcon>(g, "profile", 3))); Set(c, "_userMapFrame", Maps(g)); });
		Ui<UserLevelPreviwBoxCtrl>("UserLevelPreviwBox", (g, c) => c._trophyImg = Array.ConvertAll(Kids<RectTransform>(g, "trophy", 3), t => t.gameObject));
		Ui<WorldClearBoxCtrl>("WorldClearBox");
		Ui<ZaldevikBoxCtrl>("ZaldevikBox");
		Ui<StorybookBoxCtrl>("StorybookBox");
		Ui<RecommenderBoxCtrl>("RecommenderBox");
		Ui<ProfileBoxCtrl>("ProfileBox", (g, c) => Set(c, "_userMapFrame", Maps(g)));
		Ui<UserInfoBoxCtrl>("UserInfoBox", (g, c) => Set(c, "_userMapFrame", Maps(g)));
		Ui<TrophyWinnerBox>("TrophyWinnerBox", (g, c) =>
		{
			var rows = new TrophyWinnerBox.TrophyWinner[3];
			for (int i = 0; i < rows.Length; i++) rows[i] = new TrophyWinnerBox.TrophyWinner { _profile = Kid<ProfileIcon>(g, "winner" + i), _trophyCountText = Kid<Text>(g, "count" + i) };
			Set(c, "_winnerList", rows);
		});
		Ui<ThemaOpenBoxCtrl>("ThemaOpenBox");
		Ui<NewBlockListBoxCtrl>("NewBlockListBox", (g, c) =>
		{
			var view = Get<NewItemScrollView>(c, "_scrollView");
			view.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 200);
			// The row template stays inactive. Rows are 200 wide, so three fit the 600-wide view.
			view.itemPrefab.SetActive(false);
			view.itemPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
			view.itemPrefab.AddComponent<BlockShopItemFrame>();
		});
		Ui<SendHeartBoxCtrl>("SendHeartBox");
		// Button set k is used when there are k + 1 events and holds k + 1 page buttons.
		Ui<EventBoxCtrl>("EventBox", (g, c) =>
		{
			for (int k = 0; k < 3; k++)
			{
				var set = new EventBoxCtrl.EventButtonSet { _go = Kid<RectTransform>(g, "btnSet" + k).gameObject };
				set._btnImg = new List<Image>(Kids<Image>(set._go, "btn", k + 1));
				c._btnSet.Add(set);
			}
		});
		Ui<AppStoreGradeBoxCtrl>("AppStoreGradeBox");

		// Hint pages run from 1 to 100 and storybook pages from 1 to 10.
		for (int n = 1; n <= 100; n++) Page("prefabs/Hint_JP/hint_" + n, "ヒント " + n + "：キャラクターの真上にブロックを落とそう");
		for (int n = 1; n <= 10; n++) Page("prefabs/Storybook/page_" + n, "ストーリー " + n);

		var xml = new XmlDocument();
		xml.LoadXml(((TextAsset)Resources.Load("Xml/CoverObjectList", typeof(TextAsset))).text);
		foreach (XmlNode row in xml.DocumentElement)
		{
			// Nodes without children, such as whitespace, are skipped.
			if (!row.HasChildNodes) continue;
			// The kind is the ten-thousands digit, so 50310 is kind 5, a prop.
			int index = int.Parse(row["index"].InnerText), kind = index / 10000;
			// index is declared in the loop body, so each registered builder keeps its own row's
			// value.
			Resources.RegisterPrefab(row["resourcepath"].InnerText, () => Item(index));
			// Everything FindMatchedProp can drop gets a dummy; the vehicles' dummies are named 503101, 503111, ...
			if (kind == 1 || kind == 2 || kind == 5 || kind == 3 && row["drop"].InnerText == "1")
			{
				// This is reached for kinds 1, 2 and 5, and for kind 3 only when drop is 1, since
				// && binds before ||. For example, 50312 becomes 503121, matching Boot's vehicle
				// sprites.
				int name = index >= 50310 && index <= 50313 ? index * 10 + 1 : index;
				Resources.RegisterPrefab("prefabs/Dummies/" + name, () => Dummy(kind, name));
			}
		}
	}

	static GameObject Item(int index)
	{
		int kind = index / 10000;
		var size = Sizes[kind];
		var g = new GameObject(index.ToString());
		var pref = g.AddComponent<PrefData>();
		// Characters pivot at the bottom; everything else pivots at its center.
		Get<SpriteRenderer>(pref, "_spriteRenderer").sprite = Art(index.ToString(), size, kind == 2 ? 0f : 0.5f);
		// Backgrounds get only their sprite: no collider, body or tag.
		if (kind == 6) return g;
		// A bomb is a circle of radius 0.4.
		if (kind == 1) g.AddComponent<CircleCollider2D>().radius = size.x / 2;
		else
		{
			var box = g.AddComponent<BoxCollider2D>();
			box.size = size;
			// The box is lifted by half its height so it runs from the feet up, 0 to 0.8.
			if (kind == 2) box.offset = new Vector2(0, size.y / 2);
		}
		// Static platforms keep their collider but get no body.
		if (kind == 4) return g;
		// Moving things are in-game objects (they set bombs off; a character dies only while so tagged); static platforms are not.
		g.tag = "InGameObjects";
		g.AddComponent<Rigidbody2D>();
		if (kind == 2) g.AddComponent<CharacterBehaviour>();
		else if (kind != 1) g.AddComponent<PropBehaviour>();
		else
		{
			var bomb = g.AddComponent<BombBehaviour>();
			// Both the fuse and the blast start hidden.
			bomb.fuse.SetActive(false);
			var blast = bomb.explosion;
			blast.SetActive(false);
			blast.tag = "Explosion";
			var area = blast.AddComponent<CircleCollider2D>();
			area.isTrigger = true;
			area.radius = 1.5f;
			blast.AddComponent<PointEffector2D>();
			blast.AddComponent<AudioSource>();
			blast.AddComponent<ExplosionBehaviour>();
		}
		return g;
	}

	// The waiting preview: a sprite named after the item and the item's outline as a polygon.
	static GameObject Dummy(int kind, int name)
	{
		var size = Sizes[kind];
		// y0 is the outline's bottom edge: 0 for characters and −h/2 otherwise. A 2 × 0.5 dynamic
		// object gives corners (±1, −0.25) and (±1, 0.25).
		float y0 = kind == 2 ? 0f : -size.y / 2, x = size.x / 2;
		var g = new GameObject(name.ToString());
		g.AddComponent<SpriteRenderer>().sprite = Art(name.ToString(), size, kind == 2 ? 0f : 0.5f);
		g.AddComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(-x, y0), new Vector2(x, y0), new Vector2(x, y0 + size.y), new Vector2(-x, y0 + size.y) });
		// DummyObjBehaviour reads the root's polygon; the blank filled into its field must stay out of the physics.
		g.AddComponent<DummyObjBehaviour>().currColl.gameObject.SetActive(false);
		return g;
	}
}
