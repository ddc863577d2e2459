/*
 * One localized string per language: "jp" and "kr" pick their own text, and any other code falls
 * back to _us.
 */
using UnityEngine;
using System;

public class LocalizeData {
	public string _key;
	public string _kr;
	public string _us;
	public string _jp;

	public string GetLocalize(string language){
		if (language.Equals ("jp")) {
			return _jp;
		} else if (language.Equals ("kr")) {
			return _kr;
		} else {
			return _us;
		}
	}
}
