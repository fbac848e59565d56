/*
 * A script-callable coroutine makes the player drop the item they hold, then destroys that item
 * one frame later. HasCoroutine accepts only the name DestroyItem, and the explicit interface
 * method starts the coroutine by that name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyGrabbingItemBehavoiur : MonoBehaviour, ICallable
{
    private IEnumerator DestroyItem()
    {
        GameObject item = PlayerController.Instance.GrabbingItem();

        if (item != null)
        {
            item.SendMessage("Drop");
            PlayerController.Instance.UnsetGrabAction();
        }

        yield return 0;

        // Runs one frame after the drop, which happens only when an item was held.
        Destroy(item);
        PlayerController.Instance.UnsetGrabAction();
    }

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "DestroyItem");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
