/*
 * Marks one storybook entry as unlocked or locked. SetData maps the story index to a world and a
 * stage number, asks the user data whether that stage is open, then shows either the thumbnail or
 * the lock object and records the result in IsOpen.
 */
using UnityEngine;

public class StorybookItemFrame : MonoBehaviour 
{
    [SerializeField]
	GameObject _tumnail = null;
    [SerializeField]
	GameObject _lock = null;

	bool _isOpen = false;
	public bool IsOpen{ get { return _isOpen;}}
	
	int _storyIndex;
	public int StoryIndex { get { return _storyIndex; } }
	
	public void SetData(int index)
	{	
		CURRWORLD currWorld = CURRWORLD.ZERO;
		_storyIndex = index;

		// Indices up to 3 map to world ONE, 4–5 to TWO, 6–7 to THR, 8–9 to FOUR and 10 to FIVE;
		// anything above 10 stays ZERO.
		if(_storyIndex <= 3)
			currWorld = CURRWORLD.ONE;
		else if(_storyIndex <= 5)
			currWorld = CURRWORLD.TWO;
		else if(_storyIndex <= 7)
			currWorld = CURRWORLD.THR;
		else if (_storyIndex <= 9)
			currWorld = CURRWORLD.FOUR;
		else if (_storyIndex <= 10)
			currWorld = CURRWORLD.FIVE;

		int stage = 0;
		if (_storyIndex == 1 || _storyIndex == 4 || _storyIndex == 6 || _storyIndex == 8 || _storyIndex == 10)
		{
			stage = 1;
		}
		else if (_storyIndex == 2 || _storyIndex == 5 || _storyIndex == 7 || _storyIndex == 9)
		{
			stage = 2;
		}
		else if (_storyIndex == 3)
		{
			stage = 3;
		}

		// The stage is scaled by 10 before the check, e.g. index 5 gives world TWO, stage 2, so
		// stage 20 is queried; index 0 or above 10 leaves stage 0.
		if (UserDataCtrl.Instance.IsOpenStage(currWorld, stage * 10))
		{
			_tumnail.SetActive(true);
			_lock.SetActive(false);
			_isOpen = true;
		}
		else
		{
			_tumnail.SetActive(false);
			_lock.SetActive(true);
			_isOpen = false;
		}
	}
}
