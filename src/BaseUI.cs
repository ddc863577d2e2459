using UnityEngine;

// Base of the in-scene UIs: the scene's instance registers itself in Awake, so Create finds it
// even while it is hidden.
public class BaseUI<T> : MonoBehaviour where T : class
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance as Object == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
			}
			return _instance;
		}
	}

	public static T Create(GameScene scene)
	{
		return Instance;
	}

	protected virtual void Awake()
	{
		_instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this as T)
		{
			_instance = null;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
