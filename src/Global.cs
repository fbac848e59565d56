/*
 * Gives one shared T per type: the getter finds one in the scene or creates a hidden, unsaved
 * object, and Awake keeps the first across scene loads and destroys duplicates.
 */
using UnityEngine;

public class Global<T> : MonoBehaviour where T : Component {
 
	private static T _instance;
 
	public static T Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(T)) as T;
 
				if(_instance == null){
					var obj = new GameObject();
					obj.hideFlags = HideFlags.HideAndDontSave;
					_instance = obj.AddComponent(typeof(T)) as T;
				}
   
			}
			return _instance;
		}
	}
	public virtual void Awake(){
		DontDestroyOnLoad(gameObject);
		if(_instance == null){
			_instance = this as T;
		}else if(_instance != this){
			Destroy(gameObject);
		}
	}
}
