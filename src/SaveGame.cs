/*
 * Saves and loads one game slot as XML, holding the scene name plus the Interpreter's MapData. The
 * static Save, Load and Exists methods go through a strategy chosen once, which stores the text
 * under the PlayerPrefs key "save"; a strategy that writes "save.dat" is also defined. ApplySave
 * puts loaded data back into the Interpreter and returns the scene name for the caller to load.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Text;
using System.IO;

[XmlRoot("SaveGame")]
public class SaveGame  {
    

	private const string SAVE_KEY = "save";
	private static readonly AbstractSaveStrategy CurrentStrategy = 
		new PlayerPrefsSaveStrategy (SAVE_KEY);

	[XmlAttribute] public string scene_name;
	[XmlElement] public Interpreter.MapData map_data;

	private class FileSaveStrategy : AbstractSaveStrategy {
		
		private const string FILE_EXTENSION = ".dat";
		
		public FileSaveStrategy(string key) : base(key){}
		
		public string FileName{
			get{
				return key + FILE_EXTENSION;
			}
		}
		
		
		public override void Save(SaveGame savegame){
			XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
			XmlWriterSettings settings = DefaultSettings;
			// CloseOutput makes disposing the writer also close the FileStream.
			settings.CloseOutput = true;
			FileStream stream = File.Create(key + FILE_EXTENSION);
			using (XmlWriter writer = XmlWriter.Create(stream, settings)) {
				serializer.Serialize(writer, savegame);
			}
		}
		public override bool Exists(){
			return File.Exists (FileName);
		}
		
		public override SaveGame Load(){
			XmlSerializer deserializer = new XmlSerializer(typeof(SaveGame));
			FileStream reader = new FileStream(key + FILE_EXTENSION, FileMode.Open, FileAccess.Read);
			// With DtdProcessing.Prohibit, a document containing a DTD throws instead of loading.
			SaveGame savegame = deserializer.Deserialize(XmlReader.Create(reader, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit })) as SaveGame;
			reader.Close ();
			return savegame;

		}
	}
	
	private class PlayerPrefsSaveStrategy : AbstractSaveStrategy {
		
		public PlayerPrefsSaveStrategy(string key) : base(key){}
		
		public override void Save(SaveGame savegame){
			XmlSerializer serializer = new XmlSerializer(typeof(SaveGame));
			XmlWriterSettings settings = DefaultSettings;
			using (StringWriter textWriter = new StringWriter()) {
				using (XmlWriter writer = XmlWriter.Create(textWriter, settings)) {
					serializer.Serialize(writer, savegame);
				}
				// The save is stored as one string under the key, so each save overwrites the
				// previous one.
				PlayerPrefs.SetString(key, textWriter.ToString());
			}
		}
		public override bool Exists(){
			return PlayerPrefs.HasKey (key);
		}

		public override SaveGame Load(){
			string data = PlayerPrefs.GetString (key);
			XmlSerializer deserializer = new XmlSerializer(typeof(SaveGame));
			XmlReaderSettings settings = new XmlReaderSettings();
			using (TextReader textReader = new StringReader(data)) {
				using (XmlReader reader = XmlReader.Create(textReader, settings)) {
					return (SaveGame)deserializer.Deserialize(reader);
				}
			}
			
		}
	}
	
	private abstract class AbstractSaveStrategy {

		protected string key;
		public AbstractSaveStrategy(string key){
			this.key = key;
		}

		/// <summary>
		/// Returns a fresh settings object on every access, so changes such as CloseOutput don't
		/// carry over into other saves.
		/// </summary>
		protected XmlWriterSettings DefaultSettings{ get{
			return new XmlWriterSettings () {
					Encoding = new UnicodeEncoding(false, false), 
					Indent = false, 
					OmitXmlDeclaration = false
				};
		}}
		public abstract void Save(SaveGame savegame); 
		public abstract SaveGame Load();
		public abstract bool Exists();
	}

	//Returns SceneName
	public string ApplySave(){
		Interpreter.Instance.SetData(map_data);
		return scene_name;
	}

	public static SaveGame Load(){
		// Returns null when nothing has been saved.
		return Exists () ? CurrentStrategy.Load () :  null;
	}

	public static bool Exists(){
		return CurrentStrategy.Exists ();
	}

	public static void Save(string scene_name){
		SaveGame save = new SaveGame();
		// Takes the Interpreter's current MapData instance and serializes it straight away.
		save.map_data = Interpreter.Instance.GetData();
		save.scene_name = scene_name;
		CurrentStrategy.Save(save);
	}
}
