/*
 * Shared level lifecycle for the game modes: a scene singleton found lazily for each subclass,
 * character-count bookkeeping, and the reset that every mode runs between plays. Subclasses set
 * InitialCharCnt and CurrCharCnt when a level loads, CharacterDied lowers the current count, and
 * their clear checks compare the two.
 */
using UnityEngine;
using System;

public class BaseLevelManager<T> : MonoBehaviour where T : class
{
	/// <summary>
	/// This is a static field in a generic class, so each T gets its own cached instance.
	/// </summary>
	protected static T _instance = null;
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				// The instance is found once by a scene search, then cached until OnDestroy clears
				// it, after which the next access searches again.
				_instance = FindObjectOfType(typeof(T)) as T;
				return _instance; 
			}
			return _instance;
		}
	}
	
	[SerializeField] Transform _createdPropParent;

	[SerializeField] int _initialCharacterCount;
	[SerializeField] int _currCharacterCount;
	
	[SerializeField] bool _isSuccess = false;
	[SerializeField] bool _isCharacterAlreadyDie = false;
	
	public Transform CreatedPropParent {get{return _createdPropParent;}}
	protected bool Success {get{return _isSuccess;} set{_isSuccess = value;}}
	protected bool CharAlreadyDie { get { return _isCharacterAlreadyDie; } set { _isCharacterAlreadyDie = value; } }
	protected int InitialCharCnt { get { return _initialCharacterCount; } set { _initialCharacterCount = value; } }
	protected int CurrCharCnt { get { return _currCharacterCount; } set { _currCharacterCount = value; } }

	public virtual void InitRelatedIngame()
	{
        InitialCharCnt = 0;
		Success = false;
		_isCharacterAlreadyDie = false;
		
		IngameController.Instance.Init();
		CloudBehaviour.Instance.Init();
	
		WaitingDummyListCtrl.Instance.Init();
		DummyBehaviour.Instance.Init();
		
		ClearRelatedPrevSceneObject();
		
		LevelCreater.Instance.ClearLevel();
	}
	
	/// <summary>
	/// Deaths after success are ignored. Every other death lowers the count, but only the first one
	/// tells the cloud to end the play.
	/// </summary>
	public virtual void CharacterDied()
	{	
		if(Success)
			return;
			
		CurrCharCnt -= 1;
			
		if(_isCharacterAlreadyDie)
			return;
		
		_isCharacterAlreadyDie = true;
		CloudBehaviour.Instance.SetEndCauseCharDied();
	}
	
	public virtual void ClearRelatedPrevSceneObject()
	{
		ClearCreatedProp();
	}
	
	void ClearCreatedProp()
	{
		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// runs.
		for(int i = 0; i < _createdPropParent.childCount; i++)
			Destroy(_createdPropParent.GetChild(i).gameObject);
	}

    public virtual void FinishToDroppingProp()
    {
        CloudBehaviour.Instance.StartMove();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    protected Action SuccessAction { get; set; }
    protected Action FailAction { get; set; }
}
