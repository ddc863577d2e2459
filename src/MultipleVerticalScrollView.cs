using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Vertical list that keeps showCount pooled rows and moves them as the content scrolls, so the
/// number of row objects never depends on the data size.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
public class MultipleVerticalScrollView : MonoBehaviour {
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
	private List<UserMapData> list = new List<UserMapData>();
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

	private bool _isShowNoIcon;

	public List<UserMapData> temp = new List<UserMapData>();

	/// <summary>
	/// 아이템 Height Half Value
	/// </summary>
	private float itemHalfH {
		get {
			// Cached on first read. Zero means not yet measured, so a prefab of zero height is
			// measured again on every read.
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
	private void init(List<UserMapData> _list) {
		list = _list;

		RectTransform rect = new RectTransform();

		if(itemPrefab.GetComponent<RectTransform>()) {
			rect = itemPrefab.GetComponent<RectTransform>();
		} else {
			D.Log ("Error : 아이템에 RectTransform 없음!");
			return;
		}		

			// The pool holds the rows that fit in the viewport plus four spare rows. For example,
			// a 600-high viewport with 100-high rows gives 6 + 4 = 10 rows.
			showCount = Mathf.RoundToInt(mRect.rect.height / rect.rect.height) + 4;

		int highListCount = list.Count;
		// The content is never shorter than one viewport, so a short list still fills the view.
		// With 3 items and 10 pooled rows, the content is 6 rows high.
		if(list.Count < showCount - 4) 
			highListCount = showCount - 4;

		//컨텐츠 사이즈를 실제 데이터에 따라 셋팅
		contentRect.sizeDelta  = new Vector2(rect.rect.width, rect.rect.height * highListCount);
		// Scrolls to the top before the reference is taken, so preContentPos lines up with the
		// first row.
		mScrollRect.verticalNormalizedPosition = 1;
		// The reference is half a viewport above the content position. Recycling starts once the
		// content moves half a row away from it.
		preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y + mRect.rect.height * 0.5f, contentRect.localPosition.z);

		// itemIndex[i] is the data index shown by objectPool[i]. Both lists keep the same length
		// and order.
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
		// Rows whose index is past the end of the data are hidden by SetItem.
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
		// Moving more than half a row past the reference recycles one row per frame, so a fast
		// scroll catches up over several frames.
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
		// Stops once the last pooled row already shows the last data item.
		if (list.Count <= itemIndex[itemIndex.Count - 1] + 1) {
			return;
		}

		// Moves the top row to the bottom. The data index advances by one, and the reference moves
		// one row height so the next trigger is one row further on.
		objectPool.Add(objectPool[0]);
		objectPool.RemoveAt(0);
		itemIndex.Add(itemIndex[itemIndex.Count - 1] + 1);
		itemIndex.RemoveAt(0);
		preContentPos.Set(preContentPos.x, preContentPos.y + itemHeight, preContentPos.z);

		//맨 끝에 데이터 셋팅
		int loc = objectPool.Count - 1;
		itemSetting(objectPool[loc], itemIndex[loc]);	
	}

	/// <summary>
	/// 끝 아이템 리스트의 처음에 위치 변경
	/// </summary>
	private void TailToHead() {
		// Stops when the top row already shows data index 0.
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
		print("halfContentHeight : " + halfContentHeight);

		float rowsAboveHeight = itemHeight * _index;
		print("rowsAboveHeight : " + itemHeight + " * " + _index);

		float halfItemHeight = itemHeight * 0.5f;
		print("halfItemHeight : " + itemHeight + " * 0.5f");

		// Row 0's centre sits half a row below the content's top edge. With content 1000 high and
		// rows 100 high, row 0 is at 500 - (0 + 50) = 450 and row 2 is at 250.
		float localY = halfContentHeight - ( rowsAboveHeight + halfItemHeight );
		print(_item.name + " // /" + localY);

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
		// Indexes at or past list.Count hide the row rather than leave the previous data showing.
		if(_index > list.Count - 1) {
			_item.GetComponent<BrowserUIFrame>().Hide();
		} else {
			_item.GetComponent<BrowserUIFrame>().SetData(list[_index], _index, _isShowNoIcon);
		}

	}

	void SetBlockShopItem() {
	}

	void OnEnable() {
		if(temp.Count == 0)
			return;
	}

	/// <summary>
	/// Copies the entries, so later changes to the caller's list do not reach temp. The rows are
	/// not rebuilt until Init is called.
	/// </summary>
	public void SetData(List<UserMapData> currData, bool isShowNoIcon){
		_isShowNoIcon = isShowNoIcon;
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
