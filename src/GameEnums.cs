// Each world's value is its last global stage.
public enum CURRWORLD {
	ZERO = 0,
	ONE = 30,
	TWO = 50,
	THR = 70,
	FOUR = 90,
	FIVE = 100
}

/// <summary>
/// Members without a value count up from 0 in the order listed, so DEFAULT is 0 and THEMAINTRO is
/// 14.
/// </summary>
public enum GameScene {
	DEFAULT,
	SPLASH,
	INTRO,
	TITLE,
	MAINMENU,
	WORLDMAP,
	BASICSTAGE,
	PLAYGAME,
	USERLEVEL,
	EDITOR,
	EDITORTUTO,
	COLLECTION,
	ITEMSHOP,
	TROPHY,
	THEMAINTRO
}

// Server REWARD_TYPE codes (Response163: 0 heart, 1 coin).
public enum ERewardType {
	HEART = 0,
	COIN = 1,
	ITEM = 2,
	TROPHY = 3
}

public enum eRewardType {
	HEART = (int)ERewardType.HEART
}

public enum MODE {
	STORY = 0,
	/// <summary>
	/// MAIN is a second name for 0, so BROWSER, which follows it, counts on from it as 1, and TEST
	/// is 2.
	/// </summary>
	MAIN = STORY,
	BROWSER,
	TEST
}

public enum PrefType {
	LUXURY = 1
}

public enum PrefSort {
	CHARACTER,
	DYNAMIC,
	STATIC,
	PROP,
	BG
}

// Order of the store products (Purchaser).
public enum Goods {
	HEART40,
	HEART80,
	HEART200,
	HEART500,
	HEART1000,
	HEART2000,
	GOLDPACK,
	VIPPACK,
	STARTER
}

/// <summary>
/// Same names in the same order as Goods, so a value cast through int names the same product in
/// both.
/// </summary>
public enum GOODSINDEX {
	HEART40,
	HEART80,
	HEART200,
	HEART500,
	HEART1000,
	HEART2000,
	GOLDPACK,
	VIPPACK,
	STARTER
}

public enum EClientType {
	IOS = 1,
	AOS = 2
}

public enum SERVERMODE {
	JAP,
	DEV
}

public enum BUILDMODE {
	TEST,
	RELEASE,
	RESET
}

public enum LevelFramePattern {
	No1 = 1
}

public enum eMemberType {
	GUEST = 0
}

// BUY_TYPE / BUY_INDEX of request 114.
public enum eWealthType {
	VITA = 3
}

public enum ePurchaseType {
	MANUALPLAY = 1
}

public enum eShopBasic {
	HEART = 1,
	SET = 2,
	ADS = 3,
	BEACH = 5
}

/// <summary>
/// CASE1 to CASE6 are 0 to 5; Purchaser adds a heart pack's offset from Goods.HEART40, so HEART200
/// gives 2, which is CASE3.
/// </summary>
public enum eShopHeart {
	CASE1,
	CASE2,
	CASE3,
	CASE4,
	CASE5,
	CASE6
}

public enum eShopSet {
	CASE1,
	CASE2,
	CASE3
}

// SEARCH_TYPE of request 106; 6..12 are UserLevelElseUICtrl.CURRCATEGORY.
public enum eUSerLevelSortType {
	RATING = 0,
	COUNT,
	NEW,
	INPUT_SEARCH,
	MY,
	RANDOM
}

public enum E_CUSTOM_LAYER {
	PREV_OR_SHOWITEM = 15
}

public enum eAttendState {
	ENABLE = 1
}

public enum eHeart {
	NORMAL
}

public enum GAMERESULT {
	FAIL = 0,
	SUCCESS = 1
}
