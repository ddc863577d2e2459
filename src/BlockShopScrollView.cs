using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Horizontal list that keeps only showCount slot objects and reuses them as the content scrolls,
/// instead of creating one object per item.
/// </summary>
[RequireComponent ( typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer) )]
[RequireComponent ( typeof(Mask), typeof(Image) )]
public class BlockShopScrollView : MonoBehaviour
{
    public GameObject thisGO;
    public GameObject itemPrefab; //아이템 프리팹
    public RectTransform contentRect; //컨텐츠 rect
    private Vector3 preContentPos; //이전 content포지션
    private float _itemHalfW = 0;
    private float _itemWidth = 0;

    float itemHalfW
    {
        get
        {
            // A cached 0 means not read yet, so a prefab that is 0 wide is read again on every
            // call.
            if (_itemHalfW == 0)
            {
                _itemHalfW = itemPrefab.GetComponent<RectTransform>().rect.width * 0.5f;
            }
            return _itemHalfW;
        }
    }

    float itemWidth
    {
        get
        {
            if (_itemWidth == 0)
            {
                _itemWidth = itemPrefab.GetComponent<RectTransform>().rect.width;
            }
            return _itemWidth;
        }
    }

    RectTransform _mRect;
    ScrollRect _mScrollRect;

    //뷰에 보일 아이템 개수
    int showCount;

    //아이템 인덱스 리스트
    List<int> itemIndex = new List<int>();

    //오브젝트 풀 리스트
    List<RectTransform> objectPool = new List<RectTransform>();

    RectTransform headObject
    {
        get
        {
            return objectPool.Count == 0 ? null : objectPool[0];
        }
    }

    RectTransform tailObject
    {
        get
        {
            return objectPool.Count == 0 ? null : objectPool[objectPool.Count - 1];
        }
    }

    float halfW
    {
        get
        {
            if (_halfW == 0)
                _halfW = mRect.rect.width * 0.5f;
            return _halfW;
        }
    }

    RectTransform mRect
    {
        get
        {
            if (_mRect == null)
                _mRect = GetComponent<RectTransform>();
            return _mRect;
        }
    }

    ScrollRect mScrollRect
    {
        get
        {
            if (_mScrollRect == null)
                _mScrollRect = GetComponent<ScrollRect>();
            return _mScrollRect;
        }
    }

    float _halfW = 0;

    List<PrefData> list = new List<PrefData>();
    //아이템 리스트
    public List<PrefData> _inputPrefDataList = new List<PrefData>();

    float indexNormalized(int _index)
    {
        return (float)_index / this.list.Count;
    }

    //스크롤뷰 초기화
    void init(List<PrefData> _list)
    {
        //리스트 생성
        list = _list;

        //itemsize 조정
        RectTransform itemSize = new RectTransform();
        if (itemPrefab.GetComponent<RectTransform>())
        {
            itemSize = itemPrefab.GetComponent<RectTransform>();
        }
        else
        {
            D.Log("Error : 아이템에 RectTransform 없음!");
            return;
        }
        //뷰에 보일 아이템 수 계산
        //2개 여유로 계산
        showCount = Mathf.RoundToInt(mRect.rect.width / itemSize.rect.width) + 2;
        int len = this.list.Count;
        // The content is at least as wide as the view's worth of items, so short lists still fill
        // the view.
        if (list.Count < (showCount - 2))
            len = showCount - 2;

        contentRect.sizeDelta = new Vector2(itemSize.rect.width * len, itemSize.rect.height);
        //시작 위치 조정
        mScrollRect.horizontalNormalizedPosition = 0.0f;
        preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y, contentRect.localPosition.z);

        itemIndex.Clear();

        //뷰에 보일 아이템 index리스트 생성
        for (int i = 0; i < showCount; i++)
        {
            itemIndex.Add(i);
        }

        if (this.objectPool.Count == 0) //최초 오브젝트 생성 및 초기 위치 잡기
        {
            for (int i = 0; i < showCount; i++)
            {
                //아이템 생성
                GameObject go = GameObject.Instantiate(itemPrefab);

                RectTransform item = go.GetComponent<RectTransform>();
                item.name = string.Format("item_{0}", itemIndex[i]);
                item.transform.SetParent(contentRect.transform);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;

                //오브젝트 풀에 넣기
                objectPool.Add(item);
                //포지션 잡기
                itemSetPosition(objectPool[i], itemIndex[i]);
            }
        }
        else
        { 
            // On reuse, the pooled slots are taken to be the first showCount children of
            // contentRect. showCount must not have grown since the pool was built.
            for (int i = 0; i < showCount; i++)
            {
                RectTransform item = contentRect.GetChild(i).GetComponent<RectTransform>();
                item.name = string.Format("item_{0}", itemIndex[i]);

                //포지션 잡기
                itemSetPosition(objectPool[i], itemIndex[i]);
            }
        }

        allItemReset();
    }

    public void SetItemListEndPosition()
    {
        mScrollRect.horizontalNormalizedPosition = 1.0f;
    }

    //전체 세팅
    void allItemReset()
    {
        for (int i = 0; i < showCount; i++)
        {
            itemSetting(objectPool[i], itemIndex[i]);
        }
    }

    //아이템 리스트 움직임 체크 
    void onMovedCheck()
    {
        //아이템이 없으면 패스
        if (list.Count <= 0)
            return;
        
        // Moving more than half an item either way swaps a slot. The saved position then shifts one
        // item width so the next swap needs another full item of movement.
        if (contentRect.localPosition.x > preContentPos.x + itemHalfW) //right to left
        {
            TailToHead ();
        }
        else if (contentRect.localPosition.x < preContentPos.x - itemHalfW) //left to right
        {
            HeadToTail();
        }
    }

    void HeadToTail()
    {
        // Stops when the last index in view is the last list item, so slots never hold indexes
        // past the list.
        if (list.Count <= (itemIndex[itemIndex.Count - 1] + 1)) //리스트 마지막이면 패스
        {
            return;
        }

        //1. 오브젝트 리스트 순서 변경 ( 앞에걸 뒤로 )
        objectPool.Add(objectPool[0]);
        objectPool.RemoveAt(0);

        //2. 인덱스 리스트 변경
        itemIndex.Add(itemIndex[itemIndex.Count-1] + 1);
        itemIndex.RemoveAt(0);

        //3. preContentPos 변경
        this.preContentPos.Set(preContentPos.x - itemWidth, preContentPos.y, preContentPos.z);//이전위치 갱신

        //4. 아이템 세팅
        int lastIndex = objectPool.Count - 1; //새 맨 뒤 오브젝트
        itemSetting(objectPool[lastIndex], itemIndex[lastIndex]);
    }

    void TailToHead()
    {
        if (0 >= itemIndex[0]) //리스트 처음이면 패스
        {
            return;
        }

        //1. 오브젝트 리스트 순서 변경 ( 뒤에걸 앞으로 )
        objectPool.Insert(0, objectPool[objectPool.Count - 1]);
        objectPool.RemoveAt(objectPool.Count - 1);

        //2. 인덱스 리스트 변경
        this.itemIndex.Insert(0, this.itemIndex[0] - 1);
        this.itemIndex.RemoveAt(this.itemIndex.Count - 1);

        //3. preContentPos 변경
        this.preContentPos.Set(this.preContentPos.x + this.itemWidth, this.preContentPos.y, preContentPos.z);//이전위치 갱신

        //4. 아이템 세팅
        this.itemSetting(this.objectPool[0], this.itemIndex[0]);
    }

    //아이텝 포지션, 이름, 아이템 세팅
    void itemSetting(RectTransform _item, int _index)
    {
        itemSetPosition(_item, _index);
        itemSetName(_item, _index);
        SetItem(_item, _index);
    }

    //아이템 포지션 세팅
    void itemSetPosition(RectTransform _item, int _index)
    {
        float halfContentWidth = contentRect.rect.width * 0.5f;//벽 간의 반
        // Places an item's centre at index × width from the content's left edge, measured from the
        // centre of the content. With content 1380 wide and items 138 wide, index 0 is at -621.
        float itemPos = itemWidth * _index;
        float halfItemWidth = itemWidth * 0.5f;
		float setting =(halfContentWidth - (itemPos + halfItemWidth));
		_item.localPosition =  new Vector3(-setting, _item.localPosition.y, _item.localPosition.z);
    }

    //아이템 이름 세팅
    void itemSetName(RectTransform _item, int _index)
    {
       _item.name = string.Format("item_{0}", _index);
    }

    //아이템 세팅
    void SetItem(RectTransform _item, int _index)
    {
        //오브젝트 풀링이 오브젝트 리스트 길이보다 길어질경우
        if (_index > list.Count - 1)
        {
            _item.GetComponent<BlockShopItemFrame>().Clear();
        }
        else
        {
            _item.GetComponent<BlockShopItemFrame>().SetData(list[_index]);
        }
    }

    #region MonoBehaviour Func.
    /// <summary>
    /// Rebuilds the view each time it is enabled, but only when data has been given. An empty list
    /// keeps the previous layout.
    /// </summary>
    void OnEnable()
    {
        if (this._inputPrefDataList.Count == 0)
        {
            return;
        }
        init(this._inputPrefDataList);
    }

    /// <summary>
    /// Appends to the current data without rebuilding. Call InitForToDrop or re-enable the view to
    /// show the new items.
    /// </summary>
    public void AddData(List<PrefData> addedData)
    {
        for (int i = 0; i < addedData.Count; i++)
        {
            _inputPrefDataList.Add(addedData[i]);
        }
    }
    

    public void SetData(List<PrefData> currData)
    {
        _inputPrefDataList.Clear();

        for (int i = 0; i < currData.Count; i++)
        {
            this._inputPrefDataList.Add(currData[i]);
        }
    }

    public void InitForToDrop()
    {
        init(this._inputPrefDataList);
    }

    void Update()
    {
        onMovedCheck ();
    }




    #endregion
}
