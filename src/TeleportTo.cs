/*
 * A script-callable teleport fades the cover in, optionally turns the player to face Left, moves
 * them to Destination, waits a second and fades the cover out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportTo : MonoBehaviour, ICallable
{

    public Vector3 Destination;
    public bool Flip;
    public bool Left;

    IEnumerator Teleport()
    {
        yield return StartCoroutine(Cover.Instance.FadeIn(1));
        // The player is flipped only when Flip is set and their current facing differs from Left.
        if ((Flip) && (Left != PlayerController.Instance.FacingLeft))
            PlayerController.Instance.Flip();

        PlayerController.Instance.transform.position = Destination;
        yield return new WaitForSeconds(1);
        yield return StartCoroutine(Cover.Instance.FadeOut(1));        
    }

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "Teleport");
    }
    
    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion
}
