/*
 * Shows a long UserMapData list in a vertical ScrollRect by reusing a small pool of item objects
 * instead of one object per entry. SetData copies the data into temp, and Init then sizes the
 * content, builds or resets the pool and fills it, so SetData must come before Init. On every
 * Update, the content position is compared with a reference point. Once the content has moved more
 * than half an item past that point, the top object is moved to the bottom or the bottom one to
 * the top, and it is refilled with its new entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent (typeof(RectTransform), typeof(ScrollRect))]
[RequireComponent (typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
public class VerticalScrollView : MonoBehaviour {

	public GameObject itemPrefab;
	public RectTransform contentRect;

	Vector3 preContentPos;

	float itemHalfH { get {
			if(_itemHalfH == 0) {
				_itemHalfH = itemPrefab.GetComponent<RectTransform>().rect.height * 0.5f; }
			return _itemHalfH;
		}
	}
	float _itemHalfH;
	float itemHeight { get {
			if(_itemHeight == 0) {
				_itemHeight = itemPrefab.GetComponent<RectTransform>().rect.height; }
			return _itemHeight;
		}
	}
	float _itemHeight;

	int showCount;

	/// <summary>
	/// Runs parallel to objectPool: itemIndex[i] is the list entry shown by objectPool[i], and both
	/// stay in ascending screen order.
	/// </summary>
	List<int> itemIndex = new List<int>();

	List<RectTransform> objectPool = new List<RectTransform>();

	RectTransform headObject { get {
			if(objectPool.Count != 0) return objectPool[0];
			return null; } }

	RectTransform tailObject { get {
			if(objectPool.Count != 0) return objectPool[objectPool.Count-1];
			return null; } }

	RectTransform mRect { get {
			if(_mRect == null) _mRect = GetComponent<RectTransform>();
			return _mRect; } }

	RectTransform _mRect;

	ScrollRect mScrollRect { get {
			if(_mScrollRect == null) _mScrollRect = GetComponent<ScrollRect>();
			return _mScrollRect;
		}
	}
	ScrollRect _mScrollRect;

	float halfH { get {
			if(_halfH == 0) {
				_halfH = mRect.rect.height*0.5f; }
			return _halfH; } }

	float _halfH;

	private bool _isShowNoIcon;

	private float indexNormalized(int _index) { return (float)_index / list.Count; }

	private void init(List<UserMapData> _list) {
		list = _list;

		var itemRect = new RectTransform();
		if(itemPrefab.GetComponent<RectTransform>()) { itemRect = itemPrefab.GetComponent<RectTransform>();
		} else { D.Log("Error : 아이템에 RectTransform 없음!"); return; }

		// With a 600-high viewport and 100-high items, this gives 6 + 4 = 10 pooled objects.
		showCount = Mathf.RoundToInt(mRect.rect.height / itemRect.rect.height) +4;

		int listCount = list.Count;
		// Short lists still get content as tall as the viewport's item count, so 3 entries in that
		// example size the content for 6 rows.
		if(list.Count < showCount -4) { listCount = showCount -4; }

		contentRect.sizeDelta = new Vector2(itemRect.rect.width, itemRect.rect.height * listCount);
		mScrollRect.verticalNormalizedPosition = 1f;

		// The reference point that onMovedCheck measures scrolling against starts at the content's
		// y plus half the viewport height.
		preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y +(mRect.rect.height*0.5f), contentRect.localPosition.z);

		itemIndex.Clear();
		for(int i=0; i<showCount; i++) { itemIndex.Add(i); }

		// Only the first Init creates objects; later calls reset the existing ones to indices 0 to
		// showCount-1.
		if(objectPool.Count == 0) {
			for(int i=0; i<showCount; i++) {
				var itemInstance = Instantiate(itemPrefab);
				var itemObject = itemInstance.GetComponent<RectTransform>();
				itemObject.name = string.Format("item_{0}", itemIndex[i]);
				itemObject.transform.SetParent(contentRect.transform);
				itemObject.transform.localPosition = Vector3.zero;
				itemObject.transform.localScale = Vector3.one;
				objectPool.Add(itemObject);
				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		} else {
			for(int i=0; i<showCount; i++) {
				var item = contentRect.GetChild(i).GetComponent<RectTransform>();
				item.name = string.Format("item_{0}", itemIndex[i]);
				itemSetPosition(objectPool[i], itemIndex[i]);
			}
		}
		allItemReset();
	}

	private void allItemReset() {
		for(int i=0; i<showCount; i++) {
			itemSetting(objectPool[i], itemIndex[i]);
		}
	}

	private void onMovedCheck() {
		// Only one object is recycled per frame, and each recycle shifts the reference point by a
		// full item height, so a fast scroll catches up over several frames.
		if(contentRect.localPosition.y > preContentPos.y + itemHalfH) { HeadToTail();
		} else if(contentRect.localPosition.y < preContentPos.y - itemHalfH) { TailToHead(); }
	}
		
	private void HeadToTail() {
		// Stops once the last pooled index is the list's last entry: with 30 entries and index 29,
		// 30 <= 30 returns.
		if(list.Count <= itemIndex[itemIndex.Count-1] +1) return;

		objectPool.Add(objectPool[0]);
		objectPool.RemoveAt(0);
		itemIndex.Add(itemIndex[itemIndex.Count-1] +1);
		itemIndex.RemoveAt(0);

		preContentPos.Set(preContentPos.x, preContentPos.y +itemHeight, preContentPos.z);

		int index = objectPool.Count-1;
		itemSetting(objectPool[index], itemIndex[index]);
	}

	private void TailToHead() {
		// Stops when the top object already shows entry 0.
		if(0 >= itemIndex[0]) return;

        objectPool.Insert(0, objectPool[objectPool.Count - 1]);
		objectPool.RemoveAt(objectPool.Count-1);

        itemIndex.Insert(0, itemIndex[0] - 1);
        itemIndex.RemoveAt(itemIndex.Count - 1);

        preContentPos.Set(preContentPos.x, preContentPos.y - itemHeight, preContentPos.z);
		itemSetting(objectPool[0], itemIndex[0]);
	}

	private void itemSetting(RectTransform _item, int _index) {
		itemSetPosition(_item, _index);
		itemSetName(_item, _index);
		SetItem(_item, _index);
	}

	private void itemSetPosition(RectTransform _item, int _index) {
		float halfContentHeight = contentRect.rect.height * 0.5f;
		float movedHeight = itemHeight * _index;
		float halfItemHeight = itemHeight * 0.5f;
		// The y value counts down from the content's top half-height. With content 1000 high and
		// items 100 high, index 2 lands at 500 - (200 + 50) = 250.
		float finishHeight = halfContentHeight - (movedHeight + halfItemHeight);

		_item.localPosition = new Vector3(_item.localPosition.x, finishHeight, _item.localPosition.z);
	}

	private void itemSetName(RectTransform _item, int _index) {
		_item.name = string.Format("item_{0}", _index);
	}

	private void SetItem(RectTransform _item, int _index) {
		// Indices past the end of the list hide their object; these are the filler rows of short
		// lists.
		if(_index > list.Count -1) { _item.GetComponent<BrowserUIFrame>().Hide();
		} else { _item.GetComponent<BrowserUIFrame>().SetData(list[_index], _index, _isShowNoIcon); }
	}
		
	private void SetBlockShopItem() {
	}






	List<UserMapData> list = new List<UserMapData>();
	public List<UserMapData> temp = new List<UserMapData>();

	private void OnEnable() {
		if(temp.Count == 0) { return; }
	}

	/// <summary>
	/// Init makes list the same object as temp, so a later SetData changes what the items read from
	/// until Init runs again.
	/// </summary>
	public void SetData(List<UserMapData> currData, bool isShowNoIcon) {
		_isShowNoIcon = isShowNoIcon;
		temp.Clear();
		for(int i=0; i<currData.Count; i++) { temp.Add(currData[i]); }
	}

	public void Init() {
		init(temp);
	}

	void Update () {
		onMovedCheck();
	}
}
