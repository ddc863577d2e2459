/*
 * Shows a vertical list of ChallengeMission entries with a small, fixed pool of row objects that
 * are recycled as the content scrolls. The caller stores data with SetData, then builds the view
 * with Init or by enabling the object. init sizes the content, creates or reuses the pool and
 * fills every row. After that, Update compares the content position with preContentPos each frame.
 * When the content has moved more than half a row, one row object moves from one end of the pool
 * to the other and is refilled with the next or previous list entry. objectPool and itemIndex stay
 * parallel: objectPool[i] shows list[itemIndex[i]].
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
[RequireComponent(typeof(RectTransform), typeof(ScrollRect), typeof(CanvasRenderer))]
public class ChallengeMissionScrollView : MonoBehaviour
{
    List<int> itemIndex = new List<int>();
    List<RectTransform> objectPool = new List<RectTransform>();
    List<ChallengeMission> list = new List<ChallengeMission>();
    public List<ChallengeMission> temp = new List<ChallengeMission>();

    public GameObject itemPrefab;
    public RectTransform contentRect;
    Vector3 preContentPos;

    /// <summary>
    /// These cached sizes use 0 to mean "not yet measured", so a real size of 0 is measured again
    /// on each access.
    /// </summary>
    float itemHalfH { get { if(_itemHalfH == 0) _itemHalfH = itemPrefab.GetComponent<RectTransform>().rect.height * 0.5f; return _itemHalfH; } }
    float itemHeight { get { if(_itemHeight == 0) _itemHeight = itemPrefab.GetComponent<RectTransform>().rect.height; return _itemHeight; } }
    RectTransform headObject { get { return (objectPool.Count != 0) ? objectPool[0] : null; } }
    RectTransform tailObject { get { return (objectPool.Count != 0) ? objectPool[objectPool.Count - 1] : null; } }
    RectTransform mRect { get { if(_mRect == null) _mRect = GetComponent<RectTransform>(); return _mRect; } }
    ScrollRect mScrollRect { get { if(_mScrollRect == null) _mScrollRect = GetComponent<ScrollRect>(); return _mScrollRect; } }
    float halfH { get { if(_halfH == 0) _halfH = mRect.rect.height * 0.5f; return _halfH; } }
    float _itemHalfH, _itemHeight;
    int showCount;
    RectTransform _mRect;
    ScrollRect _mScrollRect;
    float _halfH;

    //Index Normalized : 2/12
    float indexNormalized(int _index)
    {
        return (float)_index / list.Count;
    }

    void init(List<ChallengeMission> _list)
    {
        //prefab의 ScrollView Rect를 활용하여 할당
        list = _list;
        RectTransform itemRect = new RectTransform();
        if(itemPrefab.GetComponent<RectTransform>())
            itemRect = itemPrefab.GetComponent<RectTransform>();
        else
        {
            D.Log("Error : 아이템에 RectTransform 없음!");
            return;
        }

        //height : viewport * 2 ... 화면에 딱맞게 하면 : 스크롤중에 양쪽 끝에 공백이 보일수있음으로 더해준다 
        showCount = Mathf.RoundToInt(mRect.rect.height / itemRect.rect.height) + 4;
        // 리스트의 높이를 할당
        int rowCount = list.Count;
        // The content is never shorter than one screenful. With 3 missions and the example above,
        // it stays 6 rows tall so the viewport is filled.
        if(list.Count < showCount - 4)
            rowCount = showCount - 4;
        contentRect.sizeDelta = new Vector2(itemRect.rect.width, itemRect.rect.height * rowCount);

        // The view scrolls to the top before the reference position is taken, so recycling starts
        // from row 0.
        mScrollRect.verticalNormalizedPosition = 1;
        preContentPos = new Vector3(contentRect.localPosition.x, contentRect.localPosition.y + mRect.rect.height * 0.5f, contentRect.localPosition.z);

        //최대 item index를 정의
        itemIndex.Clear();
        for(int i = 0; i < showCount; i++)
            itemIndex.Add(i);

        //최대 item index만큼 prefab을 복제, 위치할당, 내용값을 할당)
        //object pool을 복제

        if(objectPool.Count == 0)
        {
            GameObject go;
            RectTransform rect;
            for(int i = 0; i < showCount; i++)
            {
                go = Instantiate(itemPrefab);
                rect = go.GetComponent<RectTransform>();
                rect.name = string.Format("item_{0}", itemIndex[i]);
                // SetParent keeps the world transform by default, so local position and scale are
                // reset afterwards to undo any scaling from the parent.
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
            for(int i = 0; i < showCount; i++)
            {
                // A pool that already exists is reused, not rebuilt. allItemReset below then
                // places, renames and refills every pooled row.
                rect = contentRect.transform.GetChild(i).GetComponent<RectTransform>();
                rect.name = string.Format("item_{0}", itemIndex[i]);
                itemSetPosition(objectPool[i], itemIndex[i]);
            }
        }
        //모든 오브젝트 리셋 (위치, 이름, 값)
        allItemReset();
    }

    void allItemReset()
    {
        for(int i = 0; i < showCount; i++)
            itemSetting(objectPool[i], itemIndex[i]);
    }

    void onMovedCheck()
    {
        //item height 만큼 이동했으면, item 재배치
        if(list.Count <= 0)
            return;

        // A swap happens only after half a row of travel. Each swap moves preContentPos by a full
        // row, so the next swap needs a fresh half-row of movement.
        if(contentRect.localPosition.y > preContentPos.y + itemHalfH)
            HeadToTail();
        else if(contentRect.localPosition.y < preContentPos.y - itemHalfH)
            TailToHead();
    }

    //맨앞의 오브젝트를 맨뒤로
    void HeadToTail()
    {
        // Stops once the last pooled row already shows the final list entry. For example, with 20
        // missions the last index can reach 19 but not 20.
        if(list.Count <= itemIndex[itemIndex.Count - 1] + 1)
            return;

        objectPool.Add(objectPool[0]);
        objectPool.RemoveAt(0);

        itemIndex.Add(itemIndex[itemIndex.Count - 1] + 1);
        itemIndex.RemoveAt(0);

        preContentPos.Set(preContentPos.x, preContentPos.y + itemHeight, preContentPos.z);

        //ObjectSetting -> SetPosition, SetName, SetItemValue
        int idx = objectPool.Count - 1;
        itemSetting(objectPool[idx], itemIndex[idx]);
    }

    void TailToHead()
    {
        // Stops when the top pooled row already shows entry 0.
        if(0 >= itemIndex[0])
            return;

        objectPool.Insert(0, objectPool[objectPool.Count - 1]);
        objectPool.RemoveAt(objectPool.Count - 1);

        itemIndex.Insert(0, itemIndex[0] - 1);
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

    void itemSetPosition(RectTransform _item, int _index)
    {
        // Rows step down by one row height per index from the content's top half-height. For
        // example, with 1000-unit content and 100-unit rows, index 0 is placed at 450 and index 3
        // at 150.
        float originalContentY = contentRect.rect.height * 0.5f;
        float rowsAboveHeight = itemHeight * _index;
        float halfItemHeight = itemHeight * 0.5f;
        float _posY = originalContentY - (rowsAboveHeight + halfItemHeight);
        _item.localPosition = new Vector3(_item.localPosition.x, _posY, _item.localPosition.z);
    }

    void itemSetName(RectTransform _item, int _index)
    {
        _item.name = string.Format("item_{0}", _index);
    }

    void SetItem(RectTransform _item, int _index)
    {
        // Pool rows past the end of the list, which happen when the list is shorter than the pool,
        // are hidden.
        if(_index > list.Count - 1)
            _item.GetComponent<ChallengeItemFrame>().Clear();
        else
            _item.GetComponent<ChallengeItemFrame>().SetData(list[_index], _index);
    }

    /// <summary>
    /// Re-enabling the view rebuilds it from the last stored data, so it reopens at the top.
    /// </summary>
    void OnEnable()
    {
        if(temp.Count == 0)
            return;
        
        init(temp);
    }

    /// <summary>
    /// Copies the entries into temp so later changes to the caller's list do not affect the view.
    /// It does not redraw anything; Init or OnEnable must follow.
    /// </summary>
    public void SetData(List<ChallengeMission> currData)
    {
        temp.Clear();
        for(int i = 0; i < currData.Count; i++)
        {
            temp.Add(currData[i]);
        }
    }

    public void Init()
    {
        init(temp);
    }

    void Update()
    {
        onMovedCheck();
    }
}
