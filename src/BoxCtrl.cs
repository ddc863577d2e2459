/*
 * Generic popup base: Instance lazily finds the scene's T, enabling a box pushes it with OnCancel
 * onto GameManager's popup stack and makes OnCancel the Escape action, and disabling pops it.
 */
using UnityEngine;


public class BoxCtrl<T> : MonoBehaviour where T:class
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
            }
            return _instance;
        }
    }

    virtual protected void OnEnable()
    {
        GameManager.Instance.PushPopupBox(gameObject, OnCancel);
        GameManager.Instance.SetBackEventByCurrDepth(OnCancel);
    }
    

    virtual protected void OnDisable()
    {
        GameManager.Instance.PopPopupBox();
    }
    
    public virtual void OnCancel()
    {
        print("버추얼캔슬");
    }

}
