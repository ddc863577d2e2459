/*
 * Types the string in _value into the sibling Text one character every 0.06 seconds, starting over
 * from an empty builder each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;

public class MarqueeDirection : MonoBehaviour 
{
	public string _value;
	private Text _text;
	
	void OnEnable()
	{
		_text = GetComponent<Text>();
		
		// Nothing runs when _value is null or empty or there is no Text; "Hi" shows "H", then
		// "Hi".
		if (_value != null && _value != string.Empty)
		{
			if (_text != null)
				StartCoroutine("SpeechDirection");
		}
	}
	
	IEnumerator SpeechDirection()
	{
		StringBuilder _builder = new StringBuilder();
		
		for (int i=0; i<_value.Length; i++)
		{
			_builder.Append(_value[i]);
			
			_text.text = _builder.ToString();
			yield return new WaitForSeconds(0.06f);
		}
	}
	
	void OnDisable()
	{
		StopCoroutine("SpeechDirection");
	}
}
