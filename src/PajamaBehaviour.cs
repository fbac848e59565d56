/*
 * A script-callable sequence walks the player by Movement, waits a second and turns them around.
 * Behind a faded-in cover, it swaps the player's animator controller and destroys the object named
 * zaino, then removes the cover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PajamaBehaviour : MonoBehaviour, ICallable
{

    public Vector2 Movement;
    public Vector2 Adjust;
    public RuntimeAnimatorController CorrectAnimator;
    
    private IEnumerator Pajamize()
    {
        yield return StartCoroutine(PlayerController.Instance.MoveBy(Movement));

        yield return new WaitForSeconds(1);

        PlayerController.Instance.Flip();

        yield return StartCoroutine(Cover.Instance.FadeIn(1));
        
        // The swap and the removal happen between FadeIn and FadeOut, after the cover has finished
        // fading in.
        PlayerController.Instance.animator.runtimeAnimatorController = CorrectAnimator;
        Destroy(GameObject.Find("zaino"));

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(Cover.Instance.FadeOut(1));
        
    }


    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "Pajamize");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
