using UnityEngine;
using System.Xml;

/// <summary>
/// Base for the table managers below; every table is read from a TextAsset under Resources/Xml, so
/// the file name is given without folder or extension.
/// </summary>
public partial class XMLParser : MonoBehaviour {
	// Converting XML string to XmlDocument
	public XmlDocument StringToXML(string textXML) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textXML);
		return doc;
	}
}
