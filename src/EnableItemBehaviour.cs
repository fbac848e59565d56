/*
 * A script-callable coroutine activates the assigned Item one frame after it starts; EnableItem is
 * the only name HasCoroutine accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnableItemBehaviour : MonoBehaviour, ICallable
{
    public GameObject Item;
    
    private IEnumerator EnableItem()
    {
        yield return 0;

        Item.SetActive(true);

    }

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "EnableItem");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
