/*
 * Reads and writes the text of TextMesh components on this object or its children: the getter
 * returns the first one found, and the setter updates every one.
 */
using UnityEngine;

public class SA_Label : MonoBehaviour {
	public string text {
		get {
			if(gameObject == null) {
				return string.Empty;
			}
			
			TextMesh _TextMesh = gameObject.GetComponentInChildren<TextMesh>();
			
			if(_TextMesh != null) {
				return _TextMesh.text;
			} else {
				// Also returned when no TextMesh exists anywhere below the object.
				return string.Empty;
			}
		}
		set {
			if(gameObject == null) {
				return;
			}
			
			TextMesh[] _textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
			foreach(TextMesh _TextMesh in _textMeshes) {
				if(_TextMesh != null) {
					_TextMesh.text = value;
				}
			}
			
		}
	}
}
