/*
 * Parses a TextAsset's text into an XmlDocument and skips comments; a null asset gives an empty
 * document when create is true, otherwise null.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class XMLManager {

	public static XmlDocument ReadXML(TextAsset file, bool create = false) {
		XmlDocument xmlDoc = new XmlDocument();

		if (file == null) {
			return create ? xmlDoc : null;
		}
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreComments = true;
		var stringReader = new StringReader (file.text);
		var reader = XmlReader.Create (stringReader, settings);
		xmlDoc.Load(reader);
		return xmlDoc;
	}
}
