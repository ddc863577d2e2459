/*
 * Shows a horizontal strip of PrefData items with a small pool of BlockShopItemFrame tiles that
 * are recycled as the content scrolls sideways. The caller fills _inputPrefDataList with SetData
 * or AddData, then builds the view with InitForToDrop or by enabling the object. init sizes the
 * content, creates or reuses the pool and fills every tile. Update then compares the content x
 * with preContentPos and moves one tile between the pool's ends when the content has moved far
 * enough. objectPool[i] always shows list[itemIndex[i]].
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Mask), typeof(Image))]
[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
public class HorizontalScrollView : MonoBehaviour
{
    List<int> itemIndex = new List<int>();
    List<RectTransform> objectPool = new List<RectTransform>();
    List<PrefData> list = new List<PrefData>();
    public List<PrefData> _inputPrefDataList = new List<PrefData>();

    public GameObject thisGO;
    public GameObject itemPrefab;
    public RectTransform contentRect;
    Vector3 preContentPos;

    float itemHalfW { get { if (_itemHalfW == 0) _itemHalfW = itemPrefab.GetComponent<RectTransform>().rect.width * 0.5f; return _itemHalfW; } }
    float itemWidth { get { if (_itemHalfW == 0) _itemWidth = itemPrefab.GetComponent<RectTransform>().rect.width; return _itemWidth; } }
    RectTransform headObject { get { return (objectPool.Count != 0) ? objectPool[0] : null; } }
    RectTransform tailObject { get { return (objectPool.Count != 0) ? objectPool[objectPool.Count - 1] : null; } }
    RectTransform mRect { get { if (_mRect == null) _mRect = GetComponent<RectTransform>(); return _mRect; } }
    ScrollRect mScrollRect { get { if (_mScrollRect == null) _mScrollRect = GetComponent<ScrollRect>(); return _mScrollRect; } }
    float halfW { get { if (_halfW == 0) _halfW = mRect.rect.width * 0.5f; return _halfW; } }
    float _itemHalfW, _itemWidth;
    int showCount;
    RectTransform _mRect;
    ScrollRect _mScrollRect;
    float _halfW;

    //Index Normalized : 2/12
    float indexNormalized(int _index)
    {
        return (float)_index / list.Count;
    }

    //리스트 초기화
    void init(List<PrefData> _list)
    {
        //prefab의 ScrollView Rect를 활용하여 할당
        list = _list;
        RectTransform itemRect = new RectTransform();
        if (itemPrefab.GetComponent<RectTransform>())
            itemRect = itemPrefab.GetComponent<RectTransform>();
        else
        {
            D.Log("Error : 아이템에 RectTransform 없음!");
            return;
        }

        //height : viewport * 2 ... 화면에 딱맞게 하면 : 스크롤중에 양쪽 끝에 공백이 보일수있음으로 더해준다 
        showCount = Mathf.RoundToInt(mRect.rect.width / itemRect.rect.width) + 2;

        int tileCount = list.Count;

        print(list.Count + "//" + showCount);
        // The content is never narrower than one screen width. With 2 items and the example above,
        // it stays 4 tiles wide.
        if (list.Count < showCount - 2)
            tileCount = showCount - 2;

        contentRect.sizeDelta = new Vector2(itemRect.rect.width * tileCount, itemRect.rect.height);

        // The strip starts at its left end, and preContentPos is taken from that position with no
        // offset.
        mScrollRect.horizontalNormalizedPosition = 0;
        preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y, contentRect.localPosition.z);

        //최대 item index를 정의
        itemIndex.Clear();
        for (int i = 0; i < showCount; i++)
            itemIndex.Add(i);

        //최대 item index만큼 prefab을 복제, 위치할당, 내용값을 할당)
        //object pool을 복제

        if (objectPool.Count == 0)
        {
            GameObject go;
            RectTransform rect;
            for (int i = 0; i < showCount; i++)
            {
                go = Instantiate(itemPrefab);
                rect = go.GetComponent<RectTransform>();
                rect.name = string.Format("item_{0}", itemIndex[i]);
                // SetParent keeps the world transform by default, so local position and scale are
                // reset afterwards.
                rect.transform.SetParent(contentRect.transform);
                rect.transform.localPosition = Vector3.zero;
                rect.transform.localScale = Vector3.one;
                objectPool.Add(rect);
                itemSetPosition(objectPool[i], itemIndex[i]);
            }
        }
        else //이미 복제된 경우 objectPool로 받는다
        {
            RectTransform rect;
            for (int i = 0; i < showCount; i++)
            {
                // A pool that already exists is reused. allItemReset below then refreshes
                // position, name and content for every pooled tile.
                rect = contentRect.transform.GetChild(i).GetComponent<RectTransform>();
                rect.name = string.Format("item_{0}", itemIndex[i]);
                itemSetPosition(objectPool[i], itemIndex[i]);
            }
        }
        //모든 오브젝트 리셋 (위치, 이름, 값)
        allItemReset();
    }

    /// <summary>
    /// Scrolls to the right end. Any needed recycling then follows through the usual per-frame
    /// check.
    /// </summary>
    public void SetItemListEndPosition()
    {
        mScrollRect.horizontalNormalizedPosition = 1;
    }

    //리스트 초기화
    void allItemReset()
    {
        for (int i = 0; i < showCount; i++)
            itemSetting(objectPool[i], itemIndex[i]);
    }

    void onMovedCheck()
    {
        if (0 >= list.Count)
            return;

        // Either direction needs half a tile plus 50 units, so a swap never undoes itself.
        if (contentRect.localPosition.x > preContentPos.x + itemHalfW + 50)
            TailToHead();
        else if (contentRect.localPosition.x < preContentPos.x - itemHalfW - 50)
            HeadToTail();
    }

    //맨앞의 오브젝트를 맨뒤로
    void HeadToTail()
    {
        print(1);
        if (list.Count <= itemIndex[itemIndex.Count - 1])
            return;

        objectPool.Add(objectPool[0]);
        objectPool.RemoveAt(0);

        itemIndex.Add(itemIndex[itemIndex.Count - 1] + 1);
        itemIndex.RemoveAt(0);

        // preContentPos follows the content by one tile width so the next swap is measured from
        // the new spot.
        preContentPos.Set(preContentPos.x - itemWidth, preContentPos.y, preContentPos.z);

        //ObjectSetting -> SetPosition, SetName, SetItemValue
        int idx = objectPool.Count - 1;
        itemSetting(objectPool[idx], itemIndex[idx]);
    }

    void TailToHead()
    {
        // Stops when the head tile already shows item 0.
        if (0 >= itemIndex[0])
            return;

        objectPool.Insert(0, objectPool[objectPool.Count - 1]);
        objectPool.RemoveAt(objectPool.Count - 1);

        itemIndex.Insert(0, itemIndex[0] - 1);
        itemIndex.RemoveAt(itemIndex.Count - 1);

        preContentPos.Set(preContentPos.x + itemWidth, preContentPos.y, preContentPos.z);

        itemSetting(objectPool[0], itemIndex[0]);
    }

    void itemSetting(RectTransform _item, int _index)
    {
        itemSetPosition(_item, _index);
        itemSetName(_item, _index);
        SetItem(_item, _index);
    }

    void itemSetPosition(RectTransform _item, int _index)
    {
        // Tiles run left to right, one tile width per index, from the content's left half-width.
        // For example, with 1000-unit content and 200-unit tiles, index 0 sits at x -400 and index
        // 4 at x 400.
        float halfContentWidth = contentRect.rect.width * 0.5f;
        float itemsBeforeWidth = itemWidth * _index;
        float halfItemWidth = itemWidth * 0.5f;
        float _posX = halfContentWidth - (itemsBeforeWidth + halfItemWidth);
        _item.localPosition = new Vector3(-_posX, _item.localPosition.y, _item.localPosition.z);
    }

    void itemSetName(RectTransform _item, int _index)
    {
        _item.name = string.Format("item_{0}", _index);
    }

    void SetItem(RectTransform _item, int _index)
    {
        // Tiles past the end of the list are cleared.
        if (_index > list.Count - 1)
            _item.GetComponent<BlockShopItemFrame>().Clear();
        else
            _item.GetComponent<BlockShopItemFrame>().SetData(list[_index]);
    }

    void OnEnable()
    {
        if (_inputPrefDataList.Count == 0)
            return;

        init(_inputPrefDataList);

    }

    /// <summary>
    /// Appends to the stored list without redrawing. InitForToDrop or re-enabling the view is
    /// needed for the new items to appear.
    /// </summary>
    public void AddData(List<PrefData> addedData)
    {
        for (int i = 0; i < addedData.Count; i++)
        {
            _inputPrefDataList.Add(addedData[i]);
        }
    }

    /// <summary>
    /// Replaces the stored list with a copy of the caller's entries, so later changes to their list
    /// do not reach the view.
    /// </summary>
    public void SetData(List<PrefData> currData)
    {
        _inputPrefDataList.Clear();
        for (int i = 0; i < currData.Count; i++)
        {
            _inputPrefDataList.Add(currData[i]);
        }
    }

    public void InitForToDrop()
    {
        init(_inputPrefDataList);
    }

    void Update()
    {
        onMovedCheck();
    }
}
