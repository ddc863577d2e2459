/*
 * Sets what a UI element shows from GameManager's current language each time the element is
 * enabled. An Image takes precedence, then a SpriteRenderer: each gets _kr when the language is
 * "kr" and _us for any other language. With neither, the text for _key comes from
 * LocalizeTableManager and goes into the Text, either all at once or typed out by SpeechDirection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Localization : MonoBehaviour
{
	[Header("Key")]
	public string 	_key;
	private string 	_value;

	private Text 		_text;
	private Image 		_image;
	private SpriteRenderer 	_spriteRenderer;

	[Header("Sprites")]
	public Sprite _kr;
	public Sprite _us;

	[Header("SpeechDirection")]
	public bool _isSpeech;

	private static Dictionary<string, int> pt;
	private static Dictionary<string, int> pu;

	private void OnEnable() {
		_text = GetComponent<Text>();
		_image = GetComponent<Image>();
		_spriteRenderer = GetComponent<SpriteRenderer>();

		string currLang = GameManager.Instance.language;

		if(_image != null) {
			switch(currLang) {
			 case "kr" :  _image.sprite = _kr; break;
			 default	:  _image.sprite = _us; break;
			}
			// A missing sprite leaves the Image at its current size rather than resizing it to
			// nothing.
			if(_image.sprite != null) { _image.SetNativeSize(); }
		} else if(_spriteRenderer != null) {
			switch(currLang) {
			 case "kr" :  _spriteRenderer.sprite = _kr; break;
			 default	:  _spriteRenderer.sprite = _us; break;
			}
		} else {
			if(string.IsNullOrEmpty(_key)) { return; }

			_value = LocalizeTableManager.Instance.GetLocalize(_key);
			// The table stores line breaks as "&#10;", and they become real newlines here.
			_value = _value.Replace("&#10;", "\n");

			if(!string.IsNullOrEmpty(_value)) { if(_text != null) {
					if(_isSpeech) { StartCoroutine("SpeechDirection"); }
					else		  { _text.text = _value; }
				}
			}
		}
	}

   /// <summary>
   /// Shows one more character every 0.03 seconds, so a 40-character value takes about 1.2 seconds
   /// to appear in full.
   /// </summary>
   IEnumerator SpeechDirection() {
      StringBuilder _builder = new StringBuilder();

      for(int i=0; i<_value.Length; i++) {
         _builder.Append(_value[i]);
			_text.text = _builder.ToString();
			yield return new WaitForSeconds(0.03f);
		}
	}

	private void OnDisable() {
		// Stopping by name matches the string-based start in OnEnable, and enabling again restarts
		// the typing from the first character.
		StopCoroutine("SpeechDirection");
	}
}
