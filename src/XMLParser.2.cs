using UnityEngine;
using System.Xml;

/// <summary>
/// Base for the table managers below; every table is read from a TextAsset under Resources/Xml, so
/// the file name is given without folder or extension.
/// </summary>
public class XMLParser : MonoBehaviour {
	// Loading XML files that are located in Resources folder
	public XmlDocument LoadXML(string _fileName) {
        TextAsset xmlData = Resources.Load("Xml/"+_fileName, typeof(TextAsset)) as TextAsset;
		return StringToXML(xmlData.text);
	}

	// Converting XML string to XmlDocument
	public XmlDocument StringToXML(string textXML) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textXML);
		return doc;
	}
}
