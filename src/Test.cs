/*
 * Prints values to the console to show how reference and string assignments behave inside methods.
 * Start prints 99, then 1 from AllocateNewClass, then "new", then 1 again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;

public class Test : MonoBehaviour {

	public string desc;
	public string temp;

	public Text text;

	public Mask m;

	public StringBuilder builder;
	public int descLength;
	public int currPoint;
	public int endPoint;
	public int printLength;


	public Text lineFeed;


	public List<HOP> publicList;
	List<HOP> privateListAllocated = new List<HOP> ();
	List<HOP> privateListUnallocated;

	List<HOP> depth1TransferList;
	List<HOP> depth2TransferList;

	List<HOP> listAddList;



	public HOP[] _hopArr;
	HOP[] _privateArrAllocated = new HOP[1];
	HOP[] _privateArrUnallocated;

	public int[] _intArr;
	int[] _privateIntArrAllocated = new int[4];
	int[] _privateIntArrUnallocated;


	HOP mainhop = new HOP(99);


	void OnEnable()
	{
	}

	// Use this for initialization
	void Start ()
	{	

		desc = "asdfasdf";

		print (mainhop.test);
		AllocateNewClass (mainhop);

		AllocateNewString (desc);
		// Prints 1, since AllocateNewClass changed the same object that mainhop refers to.
		print (mainhop.test);

	}

	void ChangeListElement (ref List<HOP> list)
	{
		// Replacing an element changes the caller's list even without ref; ref only matters if
		// list itself is reassigned.
		list [0] = new HOP(77);

	}
	void AddList(List<HOP> list)
	{

		for (int i=0; i<list.Count; i++) 
		{
			privateListAllocated.Add (list[i]);
		}

	}

	void AllocateList(List<HOP> list)
	{
		// Stores the caller's list itself, so later changes through either reference are seen by
		// both.
		privateListAllocated = list;
	}
	void AllocateArr(HOP[] arr)
	{
		_privateArrAllocated = arr;
	}

	void AllocateNewClass(HOP orgHOP)
	{
		HOP newHOP = orgHOP;
		// newHOP and orgHOP refer to one object, so this write reaches the caller.
		newHOP.test = 1;
		print (newHOP.test);
	}		

	void AllocateNewString(string orgString)
	{
		string newString = orgString;
		// Only rebinds the local; orgString and desc keep their old text.
		newString = "new";
		print (newString);
	}		


	/// <summary>
	/// Serializable lets Unity serialize HOP fields, such as publicList and _hopArr.
	/// </summary>
	[Serializable]
	public class HOP
	{
		public int test = 0;
		public HOP(int i)
		{
			test = i;
		}
	}

}
