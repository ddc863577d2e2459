// Stand-in for Stan's Assets Android Native: singletons, gallery picker (file named by GAME_GALLERY_IMAGE), dialog, scene loader, preview helpers.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	public static T Instance { get { return instance; } }
}

public class SA_Result
{
	public bool IsSucceeded { get; protected set; }
}

public class AndroidImagePickResult : SA_Result
{
	public Texture2D Image { get; private set; }

	public AndroidImagePickResult(Texture2D image)
	{
		Image = image;
		IsSucceeded = image != null;
	}
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
	public event Action<AndroidImagePickResult> OnImagePicked = delegate { };

	/// <summary>
	/// Unlike the plugin, which opens the device gallery, no picker appears; a missing or
	/// unreadable file gives a failed result with a null Image one frame later.
	/// </summary>
	public void GetImageFromGallery()
	{
		StartCoroutine(PickImage());
	}

	IEnumerator PickImage()
	{
		yield return null;
		string path = Environment.GetEnvironmentVariable("GAME_GALLERY_IMAGE");
		Texture2D image = new Texture2D(2, 2);
		bool picked = File.Exists(path) && image.LoadImage(File.ReadAllBytes(path));
		Debug.Log(picked ? "Gallery: picked " + path : "Gallery: no image picked");
		OnImagePicked(new AndroidImagePickResult(picked ? image : null));
	}
}

public class AndroidDialog
{
	/// <summary>
	/// Only logs the text; no native dialog appears, as it would with the plugin.
	/// </summary>
	public static AndroidDialog Create(string title, string message)
	{
		Debug.Log(title + "\n" + message);
		return new AndroidDialog();
	}
}

public class DefaultPreviewButton : MonoBehaviour
{
	public event Action ActionClick = delegate { };

	public void OnClick()
	{
		ActionClick();
	}
}

public class SALevelLoader : SA_Singleton<SALevelLoader>
{
	public void LoadLevel(string levelName)
	{
		SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
	}
}

public static class PreviewScreenUtil
{
	public static Rect getObjectBounds(GameObject go)
	{
		Bounds bounds = go.GetComponent<Renderer>().bounds;
		Vector3 min = Camera.main.WorldToScreenPoint(bounds.min);
		Vector3 max = Camera.main.WorldToScreenPoint(bounds.max);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}

public enum ScreenPosition { UpperLeft, UpperMiddle, UpperRight, Left, Middle, Right, LowerLeft, LowerMiddle, LowerRight }
