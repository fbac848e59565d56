/*
 * A script-callable push gives the nearest Rigidbody2D on this object or its parents a rightward
 * force of 150, then waits a second. Separately, a collider named Dog that enters the trigger gets
 * a rightward force of 160.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PullSwingBehaviour : MonoBehaviour, ICallable
{
    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "PullSwing");
    }

    private IEnumerator PullSwing()
    {
        GetComponentInParent<Rigidbody2D>().AddForce(new Vector2(150, 0));
        yield return new WaitForSeconds(1f);        
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name == "Dog")
        {
            collider.GetComponent<Rigidbody2D>().AddForce(new Vector2(160, 0));
        }

    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
