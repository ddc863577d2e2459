using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Vertical pooled list of gifts. The layout and recycling rules match the other vertical list.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
public class PresentVerticalScrollView : MonoBehaviour {
	/// <summary>
	/// 반복되는  Item 프리팹 오브젝트 배열
	/// </summary>
	public GameObject itemPrefab;
	/// <summary>
	/// Item 프리팹 오브젝트 배열
	/// </summary>
	public RectTransform contentRect;
	/// <summary>
	/// 다음 컨텐츠 기준 위치
	/// </summary>
	private Vector3 preContentPos;
	/// <summary>
	/// 아이템 Height Half Value
	/// </summary>
	private float _itemHalfH;
	/// <summary>
	/// 아이템 Height Value
	/// </summary>
	private float _itemHeight;
	/// <summary>
	/// 생성될 아이템의 갯수
	/// </summary>
	int showCount = 0;
	/// <summary>
	/// 선언된 아이템의 리스트
	/// </summary>
	List<int> itemIndex = new List<int>();
	/// <summary>
	/// 아이템 풀
	/// </summary>
	private List<RectTransform> objectPool = new List<RectTransform>();
	/// <summary>
	/// 실제 들어온 데이터
	/// </summary>
	private List<PresentData> list = new List<PresentData>();
	/// <summary>
	/// 메인 렉트
	/// </summary>
	private RectTransform _mRect;
	/// <summary>
	/// 스크롤 뷰
	/// </summary>
	private ScrollRect _mScrollRect;
	/// <summary>
	/// Height 절반
	/// </summary>
	private float _halfH;

	public List<PresentData> temp = new List<PresentData>();

	/// <summary>
	/// 아이템 Height Half Value
	/// </summary>
	private float itemHalfH {
		get {
			if (_itemHalfH == 0) {
				_itemHalfH = itemPrefab.GetComponent<RectTransform> ().rect.height * 0.5f;
			}
			return _itemHalfH;
		}
	}

	/// <summary>
	/// 아이템 Height Value
	/// </summary>
	private float itemHeight {
		get {
			if (_itemHeight == 0) {
				_itemHeight = itemPrefab.GetComponent<RectTransform> ().rect.height;
			}
			return _itemHeight;
		}
	}

	/// <summary>
	/// 헤드에 있는 아이템
	/// </summary>
	/// <value>The head object.</value>
	private RectTransform headObject {
		get {
			if (objectPool.Count != 0) {
				return objectPool [0];
			}
			return null;
		}
	}

	/// <summary>
	/// 꼬리에 있는 아이템
	/// </summary>
	/// <value>The tail object.</value>
	private RectTransform tailObject {
		get {
			if (objectPool.Count != 0) {
				return objectPool [objectPool.Count - 1];
			}
			return null;
		}
	}

	/// <summary>
	/// 메인 렉트 Property
	/// </summary>
	private RectTransform mRect {
		get {
			if (_mRect == null) {
				_mRect = GetComponent<RectTransform>();
			}
			return _mRect;
		}
	}

	/// <summary>
	/// 스크롤 렉트 Property
	/// </summary>
	private ScrollRect mScrollRect {
		get {
			if (_mScrollRect == null) {
				_mScrollRect = GetComponent<ScrollRect>();
			}
			return _mScrollRect;
		}
	}

	/// <summary>
	/// Height 절반
	/// Height Half Value
	/// </summary>
	private float halfH {
		get {
			if (_halfH == 0) {
				_halfH = mRect.rect.height * 0.5f;
			}
			return _halfH;
		}
	}

	/// <summary>
	/// 인덱스 정규화
	/// </summary>
	/// <returns>The normalized.</returns>
	/// <param name="index">Index.</param>
	private float indexNormalized(int _index) {
		return (float)_index / list.Count;
	}

	/// <summary>
	/// 데이터 변경에 따라 초기화
	/// </summary>
	/// <param name="list">변경된 데이터</param>
	private void init(List<PresentData> _list) {
		list = _list;

		RectTransform rect = new RectTransform();

		if(itemPrefab.GetComponent<RectTransform>()) {
			rect = itemPrefab.GetComponent<RectTransform>();
		} else {
			D.Log ("Error : 아이템에 RectTransform 없음!");
			return;
		}		
		
		// Rows that fit in the viewport plus four spares. For example, a 700-high view with
		// 100-high rows gives 7 + 4 = 11 rows.
		showCount = Mathf.RoundToInt(mRect.rect.height / rect.rect.height) + 4;
		
		int highListCount = list.Count;
		// The content is at least one viewport high, so a short mailbox still fills the view.
		if(list.Count < showCount - 4) 
			highListCount = showCount - 4;

		//컨텐츠 사이즈를 실제 데이터에 따라 셋팅
		contentRect.sizeDelta  = new Vector2(rect.rect.width, rect.rect.height * highListCount);
		// Scrolls to the top first, so the reference below matches row 0.
		mScrollRect.verticalNormalizedPosition = 1;
		// The reference is half a viewport above the content position, and the recycle checks
		// measure from it.
		preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y + mRect.rect.height * 0.5f, contentRect.localPosition.z);
		
		// itemIndex and objectPool stay parallel. Position i in both describes the same row.
		itemIndex.Clear ();
		for (int i = 0; i < showCount; i++) {
			itemIndex.Add(i);
		}

		//아이템 조정
		if (objectPool.Count == 0) {
			for (int i = 0; i < showCount; i++) {
				GameObject ob = Instantiate(itemPrefab);
				RectTransform trans = ob.GetComponent<RectTransform>();
				ob.name = string.Format("item_{0}", itemIndex[i]);
				trans.transform.SetParent(contentRect.transform);
				trans.transform.localPosition = Vector3.zero;
				trans.transform.localScale = Vector3.one;
				objectPool.Add(trans);
				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		} else {
			for (int i = 0; i < showCount; i++) {
				RectTransform trans = contentRect.GetChild(i).GetComponent<RectTransform>();
				trans.name = string.Format("item_{0}", itemIndex[i]);
				itemSetPosition( objectPool[i], itemIndex[i] );
			}
			
		}
		allItemReset();
	}

	/// <summary>
	/// 아이템 리셋
	/// </summary>
	private void allItemReset() {
		for (int i = 0; i < showCount; i++) {
			itemSetting( objectPool[i], itemIndex[i] );			
		}
	}

	/// <summary>
	/// 이동 시 체크
	/// </summary>
	private void onMovedCheck() {
		// Travel of more than half a row recycles one row per frame.
		if (contentRect.localPosition.y > preContentPos.y + itemHalfH) {
			HeadToTail();
		} else if (contentRect.localPosition.y < preContentPos.y - itemHalfH) {
			TailToHead();
		}
	}

	/// <summary>
	/// 처음 아이템 리스트의 마지막에 위치 변경
	/// </summary>
	private void HeadToTail() {
		// Stops once the last row already shows the final gift.
		if (list.Count <= itemIndex[itemIndex.Count - 1] + 1) {
			return;
		}

		objectPool.Add(objectPool[0]);
		objectPool.RemoveAt(0);
		itemIndex.Add(itemIndex[itemIndex.Count - 1] + 1);
		itemIndex.RemoveAt(0);
		// The reference follows the recycled row by exactly one row height.
		preContentPos.Set(preContentPos.x, preContentPos.y + itemHeight, preContentPos.z);

		//맨 끝에 데이터 셋팅
		int loc = objectPool.Count - 1;
		itemSetting(objectPool[loc], itemIndex[loc]);	
	}

	/// <summary>
	/// 끝 아이템 리스트의 처음에 위치 변경
	/// </summary>
	private void TailToHead() {
		// Stops when the top row already shows gift 0.
		if (0 >= itemIndex[0]) {
			return;
		}

		objectPool.Insert(0, objectPool[objectPool.Count - 1]);
		objectPool.RemoveAt(objectPool.Count - 1);
		itemIndex.Insert(0, itemIndex[0] - 1);
		itemIndex.RemoveAt(itemIndex.Count - 1);
		preContentPos.Set(preContentPos.x, preContentPos.y - itemHeight, preContentPos.z);

		itemSetting(objectPool[0], itemIndex[0]);
	}

	/// <summary>
	/// 아이템 변경 어캄셋팅
	/// </summary>
	/// <param name="_item">아이템</param>
	/// <param name="_index">인덱스</param>
	private void itemSetting(RectTransform _item, int _index) {
		itemSetPosition(_item, _index);
		itemSetName(_item, _index);
		SetItem(_item, _index);
	}

	/// <summary>
	/// 아이템 위치 셋팅
	/// </summary>
	/// <param name="item">아이템</param>
	/// <param name="index">인덱스</param>
	private void itemSetPosition(RectTransform _item, int _index) {
		float halfContentHeight = contentRect.rect.height * 0.5f;
		float rowsAboveHeight = itemHeight * _index;
		float halfItemHeight = itemHeight * 0.5f;
		// With content 800 high and rows 100 high, gift 0 is centred at 400 - 50 = 350 and gift 3
		// at 50.
		float localY = halfContentHeight - ( rowsAboveHeight + halfItemHeight );
		
		_item.localPosition = new Vector3(_item.localPosition.x, localY, _item.localPosition.z) ;
	}

	/// <summary>
	/// 아이템 이름 셋팅
	/// </summary>
	/// <param name="item">아이템</param>
	/// <param name="index">인덱스</param>
	private void itemSetName(RectTransform _item, int _index) {
		_item.name = string.Format("item_{0}", _index);
	}

	/// <summary>
	/// 아이템 데이터 외부에서 받기
	/// </summary>
	/// <param name="item">아이템</param>
	/// <param name="index">인덱스</param>
	private void SetItem(RectTransform _item, int _index) {
		// Rows past the last gift are hidden through PresentItemFrame.Clear.
		if(_index > list.Count - 1) {
			_item.GetComponent<PresentItemFrame>().Clear();
		} else {
			_item.GetComponent<PresentItemFrame>().SetData(list[_index]);
		}

	}

	void SetBlockShopItem() {
	}

	/// <summary>
	/// Every enable with data rebuilds the list and returns it to the top.
	/// </summary>
	void OnEnable() {
		if(temp.Count == 0)
			return;
		init(temp);
	}


	/// <summary>
	/// Copies the gifts. Nothing is redrawn until Init is called or the object is enabled again.
	/// </summary>
	public void SetData(List<PresentData> currData){
		temp.Clear();
		for(int i = 0; i < currData.Count; i++){
			temp.Add(currData[i]);
		}
	}

	public void Init(){
		init(temp);
	}

    // Update is called once per frame
    void Update() {
		onMovedCheck();
	}
}
