/*
 * Shared base for scene controllers: it gives each derived scene a lazily found static instance,
 * scales its sprite and UI backgrounds to one of three presets picked from the screen's aspect
 * ratio when enabled, and passes the scene's back action on to GameManager. Derived scenes call
 * base.OnEnable before their own setup, so the backgrounds are scaled first. ResetBG can later
 * reapply the presets with half-size sprite scales. An after-fader callback is stored by
 * SetAfterFaderEvent and run when derived code calls OnAfterFaderEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneCtrl<T> : MonoBehaviour where T : class
{
	#region Static

	/// <summary>
	/// Because this is a static field of a generic class, each closed type such as
	/// SceneCtrl&lt;BasicStageSceneCtrl&gt; keeps its own instance.
	/// </summary>
	protected static T _instance;

	static public T Instance
	{
		get
		{
			// The scene is searched only while the cached value is null, and OnDestroy clears it,
			// so after a reload the new object is found again.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
			}

			return _instance;
		}
	}

	#endregion
    
    [SerializeField]
    private List<SpriteRenderer> _currBG;
    [SerializeField]
    private List<UnityEngine.UI.Image> _currUIBG;

    private List<Renderer> _currRenderers = new List<Renderer>();
    private List<CanvasRenderer> _currCanvasRenderers = new List<CanvasRenderer>();
    [SerializeField]
    private Canvas _currCanvas;
    public Transform CurrCanvas

    {
        get
        {
            return _currCanvas.transform;
        }
    }
    private RectTransform _currCanvasRectTransform;
    private Rect _rect;
    
    [SerializeField]
    private System.Action _backEvent;
   
    protected virtual void OnEnable()
    {
        _currCanvasRectTransform = _currCanvas.GetComponent<RectTransform>();

        // Width over height decides the band: 1920x1080 gives about 1.78 and takes the first
        // branch, 1024x768 gives 1.33 and takes the second, and 1280x800 gives 1.6 and falls to
        // the third; only the height scale changes, while x stays 4.2.
        float screenRatio = (float)Screen.width / (float)Screen.height;
       
        for (int i = 0; i < _currBG.Count; i++)
        {
            if (screenRatio > 1.7) 
            {
                _currBG[i].transform.localScale = new Vector3(4.2f, 2.4f);              //1.77
            }
            else if (screenRatio < 1.4)  //1.44
            {
                _currBG[i].transform.localScale = new Vector3(4.2f, 3.2f);
            }
            else
            {
                _currBG[i].transform.localScale = new Vector3(4.2f, 2.7f);      //1.688
            }
        }

        for (int i = 0; i < _currUIBG.Count; i++)
        {
            // Resetting to native size first makes the scale below apply to the sprite's own pixel
            // size rather than to whatever size the image had before.
            _currUIBG[i].SetNativeSize();

            if (screenRatio > 1.7)
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.4f);              //1.77
            }
            else if (screenRatio < 1.4)  //1.44
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.9f);
            }
            else
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.6f);      //1.688
            }
        }
    }

    protected Vector3 GetBgScale()
    {
        // Reads the first sprite background, so at least one must be assigned.
        return _currBG[0].transform.localScale;
    }

    public void ResetBG()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        for (int i = 0; i < _currBG.Count; i++)
        {
            float bgScale = 2.1f;
            if (_currBG[i].sprite.textureRect.width > 515)
            {
                bgScale = 1.05f;
            }

            // Same three ratio bands as OnEnable, with each sprite scale halved, so 4.2 by 2.4
            // becomes 2.1 by 1.2; the UI backgrounds below get the same values as in OnEnable.
            if (screenRatio > 1.7)
            {
                _currBG[i].transform.localScale = new Vector3(2.1f, 1.2f);              //1.77
            }
            else if (screenRatio < 1.4)  //1.44
            {
                _currBG[i].transform.localScale = new Vector3(2.1f, 1.6f);
            }
            else
            {
                _currBG[i].transform.localScale = new Vector3(2.1f, 1.35f);      //1.688
            }
        }

        for (int i = 0; i < _currUIBG.Count; i++)
        {
            _currUIBG[i].SetNativeSize();

            if (screenRatio > 1.7)
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.4f);              //1.77
            }
            else if (screenRatio < 1.4)  //1.44
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.9f);
            }
            else
            {
                _currUIBG[i].transform.localScale = new Vector3(2.5f, 1.6f);      //1.688
            }
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }
    
    
    protected void SetBackEventByCurrScene(System.Action backEvent)
    {
        // The action is kept here and also handed to both GameManager setters.
        _backEvent = backEvent;
        GameManager.Instance.SetBackEndBackAction(_backEvent);
        GameManager.Instance.SetBackEventByCurrDepth(backEvent);
    }

    protected virtual void Update()
    {
      
    }

    private System.Action _afterFaderEvent;
    public void SetAfterFaderEvent(System.Action complete)
    {
        _afterFaderEvent = complete;
    }
    protected void OnAfterFaderEvent()
    {
        // Does nothing when no callback has been set.
        if (_afterFaderEvent != null)
            _afterFaderEvent();
    }
}
