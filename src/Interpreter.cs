/*
 * Global game state: the current interpreter state with a change event, conversion from screen to
 * UI units on a canvas 1080 units high, and MapData holding the switches, self switches and
 * variables that SaveGame serializes. Setting State raises StateChanged only when the value
 * differs. SoftReset clears session fields but keeps MapData, while Reset also replaces MapData.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class Interpreter : Global<Interpreter> {

	#region State
	public enum STATE {NONE, EVENT, MENU, TELEPORTING}
	public event System.EventHandler StateChanged;

	public STATE State { 
		get{
			return state;
		} 
		set{
			if(state != value){
				// Logs a warning but still allows a change between two active states.
				if(value != STATE.NONE && state != STATE.NONE){
					Debug.LogWarning("Changing from two active states!!! Very dangerous! From " + state + " to " + value);
				}
				state = value;
				if(StateChanged != null){
					StateChanged(this, EventArgs.Empty);
				}
			}
		}
	}
	public bool Idling{
		get{ 
			return state != STATE.NONE;
		}
	}
	#endregion
	#region UI Coordinates

	private const float MaxDPI = 1080f;
	public static float ScreenToUICoordinate(float coordinate){
		// Scales to a canvas 1080 units high, so on a 720-pixel screen a coordinate of 360 becomes
		// 540.
		return coordinate * (MaxDPI / Screen.height);
	}
	public static Vector2 ScreenToUIPoint(Vector2 coordinate){
		return coordinate * (MaxDPI / Screen.height);
	}
	public static float ScreenWidth{
		get{ 
			return Screen.width * (MaxDPI / Screen.height);
		}
	}
	#endregion
	public void ForceRefresh(){
		if(StateChanged != null){
			StateChanged (this, System.EventArgs.Empty);
		}
	}

	#region Data

	private MapData mapData = new MapData();

	[XmlRoot("MapData")]
	public class MapData {
		[XmlAttribute] public int itemSelected;
		[XmlAttribute] public int iconID;
		[XmlAttribute] public string iconSubject;
		
		[XmlElement] public SerializableDictionary<int, int> switches;
		[XmlElement] public SerializableDictionary<int, int> selfSwitches;
		[XmlElement] public SerializableDictionary<int, int> variables;
	 
		public MapData() {
			iconID = 0;
            itemSelected = -1;
			switches = new SerializableDictionary<int, int>();
			selfSwitches = new SerializableDictionary<int, int>();
			variables = new SerializableDictionary<int, int>();
		}
	}
	public void SetVariable(int key, int value){
		mapData.variables[key] = value;
	}
	/// <summary>
	/// Unset variables read 0, except key 2, which reads -1; that is the same value SoftReset
	/// writes.
	/// </summary>
	public int GetVariable(int key){
        if (mapData.variables.ContainsKey(key))
        {
            return mapData.variables[key];
        }
        else if(key == 2)
        {
            return -1;
        }
        else
        {
            return 0;
        }
	}

	public int GetSwitch(int key){
        if (mapData.switches.ContainsKey(key))
        {
            return mapData.switches[key];
        }
        return 0;
	}
	public void SetSwitch(int key, int value){
		if(value != 0 && value != 1){
			throw new ArgumentException("Parameter cannot be " + value, "value"); 
		}
		mapData.switches[key] = value;
	}

	private int SelfSwitchKey(int key, int map_id, int event_id){
		// Keys 0 to 48 stay below the per-event step of 50. For example, map 2, event 3, key 5
		// gives 20155.
		if(key < 0 || key >= 49){
			throw new ArgumentException("Parameter cannot be " + key, "key");
		}
		return 10000 * map_id + 50 * event_id + key;
	}
	public int GetSelfSwitch(int key, int map_id, int event_id){
		int code = SelfSwitchKey(key, map_id, event_id);
        if (mapData.selfSwitches.ContainsKey(code))
        {
            return mapData.selfSwitches[code];
        }
        return 0;
		
	}
	public void SetSelfSwitch(int key, int map_id, int event_id, int value){
		if(value != 0 && value != 1){
			throw new ArgumentException("Parameter cannot be " + value, "value");
		}
		int code = SelfSwitchKey(key, map_id, event_id);
		mapData.selfSwitches[code] = value;
	}

	public int GetKey(int index){
		switch(index){
		case 0: return IControl.GetButtonDown("Submit") ? 1 : 0;
		}
		return 0;
	}
	#endregion

	#region Cursor
	Texture2D _defaultCursor;
	Texture2D DefaultCursor{
		get{
			// The texture is cached after the first successful load; a failed load returns null
			// and is retried on the next access.
			return _defaultCursor == null ? _defaultCursor = Resources.Load("Cursor/cursor_X3_Y3") as Texture2D : _defaultCursor;
		}
	}
	#endregion

	#region ActionTip
	/// <summary>
	/// The icon fields live in MapData and are therefore saved, while the mouse fields below are
	/// not.
	/// </summary>
	public int IconID{
		get{ return mapData.iconID; } 
		set{ mapData.iconID = value; } 
	}

	public string IconSubject{
		get{ return mapData.iconSubject; } 
		set{ mapData.iconSubject = value; } 
	}

	int _mouseID;
	public int MouseID{
		get{ return _mouseID; }
		set{ _mouseID = value; }
	}

	string _mouseSubject;
	public string MouseSubject{
		get{ return _mouseSubject; }
		set{ _mouseSubject = value; }
	}
	#endregion
	
	public void SoftReset(){
		// Assigning the field directly bypasses the setter's warning and event; ForceRefresh then
		// notifies listeners once.
		state = STATE.NONE;
		spawnPoint = null;
		speaker = "Player";
		_mouseID = 0;
		_mouseSubject = null;
		mapData.iconID = 0;
		mapData.iconSubject = null;
		spawnPosition = Vector2.zero;
		events = new Dictionary<int, string>();
		SetVariable(2, -1);
		ForceRefresh();
	}
	public void Reset(){
		SoftReset();
		// The -1 that SoftReset writes goes into the old data, but the new MapData still reads -1
		// through GetVariable's default.
		mapData = new MapData();
	}

	public string spawnPoint;
	public Vector2 spawnPosition = Vector2.zero;
	public string speaker = "Player";
	public Dictionary<int, string> events = new Dictionary<int, string>();
	private STATE state;

	public MapData GetData(){
		// Returns the live instance, and SaveGame.Save serializes this same object.
		return mapData;
	}

	public void SetData(MapData data){
		mapData = data;
	}

}
