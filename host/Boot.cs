// The boot scene (build index 0, never unloaded): the game's managers, camera, canvas and in-game machinery with the values the scene holds.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Fields;

static class Boot
{
	static Transform root;

	public static void Start(BUILDMODE mode)
	{
		// Set before the camera exists. At 1280×720 the aspect is 16:9, and that aspect sizes the
		// background below.
		Screen.width = 1280;
		Screen.height = 720;
		SceneBuilders.RegisterAll();
		PrefabBuilders.RegisterAll();
		var boot = new GameObject("Boot");
		// The root stays inactive until every reference is wired, so no component's Awake or
		// OnEnable runs on a half-built scene.
		boot.SetActive(false);
		root = boot.transform;

		var cam = Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.orthographicSize = 5;
		var canvas = Add<Canvas>("Canvas");
		canvas.gameObject.AddComponent<RectTransform>();
		canvas.gameObject.AddComponent<CanvasScaler>();
		canvas.gameObject.AddComponent<GraphicRaycaster>();
		var fader = Add<Image>("Fader", canvas.transform);
		fader.color = Color.clear;
		fader.enabled = false;
		var bg = Add<SpriteRenderer>("BG");
		bg.sprite = Art("bg");
		// With aspect 1280/720 and size 5, the view is 17.78 × 10 units, and the background is
		// scaled to fill it exactly.
		bg.transform.localScale = new Vector3(cam.orthographicSize * 2 * cam.aspect, cam.orthographicSize * 2, 1);

		var gm = Add<GameManager>("GameManager");
		gm.mode = mode;
		// There is one entry per world, so all three arrays must keep five items to match the
		// loop.
		string[] titles = { "のんびり広場", "工具ワールド", "遊びの楽園", "青い海", "ハロウィン" }, stages = { "30", "20", "20", "20", "10" };
		int[] prices = { 0, 30, 40, 50, 60 };
		for (int i = 0; i < 5; i++)
			gm._worldInfoDataList.Add(new GameManager.WorldInfoData { _title = titles[i], _stageCount = stages[i], _price = prices[i], _worldInfoSprite = Art("world" + (i + 1)) });
		gm._speedUpPrice = 3;
		gm._manualUpPrice = 5;
		Set(gm, "_mainCanvas", canvas.transform);
		Set(gm, "_eventSystem", Add<EventSystem>("EventSystem"));
		Set(gm, "_fader", fader);
		Set(gm, "_bg", bg);
		Set(gm, "_line", new GameObject("Line"));
		gm._line.transform.SetParent(root, false);
		((GameObject)Get(Get(gm, "_serverLoading"), "_loadingObj")).SetActive(false);

		var audio = new GameObject("BGMCtrl");
		audio.transform.SetParent(root, false);
		audio.AddComponent<AudioSource>();
		audio.AddComponent<BGMCtrl>().bgmIndex.AddRange(new[] { 1, 16, 17, 24, 28 });
		// Each manager gets its own child object of the boot root, named after its type.
		foreach (var t in new[] { typeof(SceneMoveCtrl), typeof(LocalDataManager), typeof(UserDataCtrl), typeof(FileIO), typeof(Utility), typeof(PrefResources),
			typeof(SoundTableManager), typeof(ThemaTableManager), typeof(AttendanceTableManager), typeof(LocalizeTableManager), typeof(UnityAdsManager),
			typeof(ServerDevelopRequest), typeof(PlayServiceManager), typeof(Purchaser), typeof(WWWDisposer) })
			Add(t.Name, root).AddComponent(t);
		Set(Add<MainLevelListCtrl>("MainLevelListCtrl"), "_mainLevelMax", 100);
		var sprites = Add<SpriteResources>("SpriteResources");
		// Each field takes five sprites, loaded as the field name plus 0 to 4.
		foreach (var f in new[] { "_popupThemaBgArr", "_popupThemaResultCharArr", "_popupThemaCharArr" }) Set(sprites, f, Arts(f, 5).ToArray());
		sprites._premiumSpeedUp = Arts("_premiumSpeedUp", 2);
		sprites._premiumManualUp = Arts("_premiumManualUp", 2);
		sprites._nonPremiumSpeedUp = Arts("_nonPremiumSpeedUp", 2);
		sprites._nonPremiumManualUp = Arts("_nonPremiumManualUp", 2);
		sprites._itemFrame = Arts("_itemFrame", 6);
		// The dropped block's number is read from this sprite's name (the vehicles' dummies are named so too).
		sprites._vehicleSprite = new List<Sprite> { Art("503101"), Art("503111"), Art("503121"), Art("503131") };
		sprites._trophyRankIcon = Arts("_trophyRankIcon", 6).ToArray();

		var ingame = Add("Ingame", root);
		Set(gm, "_relativeIngame", ingame);
		BuildIngame(ingame.transform);
		// This is deactivated before the boot root wakes, so the in-game machinery stays dormant
		// until something turns it on.
		ingame.SetActive(false);
		boot.SetActive(true);
	}

	// IngameController's object gets the bird (its StartMove/StopMove broadcasts reach the children); the cloud sits beside it.
	static void BuildIngame(Transform ingame)
	{
		var ctrl = Add<IngameController>("IngameController", ingame);
		var bird = Add<BirdBehaviour>("Bird", ctrl.transform);
		bird.tag = "BIRD";
		bird.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		bird.transform.localPosition = new Vector3(-4, 3.5f, 0);
		var egg = (EggBehaviour)Get(bird, "_egg");
		egg.gameObject.AddComponent<AudioSource>();
		Set(egg, "_rigid", egg.gameObject.AddComponent<Rigidbody2D>());
		egg.gameObject.SetActive(false);

		var cloud = Add<CloudBehaviour>("Cloud", ingame);
		Set(cloud, "_cloudAudioSource", cloud.gameObject.AddComponent<AudioSource>());
		cloud.speed = 2;
		Set(cloud, "spawnRange", new List<float> { -1, 0, 1 });
		for (int i = 0; i < 30; i++)
		{
			var drop = Add("Rain", cloud.transform);
			drop.tag = "Clouds";
			drop.AddComponent<Rigidbody2D>();
			drop.AddComponent<CircleCollider2D>().radius = 0.1f;
		}

		Add<WaitingDummyListCtrl>("WaitingDummyListCtrl", ingame);
		var dummy = Add<DummyBehaviour>("Dummy", ingame);
		Set(dummy, "dummySpriteRenderer", dummy.gameObject.AddComponent<SpriteRenderer>());
		var shape = dummy.gameObject.AddComponent<PolygonCollider2D>();
		shape.isTrigger = true;
		Set(dummy, "collider", shape);
		// Kinematic, so gravity never moves the dummy, while its trigger collider still reports
		// overlaps.
		dummy.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;

		foreach (var t in new[] { typeof(LevelCreater), typeof(PlatformPool), typeof(PreviewPlatformPool), typeof(BombEffectPool),
			typeof(MainGameLevelManager), typeof(CustomGameLevelManager), typeof(TestGameLevelManager) })
			Add(t.Name, ingame).AddComponent(t);
		// The deadline lies at y −6, just under the view's bottom edge at −5. At 40 units wide it
		// spans more than the 17.78-unit view.
		var deadline = Add<BoxCollider2D>("Deadline", ingame);
		deadline.tag = "Deadline";
		deadline.size = new Vector2(40, 1);
		deadline.transform.localPosition = new Vector3(0, -6, 0);
	}

	static GameObject Add(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// A null parent means the boot root.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component { return Add(name, parent ?? root).AddComponent<T>(); }

	static Sprite Art(string name) { return (Sprite)Resources.Load(name, typeof(Sprite)); }

	static List<Sprite> Arts(string name, int count)
	{
		var list = new List<Sprite>();
		// Names run from name+"0" to name+(count−1). A sprite that fails to load becomes a null
		// entry.
		for (int i = 0; i < count; i++) list.Add(Art(name + i));
		return list;
	}
}
