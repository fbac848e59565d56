using UnityEngine;

public class Global<T> : MonoBehaviour where T : Component {
 
	private static T _instance;
 
	public static T Instance{
		get{
			if(Global<T>._instance == null){
				Global<T>._instance = FindObjectOfType(typeof(T)) as T;
 
				if(Global<T>._instance == null){
					var obj = new GameObject();
					obj.hideFlags = HideFlags.HideAndDontSave;
					Global<T>._instance = obj.AddComponent(typeof(T)) as T;
				}
   
			}
			return Global<T>._instance;
		}
	}
	public virtual void Awake(){
		DontDestroyOnLoad(gameObject);
		if(Global<T>._instance == null){
			Global<T>._instance = this as T;
		}else if(Global<T>._instance != this){
			Destroy(gameObject);
		}
	}
}
