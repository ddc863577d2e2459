using UnityEngine;

public partial class XMLParser : MonoBehaviour
{
    /// <summary>
    /// Loads Resources/Xml/&lt;name&gt; as text. It returns null when the asset is missing, but
    /// malformed XML throws from LoadXml. A null XmlResolver stops external entities from being
    /// resolved.
    /// </summary>
    protected System.Xml.XmlDocument LoadXML(string xmlFileName)
    {
        string xmlPath = "Xml/";

        TextAsset textAsset = (TextAsset)Resources.Load(xmlPath + xmlFileName, typeof(TextAsset));
        System.Xml.XmlDocument xmlDoc = null;

        if (textAsset != null)
        {
            xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(textAsset.text);
        }

        return xmlDoc;
    }
}
