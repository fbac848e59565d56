/*
 * A script-callable spawn instantiates Keys at position, then one frame later parents it under
 * Parent, or under this object's parent when Parent is unset.
 */
using UnityEngine;
using System.Collections;

public class SpawnKeys : MonoBehaviour, ICallable
{
    public GameObject Keys;
    public Vector3 position;    
    public GameObject Parent;

    private IEnumerator FileSpawn()                                    
    {
        var Object = Instantiate(Keys, position, Quaternion.identity) as GameObject;
        yield return 0;
        // SetParent with false keeps the local values, so position ends up relative to the new
        // parent instead of the world.
        if (Parent != null)
            Object.transform.SetParent(Parent.transform, false);
        else
            Object.transform.SetParent(transform.parent, false);                
    }

    #region ICallable
    public bool HasCoroutine(string name)
    {
        return (name == "FileSpawn");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }
    #endregion
}
