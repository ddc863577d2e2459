using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Horizontal form of the pooled list. Items are laid out left to right by data index.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
[RequireComponent(typeof(Mask), typeof(Image))]
public class NewItemScrollView : MonoBehaviour {
    /// <summary>
    /// 재사용되는 Item 프리팹 오브젝트 배열
    /// </summary>
	public GameObject thisGO;
	public GameObject itemPrefab;
	/// <summary>
	/// ScrollView 오브젝트 배열
	/// </summary>
	public RectTransform contentRect;
	/// <summary>
	/// 다음 컨텐츠 기준 위치
	/// </summary>
	private Vector3 preContentPos;
	/// <summary>
	/// 아이템 Width Half Value
	/// </summary>
	private float _itemHalfW;
	/// <summary>
	/// 아이템 Width Value
	/// </summary>
	private float _itemWidth;
	/// <summary>
	/// 생성될 아이템의 갯수
	/// </summary>
	int showCount = 0;

	List<int> itemIndex = new List<int>();
	/// <summary>
	/// 선언된 아이템의 리스트
	/// 데이터
	/// </summary>
	private List<PrefData> list = new List<PrefData>();
	/// <summary>
	/// 아이템 풀
	/// </summary>
	private List<RectTransform> objectPool = new List<RectTransform>();
	/// <summary>
	/// 메인 렉트
	/// </summary>
	private RectTransform _mRect;
	/// <summary>
	/// 스크롤 뷰
	/// </summary>
	private ScrollRect _mScrollRect;
	/// <summary>
	/// Width 절반
	/// </summary>
	private float _halfW;

	public List<PrefData> _inputPrefDataList = new List<PrefData>();

	/// <summary>
	/// 아이템 Width Half Value
	/// </summary>
	private float itemHalfW {
		get {
			if (_itemHalfW == 0) {
				_itemHalfW = itemPrefab.GetComponent<RectTransform> ().rect.width * 0.5f;
			}
			return _itemHalfW;
		}
	}

	/// <summary>
	/// 아이템 Width Value
	/// </summary>
	private float itemWidth {
		get {
			if (_itemWidth == 0) {
				_itemWidth = itemPrefab.GetComponent<RectTransform> ().rect.width;
			}
			return _itemWidth;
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
	/// 꼬리에있는 아이템
	/// </summary>
	/// <value>The tail object.</value>
	private RectTransform tailObject {
		get {
			if (objectPool.Count != 0) {
				return objectPool [objectPool.Count-1];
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
	/// Width Half Value
	/// </summary>
	private float halfW {
		get {
			if (_halfW == 0) {
				_halfW = mRect.rect.width * 0.5f;
			}
			return _halfW;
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
	private void init(List<PrefData> _list) {
		list = _list;

		RectTransform rect = new RectTransform();

		if(itemPrefab.GetComponent<RectTransform>()) {
			rect = itemPrefab.GetComponent<RectTransform>();
		} else {
			D.Log ("Error : 아이템에 RectTransform 없음!");
			return;
		}

			// The pool holds the items that fit across the view plus two spares. For example, 800
			// / 200 gives 4 + 2 = 6 items.
			showCount = Mathf.RoundToInt(mRect.rect.width / rect.rect.width) + 2;
		
		//컨텐츠 사이즈를 실제 데이터에 따라 셋팅
		contentRect.sizeDelta  = new Vector2(rect.rect.width * list.Count, rect.rect.height);
		// Starts at the left end. The reference is the content position at that moment, with no
		// half-view offset.
		mScrollRect.horizontalNormalizedPosition = 0;
		preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y, contentRect.localPosition.z);
		
		itemIndex.Clear();
		for (int i = 0; i < showCount; i++) {
			itemIndex.Add(i);
		}

		//아이템 조정
		if (objectPool.Count == 0)
		{
			// Pool items are created only on the first init and reused on every later one.
			for (int i = 0; i < showCount; i++)
			{
				GameObject ob = Instantiate(itemPrefab);
				RectTransform trans = ob.GetComponent<RectTransform>();
				trans.name = string.Format("item_{0}", itemIndex[i]);
				trans.transform.SetParent(contentRect.transform);
				trans.transform.localPosition = Vector3.zero;
				trans.transform.localScale = Vector3.one;
				objectPool.Add(trans);
				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		}
		else
		{
			for (int i = 0; i < showCount; i++)
			{
				RectTransform trans = contentRect.GetChild(i).GetComponent<RectTransform>();
				trans.name = string.Format("item_{0}", itemIndex[i]);
				itemSetPosition( objectPool[i], itemIndex[i] );
			}
			
		}
		allItemReset();
	}

	/// <summary>
	/// Jumps to the right end. The pooled items catch up one step per frame through recycling in
	/// Update.
	/// </summary>
	public void SetItemListEndPosition()
	{
		mScrollRect.horizontalNormalizedPosition = 1f;
	}

	/// <summary>
	/// 아이템 리셋
	/// </summary>
	private void allItemReset() {
        for (int i = 0; i < showCount; i++){
            itemSetting( objectPool[i], itemIndex[i] );			
		}
	}

	/// <summary>
	/// 이동 시 체크
	/// </summary>
	private void onMovedCheck() {
		// With no data, the pool is never recycled.
		if (list.Count <= 0) {
			return;
		}
		// Either direction needs more than half an item, so a swap never undoes itself.
		if (contentRect.localPosition.x > preContentPos.x + itemHalfW) {
			TailToHead();
		} else if (contentRect.localPosition.x < preContentPos.x - itemHalfW) {
			HeadToTail();
		}

	}

	/// <summary>
	/// 처음 아이템 리스트의 마지막에 위치 변경
	/// </summary>
	private void HeadToTail() {
		if (list.Count <= itemIndex[itemIndex.Count - 1] + 1) {
			return;
		}

		objectPool.Add(objectPool[0]);
		objectPool.RemoveAt(0);
		itemIndex.Add(itemIndex[itemIndex.Count - 1] + 1);
		itemIndex.RemoveAt(0);
		// The reference moves one item width left, so the next recycle waits for one more item of
		// travel.
		preContentPos.Set(preContentPos.x - itemWidth, preContentPos.y, preContentPos.z);

		//맨 끝에 데이터 셋팅
		int loc = objectPool.Count - 1;
		itemSetting(objectPool[loc], itemIndex[loc]);	
	}

	/// <summary>
	/// 끝 아이템 리스트의 처음에 위치 변경
	/// </summary>
	private void TailToHead() {
		// Stops when the first pooled item already shows data index 0.
		if (0 >= itemIndex [0]) {
			return;
		}

		objectPool.Insert(0, objectPool[objectPool.Count - 1]);
		objectPool.RemoveAt(objectPool.Count - 1);
		itemIndex.Insert(0, itemIndex[0] - 1);
		itemIndex.RemoveAt(itemIndex.Count - 1);
		preContentPos.Set(preContentPos.x + itemWidth, preContentPos.y, preContentPos.z);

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
		float halfContentWidth = contentRect.rect.width * 0.5f;
		float itemsBeforeWidth = itemWidth * _index;
		float halfItemWidth = itemWidth * 0.5f;
		float localX = halfContentWidth - ( itemsBeforeWidth + halfItemWidth );
		
		// The sign is negated so that index 0 sits at the left. With content 1000 wide and items
		// 200 wide, index 0 goes to -(500 - 100) = -400 and index 1 to -200.
		_item.localPosition = new Vector3(-localX, _item.localPosition.y, _item.localPosition.z) ;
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
	/// 아이템 데이터
	/// </summary>
	/// <param name="item">아이템</param>
	/// <param name="index">인덱스</param>
	private void SetItem(RectTransform _item, int _index) {
        // Indexes past the data end are cleared, which also hides the spare items when the list is
        // short.
        if (_index > list.Count - 1) {
            _item.GetComponent<BlockShopItemFrame>().Clear();
		} else {
			_item.GetComponent<BlockShopItemFrame>().SetData(list[_index]);
		}
	}

	/// <summary>
	/// Every enable with data reinitialises the list and returns it to the left end.
	/// </summary>
	void OnEnable(){
		if(_inputPrefDataList.Count == 0)
			return;
		init(_inputPrefDataList);
	}

	/// <summary>
	/// Appends without rebuilding. The items change only on the next init.
	/// </summary>
	public void AddData(List<PrefData> addedData){
		for(int i = 0; i < addedData.Count; i++){
			_inputPrefDataList.Add(addedData[i]);
		}
	}

	public void SetData(List<PrefData> currData){
		_inputPrefDataList.Clear();
		for(int i = 0; i < currData.Count; i++){
			_inputPrefDataList.Add(currData[i]);
		}
	}

	/// <summary>
	/// Rebuilds from the accumulated list, including anything added by AddData.
	/// </summary>
	public void InitForToDrop(){
		init(_inputPrefDataList);
	}

	// Update is called once per frame
	void Update() {
		onMovedCheck();
	}
}
