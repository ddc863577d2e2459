// Stand-in for the game server's logic: accounts, mail, maps, missions and rankings, and the reply to each protocol number.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public class Gift { public string Code, Title = ""; public int MailType = 4, MissionType, Type, Index, Count; }
public class EventData { public string MoveUrl = "", Img; }
public class PresetMap { public string Nickname, Title, File, Date = ""; public int Rating, Success, Fail; }
public class Purchase { public int Type, Index, Hearts, Member = -1; public bool MemberFree, Starter; }

public class ServerData
{
	public string Notice = "", UpdateUrl = "";
	public int LoginResult, StartHearts, StarterPackage, StageReward, UploadTrophy, PresentSeconds, HeartsPerDay = 5, ReferralsPerDay = 5, BirdEvery;
	public long WeekSeconds = 604800;
	public int[] AttendReward = { 1 }, AdsReward = { }, WorldPrice = { };
	public Gift PresentReward = new(), BirdReward = new(), SendHeart = new(), ReferralReward = new();
	public List<Gift> StartMail = new(), Coupons = new(), Missions = new();
	public List<EventData> Events = new();
	public List<PresetMap> PresetMaps = new();
	public List<Purchase> Purchases = new();
}

public class Mail { public int MAIL_KEY, REWARD_TYPE, ITEM_INDEX, COUNT, MAIL_TYPE, USERNUM; public string TITLE; }
public class Mission { public int Key, Type, MapKey, State, RewardType, Index, Count; public string Title; }
public class Map { public int Key, Owner, Rating, Success, Fail; public string Title, Date; public byte[] Bytes; public List<string> Reviews = new(); }
public class Winner { public int Num, Trophy; }

public class Account
{
	public int Num, Hearts, Cash, Trophy, Win, Lose, Member, Starter, Attend, Entries, SentHearts, Referred;
	public string Key, Token, Nick, Nara = "0", Today = "", Img, Login = "";
	public bool DidRefer;
	public DateTime Day, AttendDay, PresentAt;
	public Dictionary<int, int> Worlds = new() { [0] = 0 };
	public HashSet<string> Coupons = new();
	public HashSet<int> Rated = new(), Won = new();
	public List<Mail> Mail = new();
	public List<Mission> Missions = new();
}

public class State
{
	public int NextNum = 1, NextMail = 1, NextMap = 1, NextMission = 1, NextImage = 1;
	public long Week = -1;
	public List<Account> Accounts = new();
	public List<Map> Maps = new();
	public List<Winner> Winners = new();
	public HashSet<string> Phones = new();
	public Dictionary<string, byte[]> Images = new();
}

public class Game
{
	public static readonly JsonSerializerOptions Json = new() { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	const int MaxUpload = 200 * 1024, TrophyReward = 3; // ERewardType.TROPHY; every other type (HEART 0, COIN 1, ITEM 2) is paid as hearts, as the client does
	public readonly ServerData Data;
	public readonly State S;
	readonly string dir, statePath;
	string b;

	public Game(string dataPath, string statePath)
	{
		dir = Path.GetDirectoryName(Path.GetFullPath(dataPath));
		Data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataPath), Json);
		this.statePath = statePath;
		if (statePath != null && File.Exists(statePath))
		{
			S = JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), Json);
			return;
		}
		S = new State();
		foreach (var p in Data.PresetMaps.Where(p => File.Exists(Path.Combine(dir, "maps", p.File))))
		{
			var owner = S.Accounts.Find(a => a.Nick == p.Nickname) ?? NewAccount(null, p.Nickname);
			S.Maps.Add(new Map { Key = S.NextMap++, Owner = owner.Num, Title = p.Title, Date = p.Date, Rating = p.Rating, Success = p.Success, Fail = p.Fail, Bytes = File.ReadAllBytes(Path.Combine(dir, "maps", p.File)) });
		}
	}

	public void Save() { if (statePath != null) File.WriteAllText(statePath, JsonSerializer.Serialize(S, Json)); }

	public byte[] MapFile(int key) => S.Maps.Find(m => m.Key == key)?.Bytes;

	public byte[] Image(string name) => S.Images.TryGetValue(name, out var img) ? img : File.Exists(Path.Combine(dir, "images", name)) ? File.ReadAllBytes(Path.Combine(dir, "images", name)) : null;

	Account NewAccount(string key, string nick)
	{
		var a = new Account { Num = S.NextNum++, Key = key, Nick = nick, Hearts = Data.StartHearts, Starter = Data.StarterPackage };
		foreach (var g in Data.StartMail) AddMail(a, g, null, g.Title);
		S.Accounts.Add(a);
		return a;
	}

	Account ByNum(int num) => S.Accounts.Find(a => a.Num == num);
	string Img(Account a) => a == null ? "" : b + "/images/" + (a.Img ?? "default.png");
	string MapUrl(Map m) => b + "/maps/" + m.Key + ".bytes";
	static long Until(DateTime t) => (long)(t - DateTime.Now).TotalSeconds;
	DateTime WeekEnd => new DateTime(2024, 1, 1).AddSeconds((S.Week + 1) * Data.WeekSeconds);
	IEnumerable<Account> Named => S.Accounts.Where(a => a.Nick != null);

	void Give(Account a, int type, int count)
	{
		if (type == TrophyReward) a.Trophy += count;
		else a.Hearts += count;
	}

	void AddMail(Account to, Gift g, Account from, string title)
	{
		to.Mail.Add(new Mail { MAIL_KEY = S.NextMail++, MAIL_TYPE = from != null ? 0 : g.MailType, REWARD_TYPE = g.Type, ITEM_INDEX = g.Index, COUNT = g.Count, TITLE = title, USERNUM = from?.Num ?? 0 });
	}

	object MapRow(Map m)
	{
		var o = ByNum(m.Owner);
		return new { KEY = m.Key, USERNUM = m.Owner, TITLE = m.Title, NICKNAME = o.Nick, RATING = m.Rating, SUCCESS_COUNT = m.Success, FAIL_COUNT = m.Fail, CREATE_DATE = m.Date, MAP_URL = MapUrl(m), IMG_URL = Img(o) };
	}

	// Trophies on offer for a map: none for one's own or an already won map, else 1 to 3 by how often it is failed.
	int Offer(Account a, Map m)
	{
		if (m.Owner == a.Num || a.Won.Contains(m.Key)) return 0;
		return 1 + m.Fail * 3 / (m.Success + m.Fail + 1);
	}

	// Rolls the week over (last week's top 3 become the winners, trophies restart) and the account's day (counters, missions).
	void Tick(Account a)
	{
		long week = (long)(DateTime.Now - new DateTime(2024, 1, 1)).TotalSeconds / Data.WeekSeconds;
		if (S.Week != week)
		{
			if (S.Week >= 0)
			{
				S.Winners = Named.Where(x => x.Trophy > 0).OrderByDescending(x => x.Trophy).Take(3).Select(x => new Winner { Num = x.Num, Trophy = x.Trophy }).ToList();
				foreach (var x in S.Accounts) x.Trophy = 0;
			}
			S.Week = week;
		}
		if (a == null || a.Day == DateTime.Today) return;
		a.Day = DateTime.Today;
		a.SentHearts = a.Referred = 0;
		a.Missions.Clear();
		foreach (var t in Data.Missions)
		{
			var m = t.MissionType == 0 ? S.Maps.Where(x => x.Owner != a.Num && !a.Won.Contains(x.Key)).OrderByDescending(x => x.Rating).FirstOrDefault() : null;
			if (t.MissionType != 0 || m != null)
				a.Missions.Add(new Mission { Key = S.NextMission++, Type = t.MissionType, MapKey = m?.Key ?? 0, Title = string.Format(t.Title, m?.Title), RewardType = t.Type, Index = t.Index, Count = t.Count });
		}
	}

	void Done(Account a, int type, int mapKey = 0)
	{
		foreach (var m in a.Missions.Where(m => m.Type == type && m.MapKey == mapKey)) m.State = 1;
	}

	public JsonObject Contact(JsonObject q, string baseUrl)
	{
		b = baseUrl;
		int I(string k) => q[k] is JsonValue v && v.TryGetValue(out int i) ? i : 0;
		string Str(string k) => q[k] is JsonValue v && v.TryGetValue(out string s) ? s : null;
		int p = I("PROTOCOL");
		var me = S.Accounts.Find(a => a.Token != null && a.Token == Str("AUTHENTICODE"));
		var r = new JsonObject { ["PROTOCOL"] = p + 1, ["STATUS"] = 0 };
		if (me == null && p != 98 && p != 100)
		{
			r["STATUS"] = 100;
			return r;
		}
		Tick(me);
		object body = Handle(p, me, I, Str);
		if (body == null) r["STATUS"] = 200;
		else foreach (var kv in JsonSerializer.SerializeToNode(body, Json).AsObject()) r[kv.Key] = kv.Value?.DeepClone();
		return r;
	}

	object Handle(int p, Account me, Func<string, int> I, Func<string, string> Str)
	{
		DateTime now = DateTime.Now;
		switch (p)
		{
			case 98:
				return new { USER_KEY = NewAccount("guest-" + Guid.NewGuid().ToString("N"), null).Key };
			case 100:
			{
				string key = Str("USER_KEY");
				var a = string.IsNullOrEmpty(key) ? null : S.Accounts.Find(x => x.Key == key) ?? NewAccount(key, null);
				if (a != null)
				{
					a.Token = Guid.NewGuid().ToString("N");
					a.Login = now.ToString("yyyy-MM-dd HH:mm");
				}
				int result = a == null ? 5 : Data.LoginResult != 0 ? Data.LoginResult : a.Nick == null ? 4 : 0;
				return new { RESULT = result, AUTHENTICODE = a?.Token ?? "", USERNUM = a?.Num ?? 0, GAME_UPDATE_URL = Data.UpdateUrl, NOTICE = Data.Notice, EVENT_RESULT = 0 };
			}
			case 102:
			{
				string nick = Str("NICKNAME")?.Trim();
				if (string.IsNullOrEmpty(nick)) return new { RESULT = 2, USERNUM = 0 };
				if (S.Accounts.Any(a => a != me && a.Nick == nick)) return new { RESULT = 1, USERNUM = 0 };
				me.Nick = nick;
				return new { RESULT = 0, USERNUM = me.Num };
			}
			case 104:
				return new
				{
					NICKNAME = me.Nick ?? "", CASH = me.Cash, HART = me.Hearts, PRESENT_TIME = (int)Math.Max(0, Until(me.PresentAt)), HART_TIME = 0, SERVER_TIME = now.Ticks,
					CLEAR_STAGE_INDEX = me.Worlds.Values.Sum(), PROFIL_URL = Img(me), STARTER_PACKAGE = me.Starter, BIGSALE_PACKAGE = 0, MEMBER_TYPE = me.Member, CHARGE_TYPE = 0,
					ALL_OPEN = 0, ADS_CLOSE = 0, NARA = me.Nara, HEART_FREE_TIME = 0, MY_TROPY = me.Trophy,
					ITEM = me.Worlds.OrderBy(w => w.Key).Select(w => new { ITEM_INDEX = w.Key, ITEM_COUNT = w.Value }), PASS = new object[0]
				};
			case 106:
			{
				// SEARCH_TYPE: 0 RATING, 1 COUNT, 2 NEW, 3 INPUT_SEARCH, 4 MY, 5 RANDOM; 6 HARD .. 12 BEST (UserLevelElseUICtrl.CURRCATEGORY)
				string name = Str("SEARCH_NAME");
				IEnumerable<Map> maps = S.Maps;
				maps = I("SEARCH_TYPE") switch
				{
					0 or 12 => maps.OrderByDescending(m => m.Rating),
					1 or 10 => maps.OrderByDescending(m => m.Success + m.Fail),
					3 => maps.Where(m => name != null && (m.Title.Contains(name) || ByNum(m.Owner).Nick.Contains(name))).Reverse(),
					4 => maps.Where(m => m.Owner == me.Num).Reverse(),
					5 => maps.OrderBy(m => Random.Shared.Next()),
					6 => maps.OrderByDescending(m => (m.Fail + 1.0) / (m.Success + m.Fail + 2)),
					8 => maps.OrderByDescending(m => (m.Success + 1.0) / (m.Success + m.Fail + 2)),
					11 => maps.OrderBy(m => m.Success),
					_ => maps.Reverse(),
				};
				return new { REMAIN_TIME = Until(WeekEnd), MAP = maps.Select(MapRow) };
			}
			case 108:
			{
				if (me.PresentAt > now) return new { RESULT = 1, REWARD = new object[0] };
				var g = Data.PresentReward;
				Give(me, g.Type, g.Count);
				me.PresentAt = now.AddSeconds(Data.PresentSeconds);
				return new { RESULT = 0, REWARD = new[] { new { REWARD_TYPE = g.Type, INDEX = g.Index, COUNT = g.Count } } };
			}
			case 110:
				return new { MAIL = me.Mail.Select(m => { var f = ByNum(m.USERNUM); return new { m.MAIL_KEY, m.TITLE, m.REWARD_TYPE, m.ITEM_INDEX, m.COUNT, m.MAIL_TYPE, IMG_URL = Img(f), m.USERNUM, NICKNAME = f?.Nick ?? "" }; }) };
			case 112:
			{
				var m = me.Mail.Find(x => x.MAIL_KEY == I("MAIL_KEY"));
				if (m == null) return new { RESULT = 1, ITEM_KEY = 0 };
				me.Mail.Remove(m);
				Give(me, m.REWARD_TYPE, m.COUNT);
				return new { RESULT = 0, ITEM_KEY = 0 };
			}
			case 114:
			{
				int type = I("BUY_TYPE"), index = I("BUY_INDEX"), world = index - 3;
				if (type == 5)
				{
					if (world < 0 || world >= Data.WorldPrice.Length || (!me.Worlds.ContainsKey(world) && me.Hearts < Data.WorldPrice[world])) return new { RESULT = 1 };
					if (me.Worlds.TryAdd(world, 0)) me.Hearts -= Data.WorldPrice[world];
					return new { RESULT = 0 };
				}
				var buy = Data.Purchases.Find(x => x.Type == type && x.Index == index);
				int hearts = buy == null || (buy.MemberFree && me.Member != 0) ? 0 : buy.Hearts;
				if (buy == null || me.Hearts + hearts < 0) return new { RESULT = 1 };
				me.Hearts += hearts;
				if (buy.Member >= 0) me.Member = buy.Member;
				if (buy.Starter) me.Starter = 0;
				return new { RESULT = 0 };
			}
			case 118:
			{
				int world = I("WORLD"), level = I("CLEAR_LEVEL"), key = I("MAP_KEY");
				bool win = I("CLEAR_INFO") == 1;
				if (I("MODE_INFO") == 0)
				{
					if (!win)
					{
						me.Hearts -= 1; // a hint bought with a heart
						return new { RESULT = 0, NEW_RECORD = 0, REWARD = new object[0] };
					}
					me.Worlds.TryGetValue(world, out int cleared);
					int reward = level > cleared ? Data.StageReward : 0;
					me.Worlds[world] = Math.Max(cleared, level);
					me.Hearts += reward;
					Done(me, 3);
					return new { RESULT = 0, NEW_RECORD = level > cleared ? 1 : 0, REWARD = new[] { new { REWARD_TYPE = 0, INDEX = 0, COUNT = reward } } };
				}
				var map = S.Maps.Find(m => m.Key == key);
				if (map == null) return new { RESULT = 1, NEW_RECORD = 0, REWARD = new object[0] };
				if (win)
				{
					map.Success++;
					me.Win++;
					me.Trophy += I("CLEAR_TROPY");
					me.Won.Add(key);
					Done(me, 0, key);
				}
				else
				{
					map.Fail++;
					me.Lose++;
				}
				return new { RESULT = 0, NEW_RECORD = 0, REWARD = new object[0] };
			}
			case 122:
			{
				var map = S.Maps.Find(m => m.Key == I("MAP_KEY"));
				if (map == null || !me.Rated.Add(map.Key)) return new { RESULT = 1 };
				map.Rating += I("RATE");
				if (!string.IsNullOrEmpty(Str("TITLE"))) map.Reviews.Add(Str("TITLE"));
				return new { RESULT = 0 };
			}
			case 128:
			{
				if (I("MODE_INFO") != 0)
					return new { RESULT = S.Maps.Any(m => m.Key == I("MAP_KEY")) ? 0 : 1, PLAY_INFO = me.Rated.Contains(I("MAP_KEY")) ? 1 : 0, BIRD_EVENT = 0, REWARD = new object[0] };
				bool bird = Data.BirdEvery > 0 && ++me.Entries % Data.BirdEvery == 0;
				var g = Data.BirdReward;
				if (bird) AddMail(me, g, null, g.Title);
				return new { RESULT = 0, PLAY_INFO = 0, BIRD_EVENT = bird ? 1 : 0, REWARD = new[] { new { REWARD_TYPE = g.Type, INDEX = g.Index, COUNT = bird ? g.Count : 0 } } };
			}
			case 134:
			{
				var m = me.Mail.FindLast(x => x.MAIL_TYPE == Data.BirdReward.MailType);
				if (m != null) { me.Mail.Remove(m); Give(me, m.REWARD_TYPE, m.COUNT); }
				return new { RESULT = 0 };
			}
			case 136:
			{
				int ad = I("ADS_INDEX");
				me.Hearts += ad == 4 ? (me.Attend > 0 ? Data.AttendReward[me.Attend - 1] : 0) : ad >= 0 && ad < Data.AdsReward.Length ? Data.AdsReward[ad] : 0;
				return new { RESULT = 0 };
			}
			case 140:
				if (me.AttendDay == DateTime.Today) return new { RESULT = 1, ATTEND_COUNT = me.Attend };
				me.AttendDay = DateTime.Today;
				me.Attend = me.Attend % Data.AttendReward.Length + 1;
				me.Hearts += Data.AttendReward[me.Attend - 1];
				return new { RESULT = 0, ATTEND_COUNT = me.Attend };
			case 144:
			{
				var a = ByNum(I("USERNUM"));
				if (a == null) return null;
				if (a == me) Done(me, 1);
				return new { TODAY = a.Today, PROFILL_URL = Img(a), LOGIN_TIME = a.Login, NICKNAME = a.Nick ?? "", USERNUM = a.Num, NARA = a.Nara,
					MAP = S.Maps.Where(m => m.Owner == a.Num).Reverse().Select(m => new { KEY = m.Key, TITLE = m.Title, SUCCESS_COUNT = m.Success, FAIL_COUNT = m.Fail, CREATE_DATE = m.Date, MAP_URL = MapUrl(m), RATING = m.Rating }) };
			}
			case 146:
				me.Today = Str("TODAY") ?? "";
				return new { RESULT = 0 };
			case 148:
			{
				var to = ByNum(I("FRIEND_USERNUM"));
				if (to == null || to == me) return new { RESULT = 2 };
				if (me.SentHearts >= Data.HeartsPerDay || me.Hearts < 1) return new { RESULT = 1 };
				me.Hearts--;
				me.SentHearts++;
				AddMail(to, Data.SendHeart, me, Str("MESSAGE") ?? "");
				return new { RESULT = 0 };
			}
			case 150:
				return new { MAP = S.Maps.Where(m => m.Owner != me.Num).OrderByDescending(m => m.Rating).Take(3).Select(MapRow) };
			case 152:
				return new { EVENT = Data.Events.Where(e => File.Exists(Path.Combine(dir, "images", e.Img))).Select(e => new { MOVE_URL = e.MoveUrl, IMG_URL = b + "/images/" + e.Img }) };
			case 154:
			{
				var c = Data.Coupons.Find(x => string.Equals(x.Code, Str("COUPON")?.Trim(), StringComparison.OrdinalIgnoreCase));
				if (c == null) return new { RESULT = 2 };
				if (!me.Coupons.Add(c.Code)) return new { RESULT = 1 };
				AddMail(me, c, null, c.Title);
				return new { RESULT = 0 };
			}
			case 156:
			{
				var r = Named.FirstOrDefault(a => a.Nick == Str("NICKNAME")?.Trim());
				if (r == null || r == me || me.DidRefer) return new { RESULT = 2 };
				Tick(r);
				if (r.Referred >= Data.ReferralsPerDay) return new { RESULT = 1 };
				r.Referred++;
				me.DidRefer = true;
				AddMail(me, Data.ReferralReward, null, Data.ReferralReward.Title);
				AddMail(r, Data.ReferralReward, null, Data.ReferralReward.Title);
				return new { RESULT = 0 };
			}
			case 158:
			{
				int left = (int)Until(DateTime.Today.AddDays(1));
				return new
				{
					MISSION = me.Missions.Select(m =>
					{
						var map = S.Maps.Find(x => x.Key == m.MapKey);
						var o = map == null ? null : ByNum(map.Owner);
						return new { MISSION_KEY = m.Key, MAP_KEY = m.MapKey, TITLE = m.Title, STATE = m.State, REMAIN_TIME = left, IMG_URL = Img(o), USERNUM = o?.Num ?? 0, NICKNAME = o?.Nick ?? "",
							MAP_URL = map == null ? "" : MapUrl(map), SUCCESS_COUNT = map?.Success ?? 0, FAIL_COUNT = map?.Fail ?? 0, RATING = map?.Rating ?? 0, MISSION_TYPE = m.Type };
					})
				};
			}
			case 160:
				return new { RESULT = me.Missions.RemoveAll(m => m.Key == I("MISSION_KEY")) > 0 ? 0 : 1 };
			case 162:
			{
				var m = me.Missions.Find(x => x.Key == I("MISSION_KEY") && x.State == 1);
				if (m == null) return new { RESULT = 1, REWARD_TYPE = 0, INDEX = 0, COUNT = 0 };
				me.Missions.Remove(m);
				Give(me, m.RewardType, m.Count);
				return new { RESULT = 0, REWARD_TYPE = m.RewardType, INDEX = m.Index, COUNT = m.Count };
			}
			case 164:
			{
				var map = S.Maps.Find(m => m.Key == I("MAP_KEY"));
				return new { CLEAR_TROPY = map == null ? 0 : Offer(me, map), REVIEW = (map?.Reviews ?? new List<string>()).AsEnumerable().Reverse().Take(3).Select(t => new { TITLE = t }) };
			}
			case 166:
				me.Nara = Str("NARA") ?? "0";
				return new { RESULT = 0 };
			case 168:
			{
				var list = Named.OrderByDescending(a => a.Trophy).ThenBy(a => a.Num).ToList();
				int rank = list.IndexOf(me) + 1;
				Done(me, 4);
				return new
				{
					REMAIN_TIME = Until(WeekEnd), MY_TROPY = me.Trophy, MY_WIN = me.Win, MY_LOSE = me.Lose, MY_RANK_CLASS = (rank * 100 + list.Count - 1) / list.Count, MY_RANK = rank,
					RANKING = list.Take(50).Select(a => new { USERNUM = a.Num, NARA = a.Nara, NICKNAME = a.Nick, TROPY_COUNT = a.Trophy, SUCCESS_COUNT = a.Win, FAIL_COUNT = a.Lose, IMG_URL = Img(a) })
				};
			}
			case 170:
				return new { RANKING = Named.GroupBy(a => a.Nara).Select(g => new { NARA = g.Key, TROPY_COUNT = g.Sum(a => a.Trophy), SUCCESS_COUNT = g.Sum(a => a.Win), FAIL_COUNT = g.Sum(a => a.Lose) }).OrderByDescending(n => n.TROPY_COUNT) };
			case 172:
			{
				string phone = Str("PHONE");
				return new { RESULT = phone == null || phone.Length < 10 ? 2 : S.Phones.Add(phone) ? 0 : 1 };
			}
			case 174:
				return new { RANKING = S.Winners.Select(w => new { USERNUM = w.Num, NICKNAME = ByNum(w.Num).Nick, TROPY_COUNT = w.Trophy, IMG_URL = Img(ByNum(w.Num)) }) };
		}
		return null;
	}

	public JsonObject UploadMap(int usernum, string title, byte[] bytes, string baseUrl)
	{
		b = baseUrl;
		var a = ByNum(usernum);
		if (a == null || bytes.Length > MaxUpload) return new JsonObject { ["PROTOCOL"] = 121, ["STATUS"] = 0, ["RESULT"] = a == null ? 2 : 1, ["TROPY_COUNT"] = 0 };
		Tick(a);
		S.Maps.Add(new Map { Key = S.NextMap++, Owner = a.Num, Title = title ?? "", Date = DateTime.Now.ToString("yyyy-MM-dd"), Bytes = bytes });
		a.Trophy += Data.UploadTrophy;
		Done(a, 2);
		return new JsonObject { ["PROTOCOL"] = 121, ["STATUS"] = 0, ["RESULT"] = 0, ["TROPY_COUNT"] = Data.UploadTrophy };
	}

	public JsonObject UploadProfile(int usernum, byte[] bytes, string baseUrl)
	{
		b = baseUrl;
		var a = ByNum(usernum);
		if (a == null || bytes.Length > MaxUpload) return new JsonObject { ["PROTOCOL"] = 133, ["STATUS"] = 0, ["RESULT"] = a == null ? 2 : 1, ["PROFIL_URL"] = "" };
		a.Img = "p" + a.Num + "-" + S.NextImage++ + ".png";
		S.Images[a.Img] = bytes;
		return new JsonObject { ["PROTOCOL"] = 133, ["STATUS"] = 0, ["RESULT"] = 0, ["PROFIL_URL"] = Img(a) };
	}
}
