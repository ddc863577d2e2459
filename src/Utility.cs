/*
 * Shared helpers reached through the scene's Utility object, covering list paging, page-advance
 * checks, sprite spacing, profile requests, item frames, world enum conversions and texture
 * scaling. Each paging method copies one 1-based page of a fixed size out of a full list into the
 * caller's list and reports the total page count through a callback. The MaxCount methods move a
 * page number forward only when items remain beyond it. The static heart-count strings are the
 * only shared state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class Utility : MonoBehaviour
{
	private static Utility _instance;
	/// <summary>
	/// Searches the scene on first use and caches the result; while no Utility exists, each access
	/// searches again and returns null.
	/// </summary>
	public 	static Utility 	Instance { get { if(_instance == null) { return _instance = FindObjectOfType(typeof(Utility)) as Utility; } return _instance; } }

	/// <summary>
	/// SetHintHeartCountText writes hintHeartCount into hint labels and replaces it with
	/// spendHeartFree for early stages.
	/// </summary>
	public	static 	string	spendHeartCount	= "-1";
	public	static 	string	spendHeartFree	= "無料";
	public	static	string	hintHeartCount	= "-1";

	// colors
	public static Color onTapYellowColor 	{ get { return Color.yellow; }}
	public static Color onTapColor 			{ get { return Color.white; }}
	/// <summary>
	/// A new half-transparent white is built on every read.
	/// </summary>
	public static Color offTapColor 			{ get { return new Color(1f, 1f, 1f, 0.5f); }}

	// editorTapPos
	public static float editorTapOffYPos	{ get { return 345f; }}
	public static float editorTapOnYPos		{ get { return 335f; }}

	/// <summary>
	/// Pages hold 20 items and currPage must be 1 or more. With 45 items and page 3, the slice runs
	/// from 40 to 60, is clamped to 45 and yields 5 items, and the callback receives 3 pages.
	/// </summary>
	public void CalculateBasicStagePage<T>(int currPage, ref List<T> orgList, ref List<T> currPageList, Action<int> settingDataAction) {
		int currPageSetCount 	= 0; 
		int endCount 			= 0;

		currPageSetCount 		= (currPage-1) * 20;
		endCount 				= currPageSetCount + 20;

		int currestPageNum		= 0;
		int maxPage				= orgList.Count / 20;

		// This is ceiling division: 40 items give exactly 2 pages, and 41 give 3. An empty list
		// gives 0 pages and an empty slice.
		if(maxPage*20 == orgList.Count) {
			currestPageNum = maxPage;
		} else {
			currestPageNum = maxPage +1;
		}

		// Clamping lets the last page be shorter than a full page.
		if(endCount > orgList.Count) { endCount = orgList.Count; }

		// The target list is replaced rather than appended to.
		currPageList.Clear();

		for(int i=currPageSetCount; i<endCount; i++) { currPageList.Add(orgList[i]); }

		if(settingDataAction != null) { settingDataAction(currestPageNum); }

	}




	/// <summary>
	/// Same slicing as CalculateBasicStagePage with 12 items per page, so 24 items give exactly 2
	/// pages and 25 give 3.
	/// </summary>
	public void CalculateCurrPage<T>(int currPage, ref List<T> orgList, ref List<T> currPageList, Action<int> settingDataAction) {
		int currPageSetCount 	= 0; 
		int endCount 			= 0;

		currPageSetCount 		= (currPage-1) * 12;
		endCount 				= currPageSetCount + 12;

		int currestPageNum		= 0;
		int maxPage				= orgList.Count / 12;

		if(maxPage*12 == orgList.Count) {
			currestPageNum = maxPage;
		} else {
			currestPageNum = maxPage +1;
		}

		if(endCount > orgList.Count) { endCount = orgList.Count; }

		currPageList.Clear();

		for(int i=currPageSetCount; i<endCount; i++) { currPageList.Add(orgList[i]); }

		if(settingDataAction != null) { settingDataAction(currestPageNum); }
	}

	/// <summary>
	/// Same slicing with 6 items per page, so page 2 of 8 items holds items 6 and 7, and there are
	/// 2 pages.
	/// </summary>
	public void CalculateCurrToDropPage<T>(int currPage, ref List<T> orgList, ref List<T> currPageList, Action<int> settingDataAction) {
		int currPageSetCount 	= 0; 
		int endCount 			= 0;

		currPageSetCount 		= (currPage-1) * 6;
		endCount 				= currPageSetCount + 6;

		int currestPageNum		= 0;
		int maxPage				= orgList.Count / 6;

		if(maxPage*6 == orgList.Count) {
			currestPageNum = maxPage;
		} else {
			currestPageNum = maxPage +1;
		}

		if(endCount > orgList.Count) { endCount = orgList.Count; }

		currPageList.Clear();

		for(int i=currPageSetCount; i<endCount; i++) { currPageList.Add(orgList[i]); }

		if(settingDataAction != null) { settingDataAction(currestPageNum); }
	}

	/// <summary>
	/// 기본 스테이지/유저맵 타입 전용 / 뒷 페이지 체크할 때 사용
	/// </summary>
	public void CalculateBasicStagePageMaxCount(ref int currPage, int currViewListCount, Action<int> complete) {
		// 게임에 보여지는 최대치
		int viewCount = currPage * 20;

		// The page advances only when more items exist than the current pages show. With page 2
		// and 45 items, 40 < 45 moves to page 3 and the callback gets 3; with 40 items nothing
		// changes and no callback runs.
		if(viewCount < currViewListCount) {
			currPage = currPage + 1;
			if(complete != null) { complete(currPage); }
		}
	}

	public void CalculateUserMapPageMaxCount(ref int currPage, int currViewListCount, Action<int> complete) {
		// 게임에 보여지는 최대치
		int viewCount = currPage * 12;

		// Same check with 12 items per page: page 1 with 13 items advances to 2.
		if(viewCount < currViewListCount) {
			currPage = currPage + 1;
			if(complete != null) { complete(currPage); }
		}
	}

	/// <summary>
	/// 스테이지 에디터 에서 쓰는 최대치
	/// </summary>
	public void CalculateEditorPageMaxCount(ref int currPage, int currViewListCount, int maxCount, Action<int> complete) {
		// 게임에 보여지는 최대치
		int viewCount = currPage * maxCount;

		// Same check with a caller-given page size, so page 2 with size 15 and 31 items advances
		// to 3.
		if(viewCount < currViewListCount) {
			currPage = currPage + 1;
			if(complete != null) { complete(currPage); }
		}
	}

	public void CalculatePageMaxCount(ref int currPage, int currViewListCount, Action<int> complete) {
		// 게임에 보여지는 최대치
		int viewCount = currPage * 10;

		// Same check with 10 items per page.
		if(viewCount < currViewListCount) {
			currPage = currPage + 1;
			if(complete != null) { complete(currPage); }
		}
	}

	/// <summary>
	/// True when the page's first item index, (currPage-1)*10, lies inside the list. Page 3 with 21
	/// items gives 20 &lt; 21 and true; with 20 items it gives false.
	/// </summary>
	public bool isOverflowMaxPage(int currPage, int currViewListCount) {
		int viewCount = (currPage - 1) * 10;

		if(viewCount < currViewListCount) {return true;}

		return false;
	}

	/// <summary>
	/// Moves pos.x by the sum of both sprites' half-widths plus 0.05, so the sprites' edges end up
	/// 0.05 apart. For widths 2 and 1, x grows by 1 + 0.5 + 0.05 = 1.55. The ref vector is changed
	/// and its new value is also returned.
	/// </summary>
	public Vector3 CalcNextDummyPropPos(GameObject dummy, GameObject prevDummy, ref Vector3 pos) {
		float prevDummySize	= prevDummy.GetComponent<SpriteRenderer>().bounds.size.x / 2f;
		float currDummySize	= dummy.GetComponent<SpriteRenderer>().bounds.size.x / 2f + prevDummySize;

		pos.x += currDummySize + 0.05f;

		return pos;
	}

	/// <summary>
	/// Takes half-widths directly: half-widths 1 and 0.5 also move x by 1.55.
	/// </summary>
	public Vector3 CalcNextDummyPropPos(float prevDummySize, float currDummySize, ref Vector3 pos) {
		float secondPrevDummySize	= prevDummySize;
		float secondCurrDummySize	= currDummySize + secondPrevDummySize;
		pos.x += secondCurrDummySize + 0.05f;
		return pos;
	}

	/// <summary>
	/// The profile is treated as the player's own when the nickname matches, and then the own user
	/// number is requested and ProfileBoxCtrl shows it. Otherwise the given userNum is requested
	/// and UserInfoBoxCtrl shows it. A null response shows nothing.
	/// </summary>
	public void OnShowProfile(string nickname, int userNum, bool isUserLevelScene) {
		BGMCtrl.Instance.SetButtonSound();

		// 내 거 일경우.
		if(nickname == UserDataCtrl.Instance.GetNickname()) {
			ServerRequest._instance.requestProfileInfo(UserDataCtrl.getUserNum(), delegate(object response) {
				if(response != null) { ProfileBoxCtrl.ShowMessage((Response145)response, isUserLevelScene); }
			});
		} else { ServerRequest._instance.requestProfileInfo(userNum, delegate(object response) {
				if(response != null) { UserInfoBoxCtrl.ShowMessage((Response145)response, isUserLevelScene); }
			});
		}
	}

	public void OnShowProfile(string nickname, int userNum) {
		OnShowProfile(nickname, userNum, false);
	}

	public Sprite SetFrame(int prefIndex, PrefType prefType) {
		//해당 사항 아테무 틀
		int dot = prefIndex / 10000;
		
		int frameIndex = 0;
		
		// The digit selected by dividing by 10000 picks the frame, so 23456 gives 2 and frame 3.
		// For 5, the frame depends on LUXURY. Any other result, including 0 or 7 and above, keeps
		// frame 0.
		switch(dot) {
			 case 1:  frameIndex = 1; break;
			 case 2:  frameIndex = 3; break;
			 case 3:  frameIndex = 2; break;
			 case 4:  frameIndex = 0; break;
			 case 5: 
				if(prefType == PrefType.LUXURY) { frameIndex = 5; }
				else { frameIndex = 1; }
				break;
			 case 6:  frameIndex = 4; break;
		}
		
		return SpriteResources.Instance.GetItemFrame(frameIndex);
	}

	// 아이템 썸네일 스프라이트 가져옴!
	public Sprite GetThisSprite(PrefData data) {
		return data.Sprite;
	}

	/// <summary>
	/// Every label first gets hintHeartCount; when the entered stage is 10 or less, all of them are
	/// overwritten with spendHeartFree.
	/// </summary>
	public void SetHintHeartCountText(ref Text[] textArr) {
		for(int i=0; i<textArr.Length; i++) {
			textArr[i].text = hintHeartCount;
		}
		
		// 스테이지 10 까지는 무제한
		if(GameManager.Instance.CurrEnterStage <= 10) {
			for(int i=0; i<textArr.Length; i++) {
				textArr[i].text = spendHeartFree;
			}
		}
	}

	public CURRWORLD[] GetCURRWORLDArray() {
		// Enum.GetValues orders the values by their underlying numbers.
		return Enum.GetValues(typeof(CURRWORLD)) as CURRWORLD[];
	}

	public CURRWORLD GetBeforeCURRWORLDElement(CURRWORLD currWorld) {
		CURRWORLD[] worlds = Enum.GetValues(typeof(CURRWORLD)) as CURRWORLD[];
		int index = 0;
		// The loop keeps the last match, and a value that is not found leaves index at 0.
		for(int i=0; i<worlds.Length; i++) {
			if(worlds[i] == currWorld) { index = i; }
		}
		// The first value, or one not in the enum, has no world before it and gives the first value.
		return worlds[Math.Max(index-1, 0)];
	}

	/// <summary>
	/// ZERO and ONE both map to 0, and TWO to FIVE map to one less than their number. Anything else
	/// gives 0.
	/// </summary>
	public int GetWorldIndex(CURRWORLD world) {
		switch(world) {
			case CURRWORLD.ZERO 	: return 	0;
			case CURRWORLD.ONE		: return 	0;
			case CURRWORLD.TWO		: return 	1;
			case CURRWORLD.THR		: return 	2;
			case CURRWORLD.FOUR		: return 	3;
			case CURRWORLD.FIVE		: return 	4;
		}
		return 0;
	}

	/// <summary>
	/// Maps 1 to 5 onto ONE to FIVE; any other number, including 0, falls back to ONE.
	/// </summary>
	public CURRWORLD GetIndexToWorld(int index) {
		switch(index) {
			case 1 : return CURRWORLD.ONE;
			case 2 : return CURRWORLD.TWO;
			case 3 : return CURRWORLD.THR;
			case 4 : return CURRWORLD.FOUR;
			case 5 : return CURRWORLD.FIVE;
		}
		return CURRWORLD.ONE;
	}

	/// <summary>
	/// Returns the world number plus 2 for ONE to FIVE, so FOUR gives 6; ZERO and other values give
	/// 0.
	/// </summary>
	public int GetPurchaseIndex(CURRWORLD world) {
		switch(world) {
			case CURRWORLD.ONE		: return 3;
			case CURRWORLD.TWO		: return 4;
			case CURRWORLD.THR		: return 5;
			case CURRWORLD.FOUR		: return 6;
			case CURRWORLD.FIVE		: return 7;
		}
		return 0;
	}

	/// <summary>
	/// Builds a new mipmapped texture and fills it by bilinear sampling of the source, which must
	/// be readable. Pixels run row by row, so with a 4x4 target, px 6 is column 2 of row 1 and
	/// samples at (0.5, 0.25). Apply uploads the pixels.
	/// </summary>
	public Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		Texture2D result = new Texture2D (targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels (0);
		float incX = 1.0f / targetWidth;
		float incY = 1.0f / targetHeight;
		for (int px = 0; px < rpixels.Length; px++) {
			rpixels [px] = source.GetPixelBilinear(incX * (((float)px) % targetWidth), incY * Mathf.Floor(px / targetWidth));
		}
		result.SetPixels (rpixels,0);
		result.Apply ();
		return result;
	}
}
