/*
 * Shows a paged list of user-made maps for one category. It copies the given map list, turns on
 * the title object that matches the category, and fills a fixed set of list frames found under a
 * parent object. Paging is done by Utility, which writes the current page's slice into
 * _currPageMapDataList and calls back so the frames and the page label can be refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserLevelElseUICtrl : MonoBehaviour 
{
    /// <summary>
    /// Values start at 6, so HARD is 6 and BEST is 12. Title indexes are the value minus 6, so
    /// DAILY (9) shows title 3.
    /// </summary>
    public enum CURRCATEGORY {HARD = 6, NORMAL, EASY, DAILY, HOTISSUE, HELP, BEST};

    public GameObject _go;
    public GameObject _listBoxParent;
    public UnityEngine.UI.Text _currPageText;

    private CURRCATEGORY _currCategory;    

    private List<MapListBoxFrame> _frameList = new List<MapListBoxFrame>();

    private List<UserMapData> _orgMapdataList = new List<UserMapData>();
    private List<UserMapData> _currPageMapDataList = new List<UserMapData>();

    public List<GameObject> _titleList; //동적으로 데이터

    private int _currPage;

    /// <summary>
    /// Requests the list for the stored category, then shows the list that UserDataCtrl holds once
    /// the reply arrives.
    /// </summary>
    public void Show()
    {
        ServerRequest._instance.requestUserMapList((int)_currCategory, null, (obj) =>
        {
            Show(UserDataCtrl.Instance.GetUserMapList(), (int)_currCategory);
        });
    }

    public void Show(List<UserMapData> mapDataList, int category)
    {
        BGMCtrl.Instance.SetCrainOpenSound();

        // The list is copied, so later changes to the caller's list do not affect paging.
        _orgMapdataList.Clear();

        for( int i = 0 ; i < mapDataList.Count; ++i )
        {
            _orgMapdataList.Add( mapDataList[i] );
        }

        for( int i = 0 ; i < _titleList.Count; ++i )
        {
            if( i == (category - (int)CURRCATEGORY.HARD )) //first index : 6
                _titleList[i].SetActive( true );    
            else
                _titleList[i].SetActive( false );    
        }

        _currCategory = (CURRCATEGORY)category;

        _go.SetActive(true);

        // Frames are gathered from the parent's children only on the first Show and reused after
        // that.
        if( _frameList.Count < 1)
        {
            MapListBoxFrame[] boxes = _listBoxParent.GetComponentsInChildren<MapListBoxFrame>();

            foreach( var box in boxes)
                _frameList.Add( box );
        }
            
        SetDefaultPage();
    }

    public void Hide()
    {
        _go.SetActive(false);
    }

    /// <summary>
    /// Frames beyond the page's item count are reset with Init, so a short last page leaves no old
    /// entries showing.
    /// </summary>
    private void SetData()
    {
        int index = 0;
        for(; index < _currPageMapDataList.Count; ++index)
        {
            _frameList[index].SetData( _currPageMapDataList[index] );
        }

        for(;index < _frameList.Count; ++index)
        {
            _frameList[index].Init();
        }
    }

    private void SetDefaultPage()
    {
        _currPage = 1;
        SetCurrPage( _currPage );
    }

    public void NextPage()
    {
        // Page bounds and the advance are left to Utility, which gets _currPage by ref along with
        // SetCurrPage as its callback.
        Utility.Instance.CalculateUserMapPageMaxCount( ref _currPage, _orgMapdataList.Count ,SetCurrPage);
    }
    
    public void PrevPage()
    {
        // Page 1 is the lowest; going back from it does nothing.
        if(_currPage == 1)
            return;

        _currPage--;

        SetCurrPage( _currPage );
    }

    public void SetCurrPage(int currPage)
    {
        Utility.Instance.CalculateCurrPage<UserMapData>( 
                                                currPage, 
                                                ref _orgMapdataList, 
                                                ref _currPageMapDataList, 
        (destPage) =>
        {
            SetData();
            // The label shows the _currPage field, not the currPage argument, followed by the page
            // number the callback passes.
            _currPageText.text = string.Format("{0}/{1}", _currPage, destPage);    
        });
    }
}
