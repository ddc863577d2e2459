/*
 * Recycling vertical list of personal trophy rows, built the same way as the nation list: a pool
 * of rows sized to the viewport plus four spares slides along the content instead of one object
 * per player. SetData copies the entries into temp and rebuilds through init, which sizes the
 * content, scrolls to the top, creates or reuses the pool and fills each row. Update checks the
 * content position every frame against preContentPos and moves one row from top to bottom, or
 * back, when it drifts more than half a row; objectPool and itemIndex rotate together so slot i
 * shows entry itemIndex[i].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
public class TrophyPersonalScrollView : MonoBehaviour
{
    public GameObject itemPrefab;
	public RectTransform contentRect;
	Vector3 preContentPos;

	/// <summary>
	/// Taken from the prefab height on first read; zero means not yet computed.
	/// </summary>
	private float _itemHalfH = default(float);
	private float itemHalfH
	{
		get
		{
			if(_itemHalfH == default(float)){_itemHalfH = itemPrefab.GetComponent<RectTransform>().rect.height * 0.5F;}
			return _itemHalfH;
		}
	}

	private float _itemHeight = default(float);
	private float itemHeight
	{
		get
		{
			if(_itemHeight == default(float)){_itemHeight = itemPrefab.GetComponent<RectTransform>().rect.height;}
			return _itemHeight;
		}
	}

	/// <summary>
	/// Entry index for each pool slot, parallel to objectPool and ascending downward.
	/// </summary>
	List<int> itemIndex = new List<int>();
	List<RectTransform> objectPool = new List<RectTransform>();
	int showCount;

	private RectTransform headObject{
		get{
			if(objectPool.Count != 0){
				return objectPool[0];
			}
			return null;
		}
	}
	private RectTransform tailObject{
		get{
			if(objectPool.Count != 0){
				return objectPool[objectPool.Count - 1];
			}
			return null;
		}
	}

	private RectTransform _mRect = null;
	private RectTransform mRect
	{
		get{
			if(_mRect == null){_mRect = this.GetComponent<RectTransform>();}
			return _mRect;
		}
	}

	private ScrollRect _mScrollRect;
	private ScrollRect mScrollRect
	{
		get{
			if(_mScrollRect == null){_mScrollRect = this.GetComponent<ScrollRect>();}
			return _mScrollRect;
		}
	}

	private float _halfH = default(float);
	private float halfH
	{
		get{
			if(_halfH == default(float)){
				_halfH = (mRect.rect.height * 0.5F);
			}
			return _halfH;
		}
	}

	/// <summary>
	/// After init, list and temp are the same list object.
	/// </summary>
	List<UserTrophy> list = new List<UserTrophy>();
	public List<UserTrophy> temp = new List<UserTrophy>();

	private float indexNormalized(int _index)
	{
		return (float)_index / list.Count;
	}

	void init(List<UserTrophy> _list)
	{
		list = _list;
		RectTransform rt = new RectTransform();
		// 넘어온 Object의 RectTransform을 가져옴
		if(itemPrefab.GetComponent<RectTransform>()){rt = itemPrefab.GetComponent<RectTransform>();}
		else{
			D.Log("Error : 아이템에 RectTransform 없음!");
			return;
		}

		// content 전체 높이는 하나의 item높이 * 전체 리스트의 수
		showCount = Mathf.RoundToInt((mRect.rect.height / rt.rect.height)) + 4 ;
		int count = list.Count;

		if(list.Count < showCount - 4){
			count = showCount - 4;
		}

		contentRect.sizeDelta = new Vector2(rt.rect.width, (rt.rect.height * count));

		// content를 최상단으로 이동
		mScrollRect.verticalNormalizedPosition = 1;

		// Scroll reference, half a viewport above the content's top position; shifted by one row
		// height on every row swap.
		preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y + (mRect.rect.height * 0.5F), contentRect.localPosition.z);

		// content의 위치를 동적으로 조정하기 위해, 현재 아이템 위치를 List로 구현
		itemIndex.Clear();
		for(int i=0;i<showCount;i++){
			itemIndex.Add(i);
		}

		// 최초 초기화시 프리팹으로부터 필요한 갯수만큼 생성, objectPool에 담음
		if(objectPool.Count == 0){
			for(int i=0;i<showCount;i++){
				GameObject _go = GameObject.Instantiate(itemPrefab);
				RectTransform _rt = _go.GetComponent<RectTransform>();
				_rt.name = string.Format("item_{0}", itemIndex[i]);
				_rt.transform.SetParent(contentRect.transform);
				_rt.transform.localPosition = Vector3.zero;
				_rt.transform.localScale = Vector3.one;

				objectPool.Add(_rt);

				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		}else{ //초기화 이후 갯수만큼 받아오고 포지션 조정
			for(int i=0;i<showCount;i++){
				RectTransform _rt = contentRect.GetChild(i).GetComponent<RectTransform>();
				_rt.name = string.Format("item_{0}", itemIndex[i]);

				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		}

		// Setting
		allItemReset();
	}

	/// <summary>
	/// 이미 초기화 된 이후 재설정 시키는 함수
	/// </summary>
	void allItemReset()
	{
		for(int i=0;i<showCount;i++){
			itemSetting(objectPool[i], itemIndex[i]);
		}
	}

	void onMovedCheck()
	{
		// Upward drift means scrolling down the list, so the top row moves to the bottom; downward
		// drift does the reverse.
		if(contentRect.localPosition.y > preContentPos.y + itemHalfH){
			HeadToTail();
		}else if(contentRect.localPosition.y < preContentPos.y - itemHalfH){
			TailToHead();
		}
	}

	void HeadToTail()
	{
		// No swap once the last slot shows the last entry, e.g. 12 entries with the last slot on
		// entry 11.
		if(list.Count <= itemIndex[itemIndex.Count - 1] + 1){
			return;
		}
		
		objectPool.Add(objectPool[0]);
		objectPool.RemoveAt(0);

		itemIndex.Add(itemIndex[(itemIndex.Count - 1)] + 1);
		itemIndex.RemoveAt(0);
		
		preContentPos.Set(preContentPos.x, preContentPos.y + itemHeight, preContentPos.z);

		int i = objectPool.Count - 1;
		itemSetting(objectPool[i], itemIndex[i]);
	}

	void TailToHead()
	{
		// No swap once the first slot shows entry 0.
		if(0 >= itemIndex[0]){
			return;
		}

		objectPool.Insert(0, objectPool[objectPool.Count - 1]);
		objectPool.RemoveAt(objectPool.Count - 1);

		itemIndex.Insert(0, (itemIndex[0]-1));
		itemIndex.RemoveAt(itemIndex.Count - 1);
		
		preContentPos.Set(preContentPos.x, preContentPos.y - itemHeight, preContentPos.z);

		itemSetting(objectPool[0], itemIndex[0]);
	}

	void itemSetting(RectTransform _item, int _index)
	{
		itemSetPosition(_item, _index);
		itemSetName(_item, _index);
		SetItem(_item, _index);
	}

	/// <summary>
	///  아이템을 재위치 시키는 로직 구현
	/// </summary>
	void itemSetPosition(RectTransform _item, int _index)
	{
		// Row centers start half a row below the content's top edge (half its height) and step
		// down by row height, e.g. content 900, row 100, index 0 gives 450 - 50 = 400.
		float contentTopPosY = contentRect.rect.height * 0.5f;
		float pastHeight = itemHeight * _index;
		float halfHeight = itemHeight * 0.5f;
		float _posY = contentTopPosY - (pastHeight + halfHeight);

		_item.localPosition = new Vector3(_item.localPosition.x, _posY, _item.localPosition.z);
	}
	void itemSetName(RectTransform _item, int _index)
	{
		_item.name = string.Format("item_{0}", _index);
	}
	void SetItem(RectTransform _item, int _index)
	{
		// Slots past the list are cleared; entry i is shown with rank i + 1.
		if(_index > list.Count - 1) {
			_item.GetComponent<TrophyPersonalItemFrame>().Init();
			return;
		}

		_item.GetComponent<TrophyPersonalItemFrame>().SetData(list[_index], _index + 1);
	}

	void OnEnable()
	{
		if(temp.Count == 0){
			return;
		}
	}
	bool _isShowNoIcon;

	/// <summary>
	/// Entries are copied into temp, so edits to the caller's list do not reach the rows.
	/// </summary>
	public void SetData(List<UserTrophy> currData, bool isShowNoIcon){
		_isShowNoIcon = isShowNoIcon;
		temp.Clear();

		for(int i=0;i<currData.Count;i++){
			temp.Add(currData[i]);
		}
		Init();
	}

	public void Init()
	{
		init(temp);
	}

	/// <summary>
	/// Runs once per frame, recycling at most one row each time.
	/// </summary>
	void Update()
	{
		onMovedCheck();
	}
}
