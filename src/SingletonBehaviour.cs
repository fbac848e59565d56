/*
 * Static access to one T: each Awake registers itself, and only an empty slot triggers a scene
 * search.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    public static T Instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType(typeof(T)) as T;
            }

            return _instance;
        }
    }

    public virtual void Awake()
    {
        _instance = this as T;
    }
}
