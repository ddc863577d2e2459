/*
 * Stores level data and images as files under a per-platform folder and downloads them from URLs.
 * Level data is UserCustomLevelData serialized with BinaryFormatter. Built-in levels load from
 * Resources, and readCustomLeveldata reads through a binder that admits only the level data types.
 * Downloads are coroutines that show the loading UI, block input and watch a shared timeout; they
 * then cache the result and pass the loaded object to a callback. Every disk path comes from
 * pathForDocumentsFile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class FileIO : MonoBehaviour {

	/// <summary>
	/// One timeout flag serves every download in progress: CheckTimeout sets it, and each download
	/// coroutine clears it when it finishes.
	/// </summary>
	private bool isTimeOut = false;
	/// <summary>
	/// Download limit in seconds; zero or less turns the limit off.
	/// </summary>
	private float timeOut = 9f;
	protected static FileIO _instance = null;
	public static FileIO Instance {
		get {
			if( _instance == null ) {
				return _instance = FindObjectOfType(typeof(FileIO)) as FileIO;
			}			
			return _instance;
		} 
	}

	/// <summary>
	/// Always overwrites the same temporaryCustomLevel file, since File.Create truncates an
	/// existing one.
	/// </summary>
	public void writeTempLevelData(UserCustomLevelData userCustomLevelData)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter ();
		string fileName = "temporaryCustomLevel";
		string path = pathForDocumentsFile (fileName);
		print (path);
		FileStream file = File.Create (path);
		binaryFormatter.Serialize (file, userCustomLevelData);
		file.Close ();
	}

	/// <summary>
	/// Index 3 writes BasicLevel3, the name that readDevLevelData and readMainLevelData look for.
	/// </summary>
	public void writeDevLevelData(UserCustomLevelData userCustomLevelData, int index)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter ();
		string fileName = "BasicLevel" + index.ToString();
		string path = pathForDocumentsFile (fileName);
		print (path);
		FileStream file = File.Create (path);
		binaryFormatter.Serialize (file, userCustomLevelData);
		file.Close ();
	}


	/// <summary>
	/// Returns null when the file is missing; unlike readCustomLeveldata, it reads without a type
	/// binder.
	/// </summary>
	public UserCustomLevelData readTempLevelData()
	{
		string fileName = "temporaryCustomLevel";

		string path = pathForDocumentsFile (fileName);
		if (File.Exists (path)) {
			BinaryFormatter binaryFormatter = new BinaryFormatter ();
			using (FileStream file = File.Open (path, FileMode.Open)) {
				return (UserCustomLevelData)binaryFormatter.Deserialize (file);
			}
		} else {
			D.Log("file name :" + fileName + " is not exist");
			return null;
		}
	}

	public UserCustomLevelData readDevLevelData(int index)
	{
		string fileName = "BasicLevel" + index.ToString();
		
		string path = pathForDocumentsFile (fileName);
		if (File.Exists (path)) {
			BinaryFormatter binaryFormatter = new BinaryFormatter ();
			using (FileStream file = File.Open (path, FileMode.Open)) {
				return (UserCustomLevelData)binaryFormatter.Deserialize (file);
			}
		} else {
			D.Log("file name :" + fileName + " is not exist");
			return null;
		}
	}

	/// <summary>
	/// The level's _name is the file name, so two levels with the same name overwrite each other.
	/// </summary>
	public void writeLevelData(UserCustomLevelData userCustomLevelData)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter ();
		string fileName = userCustomLevelData._name;
		string path = pathForDocumentsFile (fileName);
		D.Log ("Unity Save path : - " + path);
		FileStream file = File.Create (path);
		binaryFormatter.Serialize (file, userCustomLevelData);
		file.Close ();
	}

	/// <summary>
	/// After Serialize the stream's position is at its end, so a reader must rewind it or use
	/// ToArray.
	/// </summary>
	public MemoryStream writeLevelDataForUpload(UserCustomLevelData userCustomLevelData)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter ();
		MemoryStream file = new MemoryStream();
		binaryFormatter.Serialize(file, userCustomLevelData);
		return file;
	}

	public MemoryStream writeImgForUpload(Texture2D tex)
	{
		// An image goes up as PNG bytes, as the profile upload sends it.
		byte[] png = tex.EncodeToPNG();
		MemoryStream file = new MemoryStream();
		// After Write the position is at the end, as with writeLevelDataForUpload.
		file.Write(png, 0, png.Length);
		return file;
	}

	/// <summary>
	/// Missing and zero-length files both return null; a deserialization error still closes the
	/// file and then propagates.
	/// </summary>
	public UserCustomLevelData readCustomLeveldata(string fileName)
	{
		
		string path = pathForDocumentsFile (fileName);
		D.Log ("Unity read path : - " + path);
		bool isFileExist = File.Exists (path);
		D.Log ("isFileExist : - " + isFileExist);
		if (isFileExist) {
			BinaryFormatter binaryFormatter = new BinaryFormatter ();
			FileStream file = File.Open (path, FileMode.Open);
			if (file.Length == 0) {
				D.Log("file name :" + fileName + " is exist, but length is zero");
				file.Close ();
				return null;
			}
			binaryFormatter.Binder = new LevelDataBinder ();
			UserCustomLevelData levelData;
			try {
				levelData = (UserCustomLevelData)binaryFormatter.Deserialize (file);
			} finally {
				file.Close ();
			}
			
			return levelData;
		} else {
			D.Log("file name :" + fileName + " is not exist");
			return null;
		}
	}

	// A map file comes from other players, so only the level data's own types may be read from it.
	private class LevelDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// A type name that does not resolve gives null, which fails the check and throws as
			// well. The generic list is admitted because the level's object lists are serialized
			// as that type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type != typeof(UserCustomLevelData) && type != typeof(CustomLevelData) && type != typeof(LevelObjData) && type != typeof(List<LevelObjData>))
				throw new System.Runtime.Serialization.SerializationException("Not a level data type: " + typeName);
			return type;
		}
	}

	public UserCustomLevelData readMainLevelData(int index)
	{
		string fileName = "BasicLevel" + index.ToString();

		// Built-in levels are TextAssets under Resources/MainLevel; for example, index 2 loads
		// MainLevel/BasicLevel2 and deserializes its raw bytes without a binder.
		TextAsset textAsset = Resources.Load("MainLevel/"+fileName) as TextAsset;
		if(textAsset != null){
			BinaryFormatter binaryFormatter = new BinaryFormatter ();

			Stream file = new MemoryStream(textAsset.bytes);
			UserCustomLevelData levelData = (UserCustomLevelData)binaryFormatter.Deserialize (file);
			file.Close ();
			
			return levelData;
		} else {
			D.Log("file name :" + fileName + " is not exist");
			return null;
		}
	}

	/// <summary>
	/// A cached file wins and the callback runs at once. Otherwise the download coroutine calls it
	/// later, and the result may be null.
	/// </summary>
	public void readCustomLevelDataByURL(string URL, string convertFileName, Action<object> complete)
	{

		string path = pathForDocumentsFile (convertFileName);
		D.Log ("Unity download file path : - " + path);
		bool isFileExist = File.Exists (path);
		if (isFileExist) {
			D.Log ("this file was exist");
			if(complete != null)
				complete (readCustomLeveldata (convertFileName));
		} else {
			D.Log("this file was not exist");
			StartCoroutine(UserMapDownLoad(URL, convertFileName, complete));
		}
	}

	IEnumerator UserMapDownLoad(string URL, string convertFileName, Action<object> complete)
	{
		GameManager.Instance.ShowServerLoading ();
		GameManager.Instance.UIBlock (true);
		WWW www = new WWW (URL);
		yield return StartCoroutine (CheckTimeout (www));
		// On timeout the callback is never called; only a message box reports it.
		if (isTimeOut) {
			MessageBoxCtrl.ShowMessage("UserMap Download failed. TimeOut");
			D.Log("UserMap Download failed. TimeOut");
			yield return null;
		} else if (!string.IsNullOrEmpty(www.error)) {
			// An error reply is no map: nothing is cached, so the next try downloads again, and
			// the caller gets null as for an empty file.
			D.Log("UserMap Download failed. " + www.error);
			if(complete != null)
				complete (null);
		} else {
			D.Log ("UserMap Downloaded");
			yield return null;
			string path = pathForDocumentsFile (convertFileName);
			// The raw bytes are cached first and then read back through readCustomLeveldata, so
			// the downloaded map passes the type binder.
			File.WriteAllBytes (path, www.bytes);
			print (www.bytes.Length);
			if(complete != null)
				complete (readCustomLeveldata (convertFileName));
		}
		// Cleared so the next download starts without a stale timeout; the loading UI and input
		// block are lifted on every path.
		isTimeOut = false;
		GameManager.Instance.HideServerLoading ();
		GameManager.Instance.UIBlock (false);
	}

	/// <summary>
	/// isAfterUpload skips the cache check and always downloads, so a freshly uploaded image
	/// replaces the cached copy.
	/// </summary>
	public void readUserImageByURL(string URL, string convertFileName, bool isUserImage, bool isAfterUpload, Action<object> complete)
	{
		string path = pathForDocumentsFile (convertFileName);
		D.Log ("Unity download file path : - " + path);
		bool isFileExist = File.Exists (path);
		if (!isAfterUpload) {
			if (isFileExist) {
				D.Log ("this file was exist");
				if (complete != null)
					complete (readUserImagedata (convertFileName));
			} else {
				D.Log ("this file was not exist");
				StartCoroutine (UserImageDownLoad (URL, convertFileName, isUserImage, complete));
			}
		} else {
			D.Log ("this file was updated");
			StartCoroutine (UserImageDownLoad (URL, convertFileName, isUserImage, complete));
		}

	}

	public Texture2D readUserImagedata(string fileName)
	{
		
		string path = pathForDocumentsFile (fileName);
		D.Log ("Unity read path : - " + path);
		bool isImageExist = File.Exists (path); 
		D.Log ("isImageExist : - " + isImageExist);
		if (isImageExist) {
			byte[] bytesToLoad = System.IO.File.ReadAllBytes(path);
			// 64 by 64 is only a starting size; LoadImage resizes the texture to the loaded image.
			Texture2D tex = new Texture2D (64, 64);
			tex.LoadImage(bytesToLoad);
			return tex;
		} else {
			D.Log("image name :" + fileName + " is not exist");
			return null;
		}
	}

	IEnumerator UserImageDownLoad(string URL, string convertFileName, bool isUserImage, Action<object> complete)
	{
		GameManager.Instance.ShowServerLoading ();
		GameManager.Instance.UIBlock (true);
		WWW www = new WWW (URL);
		yield return StartCoroutine (CheckTimeout (www));
		// As with maps, a timeout calls no callback.
		if (isTimeOut) {
			MessageBoxCtrl.ShowMessage("UserImage Download failed. TimeOut");
			D.Log("UserImage Download failed. TimeOut");
			yield return null;
		} else {
		
			D.Log ("UserImage Downloaded");
			yield return null;
			string path = pathForDocumentsFile (convertFileName);
			// The placeholder an error reply gives is shown but not cached, so it is downloaded again.
			if (string.IsNullOrEmpty(www.error))
				File.WriteAllBytes(path, www.texture.EncodeToPNG());
			if(complete != null)
				complete(www.texture);
		}
		isTimeOut = false;
		GameManager.Instance.HideServerLoading ();
		GameManager.Instance.UIBlock (false);
	}

	/// <summary>
	/// Elapsed time is the sum of frame deltas, so at 60 frames per second about 540 frames reach
	/// the 9 second limit. The loop also stops at once if another download already set isTimeOut.
	/// </summary>
	IEnumerator CheckTimeout(WWW www)
	{
		float startTime = 0;
		
		D.Log("CheckTimeout start");
		
		while(!isTimeOut && !www.isDone)
		{
			startTime += Time.deltaTime;
			
			if(timeOut > 0 && startTime >= timeOut)
			{
				D.Log("before call www.dispose");
				// The timed-out request is handed to WWWDisposer.Instance, and the loop ends.
				WWWDisposer.Instance.AddWWWToDispose(www);
				
				isTimeOut = true;
				D.Log("after call www.dispose");
				break;
			}
			
			yield return null;
		}
		
		D.Log("CheckTimeout stop");
		
		yield return null;
		
	}

	public void DeleteCurrUserMap(string fileName)
	{
		string path = pathForDocumentsFile(fileName);
		if (File.Exists(path)) {
			File.Delete(path);
		}
	}

	/// <summary>
	/// Deletes the files in the folder and in its direct subfolders; the folders themselves and
	/// anything nested deeper stay.
	/// </summary>
	public void DeleteFileInFolder(string dir)
	{
		try
		{
			string path = pathForDocumentsFile(dir);
			DirectoryInfo folderinfo = new DirectoryInfo(path);

			if (folderinfo == null)
			{
				D.Log("DeleteFileInFolder : dir is null");
				return;
			}
			
			System.IO.DirectoryInfo[] dirs = folderinfo.GetDirectories();
			for (int i = 0; i < dirs.Length; i++)
			{
				System.IO.FileInfo[] finfo = dirs[i].GetFiles();
				for (int j = finfo.Length - 1; j >= 0; j--)
				{
					finfo[j].Delete();
				}
			}
			System.IO.FileInfo[] files = folderinfo.GetFiles();
			for (int i = files.Length - 1; i >= 0; i--)
			{
				files[i].Delete();
			}
		
		}
		catch
		{
			// Any exception, such as a missing folder, is answered with an Android dialog about
			// the permissions the app needs.
			AndroidDialog.Create ("권한설정필요", 
		                      	  "1. 저장 권한 : 프로필사진, 맵정보 등을 스마트폰에 저장하기 위한 필수 권한.\n"
		                      	  +"2. 읽기 권한 : 프로필사진, 맵정보 등을 스마트폰에서 읽기 위한 필수 권한.\n"
		                      	  +"3. 주소록 권한 : 진행중인 이벤트를 위한 푸시 메시지 발송 필수 권한.\n"
		                     	  +"설정->어플리케이션->색깔나라친구들->권한부여->허용 후 재시작 해주세요.");
		}
	}

	/// <summary>
	/// FileMode.Create replaces any earlier content, and WriteLine adds a line break after the
	/// string.
	/// </summary>
	public void writeStringToFile(string str, string filename)
	{
		string path = pathForDocumentsFile(filename);
		FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter sw = new StreamWriter(file);
		sw.WriteLine(str);
		sw.Close();
		file.Close();
	}
	
	/// <summary>
	/// Reads only the first line, so a string written with line breaks comes back cut: "a\nb"
	/// returns "a". A missing or empty file gives null.
	/// </summary>
	public string readStringFromFile( string filename )
	{
		string path = pathForDocumentsFile(filename);
		if (File.Exists(path)) {
			FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(file);
			string str = null;
			str = sr.ReadLine();
			sr.Close();
			file.Close();
			
			return str;
		}
		
		return null;
	}
	
	public string pathForDocumentsFile( string filename )
	{
		// On Android, files go in the parent folder of persistentDataPath, one level above it.
		if (Application.platform == RuntimePlatform.Android) {
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			// Adding "/filename" and cutting at the last slash gives persistentDataPath back, so
			// files sit directly in it: P/name becomes P, then P/name.
			string path = Application.persistentDataPath + "/" + filename;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}else{
			// On other platforms, files go in a levels folder beside the data folder, created on
			// first use; in the editor that is the project folder's levels.
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			string newPath = path+"/levels";
			DirectoryInfo di = new DirectoryInfo(newPath);
			if(!di.Exists){
				di.Create();
				D.Log("Create Level Directory");
			}
			return Path.Combine(newPath, filename);
		}
	}



}
