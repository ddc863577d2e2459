/*
 * Builds level objects from CustomLevelData. CreatePlatform takes each platform from PlatformPool,
 * or instantiates and pushes it, and parents it under _platformParent. Each starts 10 units above
 * its target with physics and colliders off, and its target position is recorded in _orgPos.
 * StartBlockCreateSyquence then tweens the objects down, snaps them into place, turns physics back
 * on and calls back. Previews use a separate pool, a caller-given parent and layer, and no drop.
 * Clearing deactivates the children under either parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelCreater : MonoBehaviour
{
    private static LevelCreater _instance;
    public static LevelCreater Instance
    {
        get
        {
            if(_instance == null)
            {
                return _instance = FindObjectOfType(typeof(LevelCreater)) as LevelCreater;
            }

            return _instance;
        }
    }

    public UserCustomLevelData _userCustomLevelData;
    public CustomLevelData _levelData;       
    public GameObject _platformParent;
    private GameObject _previewObjParent;
    
    /// <summary>
    /// _orgPos and _createdPlatform are filled together, so index i in both refers to the same
    /// object; the drop sequence depends on that.
    /// </summary>
    private List<Vector3> _orgPos = new List<Vector3>();
    private List<Transform> _createdPlatform = new List<Transform>();
    private List<Transform> _createdCharacter = new List<Transform>();
    public void CreateLevel(UserCustomLevelData submitLevelData)
    {
        // On null level data or a null platform parent it logs and returns before anything is
        // built.
        _userCustomLevelData = submitLevelData;
        
        if(_userCustomLevelData == null)
        {
            D.Log("Fail Load UserCustomLevelData");
            return;
        }

        _levelData = _userCustomLevelData._levelData;

        if(_platformParent == null)
        {
            D.Log("platform Parents is null");
            return;
        }

        CreatePlatform(_levelData);
    }


    public void CreateLevel(UserCustomLevelData submitLevelData, ref SpriteRenderer spriteRenderer)
    {
        _userCustomLevelData = submitLevelData;
        
        if(_userCustomLevelData == null)
        {
            D.Log("Fail Load UserCustomLevelData");
            return;
        }

        _levelData = _userCustomLevelData._levelData;
        
        if(_platformParent == null)
        {
            D.Log("platform Parents is null");
            return;
        }
        // The background sprite is set before the platforms are placed.
        spriteRenderer.sprite = CreateBG(_levelData);
        CreatePlatform(_levelData);
        
    }

    private bool IsProp(int index)
    {
        // Any index above 50000 counts as a prop: 50001 is a prop, 50000 is not.
        if(index > 50000)
        {
            return true;
        }

        return false;
    }

    //============================================================================

    public Sprite CreateBG(CustomLevelData levelData)
    {   
        // BgIndex must match a background, since the result's Sprite is read without a null check.
        PrefData prefData = PrefResources.Instance.FindMatchedBG(levelData.BgIndex);
        return prefData.Sprite;
    }


    //============================================================================

    public void CreatePlatform(CustomLevelData levelData)
    {        
        // Stops any running drop first so it can't act on the lists being refilled; rigidList and
        // colList are cleared only here.
        StopCoroutine("BlockCreateSyquence");

        _orgPos.Clear();
        _createdPlatform.Clear();
        _createdCharacter.Clear();
        rigidList.Clear();
        colList.Clear();

        for(int i = 0; i < levelData.PlatformList.Count; ++i)
        {
            LevelObjData data = levelData.PlatformList[i];
            PrefData prefData = PrefResources.Instance.FindMatchedPlatform(data._index);

            if(prefData == null)
            {
                D.Log("Index " + i + "th prefData is null, name is " + data._name);
                // Returning here leaves the platforms before index i already placed, and the rest
                // of the list is not built.
                return;
            }

            // The fix is written into the level data itself, so a scale of 0 becomes 1 in the
            // caller's data as well.
            if(data._xScale <= 0)
            {
                data._xScale = 1f;
            }

            if(data._yScale <= 0)
            {
                data._yScale = 1f;
            }

            // Reuses a pooled object of the same index when one is available; otherwise it
            // instantiates the prefab and registers the new object with the pool.
            GameObject createdObj = PlatformPool.Instance.Pop(data._index);
            PrefData createdObjPrefData = null;

            if(createdObj == null )
            {
                createdObjPrefData = Instantiate(prefData);
                createdObj = createdObjPrefData.gameObject;
                PlatformPool.Instance.Push(ref createdObj);
            }
            else
            {
                createdObjPrefData = createdObj.GetComponent<PrefData>();
            }

            ////생성시 잠시 멈추게 한다..
            Rigidbody2D[] rigidbodies = createdObjPrefData.GetComponentsInChildren<Rigidbody2D>();
            // Every body gathered so far is made kinematic and stays so until the drop sequence
            // ends, keeping the drop from being disturbed by physics.
            if(rigidbodies.Length > 0)
            {                
                for(int j = 0; j < rigidbodies.Length; ++j)
                {
                    rigidList.Add(rigidbodies[j]);
                }

                for(int j = 0; j < rigidList.Count; ++j)
                {
                    rigidList[j].isKinematic = true;
                }
            }
            
            
            // Colliders are disabled the same way and re-enabled at the end of the drop.
            Collider2D[] colliders = createdObjPrefData.GetComponentsInChildren<Collider2D>();
            if(colliders.Length > 0)
            {
                for(int j = 0; j < colliders.Length; ++j)
                {
                    colList.Add(colliders[j]);
                }

                for(int j = 0; j < colList.Count; ++j)
                {
                    colList[j].enabled = false;
                }
            }

            //배칭...
            if(IsProp(createdObjPrefData.Index))
            {
                createdObjPrefData.GetComponent<PropBehaviour>().IsBatching = true;
            }

            //좌표세팅...
            Transform createdTransform = createdObjPrefData.GetComponent<Transform>();
            createdTransform.parent = _platformParent.transform;

            // z is clamped to at least 2: a stored z of 0.5 is placed at 2.
            float zIndex = data._zPos;
            if(zIndex < 2f)
            {
                zIndex = 2f;
            }
            _orgPos.Add(new Vector3(data._xPos, data._yPos, zIndex));
            // The object starts 10 units above its target: yPos 3 starts at 13, and _orgPos keeps
            // 3 for the drop.
            createdTransform.localPosition = new Vector3(data._xPos, data._yPos + 10f, zIndex);
            createdTransform.localScale = new Vector2(data._xScale, data._yScale);
            createdTransform.localEulerAngles = new Vector3(0, 0, data._zRotation);
            _createdPlatform.Add(createdTransform);
        }
    }

    public void StartBlockCreateSyquence(System.Action complete)
    {
        // CreatePlatform must run first, since the sequence reads the lists it filled.
        _complete = complete;
        StartCoroutine("BlockCreateSyquence");
    }

    public void StopSyquence()
    {
        StopCoroutine("BlockCreateSyquence");
    }   

    private System.Action _complete;
    
    IEnumerator BlockCreateSyquence()
    {
        // Tween starts are spaced by 0.01 s and time grows by the same amount, so with 20
        // platforms the final wait is 0.5 + 0.2 = 0.7 s after the last start.
        float time = 0;
        for(int i = 0; i < _createdPlatform.Count; ++i)
        {
            iTween.MoveTo(_createdPlatform[i].gameObject, iTween.Hash("easetype", iTween.EaseType.linear, "y", _orgPos[i].y, "time", 0.5f));
            yield return new WaitForSeconds(0.01f);
            time += 0.01f;
        }

        yield return new WaitForSeconds(0.5f + time);

        
        // Writing localPosition directly puts each object exactly at its stored position, whatever
        // the tween left.
        for(int i = 0; i < _createdPlatform.Count; ++i)
        {
            _createdPlatform[i].localPosition = _orgPos[i];
        }

        // Physics and colliders come back only after every object is in place, and then the
        // caller's callback runs.
        for(int i = 0; i < rigidList.Count; ++i)
        {
            rigidList[i].isKinematic = false;
        }

        for(int i = 0; i < colList.Count; ++i)
        {
            colList[i].enabled = true;
        }

        if(_complete != null)
        {
            _complete();
        }

        // Escape handling is re-allowed only after the whole sequence, including the callback.
        GameManager.Instance.offBackEvent = false;
    }    
    //============================================================================
   
    List<Rigidbody2D> rigidList = new List<Rigidbody2D>();
    List<Collider2D> colList = new List<Collider2D>();
   

    public List<GameObject> CreateDummy(CustomLevelData levelData)
    {
        // Nothing is instantiated; the list holds the objects returned by the lookups, and one
        // failed lookup discards the whole list and returns null.
        List<GameObject> dummys = new List<GameObject>();
        for(int i = 0; i < levelData.PropList.Count; ++i)
        {
            LevelObjData data = levelData.PropList[i];
            GameObject dummy = PrefResources.Instance.FindMatchedDummy(data._index);

            if(dummy == null)
            {
                D.Log("Index " + i + "th dummyData is null, name is " + data._name);
                return null;
            }     
            dummys.Add(dummy);    
        }

        return dummys;
    }

    //============================================================================
    public void CreateTestLevel(CustomLevelData testLevelData)
    {        
        // Builds like CreateLevel but without a background and without storing user level data.
        _levelData = testLevelData;
                
        if(_levelData == null)
        {
            D.Log("Fail Load TestLevelData");
            return;
        }

        if(_platformParent == null)
        {
            D.Log("platform Parents is null");
            return;
        }

        CreatePlatform(_levelData);
    }

    //============================================================================
    public void CreatePreviewLevel(GameObject parent, CustomLevelData previewLevelData, ref Image bgImage)
    {
        // Uses the PREV_OR_SHOWITEM layer when the caller gives none.
        CreatePreviewLevel(parent, previewLevelData, (int)E_CUSTOM_LAYER.PREV_OR_SHOWITEM, ref bgImage);
    }

    public void CreatePreviewLevel(GameObject parent, CustomLevelData previewLevelData, int layer, ref Image bgImage)
    {
        // The parent is kept so ClearPreviewLevel can later deactivate what was built under it.
        _previewObjParent = parent;
        _levelData = previewLevelData;
                
        if( _levelData == null)
        {
            D.Log("Fail Load PreviewLevelData");
            return;
        }

        if(_previewObjParent == null)
        {
            D.Log("platform Parents is null");
            return;
        }
        
        bgImage.sprite = CreateBG(_levelData);
        CreatePreviewPlatform(_previewObjParent, _levelData, layer);
    }

    private void CreatePreviewPlatform(GameObject parent, CustomLevelData previewLevelData, int layer)
    {
        for(int i = 0; i < previewLevelData.PlatformList.Count; ++i)
        {
            LevelObjData data = previewLevelData.PlatformList[i];
            PrefData prefData = PrefResources.Instance.FindMatchedPlatform(data._index);

            if(prefData == null)
            {
                D.Log("Index " + i + "th prefData is null, name is " + data._name);
                return;
            }

            // Previews draw from PreviewPlatformPool, so building a preview does not take objects
            // from the play pool.
            GameObject createdObj = PreviewPlatformPool.Instance.Pop(data._index);
            PrefData createdObjPrefData = null;

            if(createdObj == null )
            {
                createdObjPrefData = Instantiate(prefData);
                createdObj = createdObjPrefData.gameObject;
                PreviewPlatformPool.Instance.Push(ref createdObj);
            }
            else
            {
                createdObjPrefData = createdObj.GetComponent<PrefData>();
            }


            if(IsProp(createdObjPrefData.Index))
            {
                createdObjPrefData.GetComponent<PropBehaviour>().IsBatching = true;
            }
            
            // Only the root and its direct children get the layer; deeper descendants keep their
            // own.
            createdObjPrefData.gameObject.layer = layer;
            for(int j = 0; j < createdObjPrefData.transform.GetChildCount(); ++j)
            {
                createdObjPrefData.transform.GetChild(j).gameObject.layer = layer;
            }

            // Only a Rigidbody2D on the root is made kinematic, and colliders are left enabled.
            Rigidbody2D rootRigidbody = createdObjPrefData.GetComponent<Rigidbody2D>();
            if(rootRigidbody != null)
            {
                rootRigidbody.isKinematic = true;
            }


            if(data._xScale <= 0)
            {
                data._xScale = 1f;
            }

            if(data._yScale <= 0)
            {
                data._yScale = 1f;
            }

            Transform createdTransform = createdObjPrefData.GetComponent<Transform>();
            createdTransform.parent = parent.transform;

            // Positions are used as stored, with no z clamp and no drop offset.
            createdTransform.localPosition = new Vector3(data._xPos, data._yPos, data._zPos);
            createdTransform.localScale = new Vector2(data._xScale, data._yScale);
            createdTransform.localEulerAngles = new Vector3(0, 0, data._zRotation);
        }
    }

    public int FindCharacterCount(CustomLevelData customLevelData)
    {
        // Counts entries in both the platform and prop lists whose index matches a character, so
        // each matching entry adds one.
        int characterCount = 0;
        for(int i = 0; i < customLevelData.PlatformList.Count; ++i)
        {
            PrefData prefData = PrefResources.Instance.FIndMatchedCharacter(customLevelData.PlatformList[i]._index);
            if(prefData != null)
            {
                ++characterCount;
            }
        }
        
        for(int i = 0; i < customLevelData.PropList.Count; ++i)
        {
            PrefData prefData = PrefResources.Instance.FIndMatchedCharacter(customLevelData.PropList[i]._index);
            if(prefData != null)
            {
                ++characterCount;
            }
        }

        return characterCount;
    }

    //============================================================================    
    public void OnOffPlatformCollider(bool isOn)
    {
        // GetComponentsInChildren skips inactive objects by default, so platforms already
        // deactivated by ClearLevel are not changed.
        for(int i = 0; i < _platformParent.transform.childCount; ++i)
        {
            Rigidbody2D[] rigidbodies = _platformParent.transform.GetChild(i).GetComponentsInChildren<Rigidbody2D>();
            if(rigidbodies != null)
            {
                foreach(Rigidbody2D ri in rigidbodies)
                {
                    ri.isKinematic = !isOn;
                }
            }

            Collider2D[] colliders = _platformParent.transform.GetChild(i).GetComponentsInChildren<Collider2D>();
            if(colliders != null)
            {
                foreach(Collider2D ci in colliders)
                {
                    ci.enabled = isOn;
                }
            }
        }
    }

    //============================================================================

    public void ClearLevel() 
    {
        // Objects are only deactivated, not destroyed, so they stay under the parent where the
        // pools can hand them out again.
        BombEffectPool.Instance.AllDeactiveBombEffect();

        for(int i = 0; i < _platformParent.transform.childCount; ++i)
        {
            _platformParent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void ClearPreviewLevel()
    {
        // Does nothing until a preview has been built, because the parent is set only by
        // CreatePreviewLevel.
        if(_previewObjParent == null)
        {
            return;
        }

        for(int i = 0; i < _previewObjParent.transform.childCount; ++i)
        {
            _previewObjParent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    
    //============================================================================    
}
