/*
 * Gives the game's texts by key, read from an XML file of <string key="...">text</string>
 * elements. A key with no text gives itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Translation {
	public class TranslationManager : MonoBehaviour, ITranslatable {

		public TextAsset TextFile;

		/// <summary>
		/// A later &lt;string&gt; element with a key already read replaces the earlier text.
		/// </summary>
		private Dictionary<string, Translation> translations = new Dictionary<string, Translation>();

		void Awake(){
			XmlDocument document = XMLManager.ReadXML(TextFile, true);
			foreach(XmlElement element in document.GetElementsByTagName("string")){
				Set(element.GetAttribute("key"), new Translation(element.InnerText));
			}
		}

		public string this[string key]{
			get{
				// A missing key comes back as itself, so this["pick"] gives "pick" when no string
				// has that key.
				return Contains(key) ? Get(key).Text : key;
			}
		}

		/// <summary>
		/// Gives the manager itself, so m.String[key] reads the same as m[key].
		/// </summary>
		public TranslationManager String{
			get{ return this; }
		}

		#region ITranslatable
		public bool Contains(string key){
			return translations.ContainsKey(key);
		}

		public void Set(string key, Translation translation){
			translations[key] = translation;
		}

		public Translation Get(string key){
			Translation translation;
			translations.TryGetValue(key, out translation);
			// A missing key gives null here, unlike the indexer.
			return translation;
		}

		public void Remove(string key){
			translations.Remove(key);
		}
		#endregion
	}
}
