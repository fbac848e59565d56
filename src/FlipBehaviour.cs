using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A script-callable coroutine mirrors a target horizontally by negating its x scale, then waits
/// half a second before it finishes.
/// </summary>
public class FlipBehaviour : MonoBehaviour, ICallable
{
    public GameObject subject;

    private IEnumerator Flip()
    {
        // Falls back to this component's own transform when no subject is assigned.
        if (subject != null)
        {
            var scale = subject.transform.localScale;
            scale.x *= -1;
            subject.transform.localScale = scale;
        }
        else
        {
            var scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }

        // The coroutine ends after this wait, so anything yielding on its Coroutine resumes half a
        // second after the flip.
        yield return new WaitForSeconds(0.5f);
    }

    #region ICallable
    public bool HasCoroutine(string value)
    {
        return (value == "Flip");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }
    #endregion
}
