/*
 * Queues the waiting dummy props before they drop into play. Set copies each prefab under a
 * parent, lays the copies out in a row, slides the parent in and may start an appear sequence.
 * That sequence moves the front copy to the idle spot, hands its sprite and collision points to
 * DummyBehaviour, destroys it and lays out the rest again. When no prefab entries remain, the
 * current mode's level manager is told that dropping is finished. Init clears the previous round
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaitingDummyListCtrl : MonoBehaviour  
{
	private static WaitingDummyListCtrl _instance = null;
    public static WaitingDummyListCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                return _instance = FindObjectOfType(typeof(WaitingDummyListCtrl)) as WaitingDummyListCtrl;
            }
            return _instance;
        }
    }

	[SerializeField]
	Transform _createdDummyParent;

	[SerializeField]
	List<GameObject> _dummyPropList =  new List<GameObject>();
	[SerializeField]
	List<Vector3> _dummyPropPositionList =  new List<Vector3>();
	[SerializeField]
	List<GameObject> _createdDummyPropList =  new List<GameObject>();
	List<float> _dummyListBounds =  new List<float>();

	Vector3 _initialDummyPos;
	Vector3 _initialCreatedDummyParentPos;
	 /// <summary>
	 /// Destroys earlier copies, clears both lists, records the parent's current local position as
	 /// its rest position and stops both coroutines; the component stays disabled until Set.
	 /// </summary>
	 public void Init()
	{
		print ("WaitingDummyListCtrl init");
		DummyBehaviour.Instance.Init();
		_necoBlockEffect.SetActive (false);


		_initialDummyPos = new Vector3(-3.5f, 2.75f, 0.5f);


		for(int i=0;i<_createdDummyPropList.Count; i++){
			Destroy(_createdDummyPropList[i]);
		}
		_createdDummyPropList.Clear ();
		_initialCreatedDummyParentPos = _createdDummyParent.localPosition;
		_dummyPropList.Clear ();
		_dummyPropPositionList.Clear ();
		_currWaitngCount =0;

		StopCoroutine ("FirstSetSyquence");
		StopCoroutine ("AppearSyquence");

		enabled = false;
	}

	Vector2 _idlePos = new Vector2 (0f, 1.5f);
	int _currWaitngCount = 0;
	[SerializeField]
	GameObject _necoBlockEffect;
	bool _isShowSetSyquence = false;
	bool _isTuto = false;
	public bool _chkSpawnAllDummy = true;
	public void Set( List<GameObject> dummyPropList){
		Set (dummyPropList, true, false, true);
	}
	public void Set( List<GameObject> dummyPropList, bool isTuto ){
		Set (dummyPropList, true, isTuto, true);
	}
	/// <summary>
	/// isShowSetSyquence decides whether an appear sequence starts by itself after the slide-in;
	/// chkSpawnAllDummy false turns off both the empty-list check and appearing.
	/// </summary>
	public void Set( List<GameObject> dummyPropList, bool isShowSetSyquence, bool isTuto, bool chkSpawnAllDummy){

		_necoBlockEffect.SetActive (false);
		enabled = true;
		_isTuto = isTuto;
		_isShowSetSyquence = isShowSetSyquence;
		_chkSpawnAllDummy = chkSpawnAllDummy;
		SetDummyPropList (dummyPropList);
	}

	/// <summary>
	/// The empty check runs before any copies are made, so an empty list finishes dropping at once;
	/// the slide-in still starts.
	/// </summary>
	public void SetDummyPropList(List<GameObject> dummyPropList)
	{
		_dummyPropList = dummyPropList;
		ChkSpawnAllDummies();
		CreateDummyPropListGO ();
		SetDummyPropListPos ();
		StartCoroutine ("FirstSetSyquence");
	}

	public void StartSetSyquence(){
		_isShowSetSyquence = true;
		StartAppearSyquence ();
	}

	GameObject _firstWatingDummy;
	/// <summary>
	/// Slides the parent to the origin over 1 second and waits that long before any appearance.
	/// </summary>
	IEnumerator FirstSetSyquence()
	{
		iTween.MoveTo( _createdDummyParent.gameObject, new Vector3(0f, 0f, 0f), 1f );
		yield return new WaitForSeconds (1f);
		if (_isShowSetSyquence) {

			StartAppearSyquence ();
		}
	}

	public void CreateDummyPropListGO()
	{
		for(int i=0;i<_dummyPropList.Count;i++)
		{
			GameObject createdProp = Instantiate(_dummyPropList[i]);
			createdProp.transform.parent = _createdDummyParent;
			_createdDummyPropList.Add(createdProp);
			_dummyListBounds.Add( createdProp.GetComponent<SpriteRenderer>().bounds.size.x / 2 );
		}

	}
		
	/// <summary>
	/// The first copy sits at _initialDummyPos; each later copy is placed by Utility from itself,
	/// the copy before it and a running position passed by ref. All positions are computed before
	/// any copy moves.
	/// </summary>
	public void SetDummyPropListPos(){
		_dummyPropPositionList.Clear ();
		Vector3 beforeDummyPropPos = _initialDummyPos;
		int index = 0;
		_dummyPropPositionList.Add (beforeDummyPropPos);
		++index;
		for (; index < _createdDummyPropList.Count ; index++) {
			Vector3 createdPos = 
				Utility.Instance.CalcNextDummyPropPos ( _createdDummyPropList[index], _createdDummyPropList[index-1], ref beforeDummyPropPos);
			_dummyPropPositionList.Add (createdPos);
		}

		for (int i = 0; i < _createdDummyPropList.Count ; i++) {
			_createdDummyPropList[i].transform.localPosition = _dummyPropPositionList[i];
		}
	}
		
	/// <summary>
	/// Drops the front copy, if any, and lays out the rest again from the first slot.
	/// </summary>
	public void RemoveDummy()
	{
		if (_createdDummyPropList.Count > 0) {
			GameObject deleteDummy = _createdDummyPropList[0];
			_createdDummyPropList.RemoveAt(0);
			Destroy (deleteDummy);

		}
		SetDummyPropListPos ();
	}

	/// <summary>
	/// The caller must make sure a prefab entry remains, since RemoveAt(0) on an empty list throws.
	/// </summary>
	public void RemoveDummyData()
	{
		_dummyPropList.RemoveAt(0);
		DummyBehaviour.Instance.Init ();
	}

	public GameObject GetFirstWaitingDummy(){
		GameObject firstWaitingDummy = null;
		if (_createdDummyPropList.Count > 0) {
			firstWaitingDummy = _createdDummyPropList [0];
		}
		return firstWaitingDummy;
	}
	public Sprite GetFirstSprite( GameObject go){
		Sprite firstSprite = null;
		if (_createdDummyPropList.Count > 0) {
			firstSprite = go.GetComponent<SpriteRenderer> ().sprite;
		}
		return firstSprite;
	}
	public Sprite GetFirstSprite(){
		Sprite firstSprite = null;
		if (_createdDummyPropList.Count > 0) {
			firstSprite = _createdDummyPropList [0].GetComponent<SpriteRenderer> ().sprite;
		}
		return firstSprite;
	}
	public bool isAppearing = false;
	/// <summary>
	/// Returns true only when checking is on and no prefab entries remain. In that case it first
	/// restores the parent's rest position, sets IngameController's WaitGameStart and notifies the
	/// current mode's level manager.
	/// </summary>
	public bool ChkSpawnAllDummies()
	{
		if (!_chkSpawnAllDummy) {
			return false;
		}
		if (_dummyPropList.Count == 0) {
			_createdDummyParent.localPosition = _initialCreatedDummyParentPos;
			IngameController.Instance.WaitGameStart = true;

			if (LevelMode.CurrMode == MODE.MAIN) {
				MainGameLevelManager.Instance.FinishToDroppingProp ();
			} else if (LevelMode.CurrMode == MODE.BROWSER) {
				CustomGameLevelManager.Instance.FinishToDroppingProp ();
			} else if (LevelMode.CurrMode == MODE.TEST) {
				TestGameLevelManager.Instance.FinishToDroppingProp ();
			}
		
			return true;
		}
		return false;
	}

	/// <summary>
	/// The front copy is captured before the coroutine starts, because the coroutine later calls
	/// RemoveDummy and so changes the front.
	/// </summary>
	public void StartAppearSyquence(){
		++_currWaitngCount;
		_firstWatingDummy = GetFirstWaitingDummy ();
		StartCoroutine ("AppearSyquence");
	}

	IEnumerator AppearSyquence(){
		if (!_chkSpawnAllDummy) {
			yield break;
		}
		if (ChkSpawnAllDummies ()) {
			yield break;
		}

		isAppearing = true;
		// 현재 배경의 클라우드 제거.
		IngameController.Instance.Init ();

		iTween.MoveTo( _firstWatingDummy, _idlePos, 0.2f );
		iTween.ScaleTo(_firstWatingDummy, (Vector2.one), 0.2f);
		yield return new WaitForSeconds (0.15f);
		// 생성되는 dummy 번호 가 59999 일경우 , 생성 blink effect 재생 출력.
		if (GetFirstSprite (_firstWatingDummy).name == "59999") {
			_necoBlockEffect.SetActive (true);
		}
		yield return new WaitForSeconds (0.1f);
		// The sprite and colPoints are read from the front copy before RemoveDummy destroys it.
		DummyBehaviour.Instance.Set(GetFirstSprite(_firstWatingDummy), _firstWatingDummy.GetComponent<DummyObjBehaviour>().colPoints);
		RemoveDummy ();

		// 현재 배경의 클라우드 생성.
		if (!_isTuto) {
			IngameController.Instance.Set ();
		}

		isAppearing = false;
	}
}
