/*
 * PlayAnimation is a script-callable sequence that starts AnimationName on the player's animator,
 * waits AnimationTime seconds, then returns to Stand. StartAnimation and StopAnimation can also be
 * called alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAnimationBehaviour : MonoBehaviour, ICallable
{
	
    public string AnimationName;
    public float AnimationTime;

    private IEnumerator PlayAnimation()
    {
        // Each step is awaited in turn, so the stop runs only after both the start and the full
        // wait.
        yield return StartCoroutine(StartAnimation());
        yield return new WaitForSeconds(AnimationTime);
        yield return StartCoroutine(StopAnimation());
    }

    private IEnumerator StartAnimation()
    {

        var animator = PlayerController.Instance.animator;

        animator.Play(AnimationName);
        // Layer 1's weight drops to 0 while the animation plays; StopAnimation sets it to 0.8.
        animator.SetLayerWeight(1, 0.0f);

        yield return 0;
    }

    private IEnumerator StopAnimation()
    {
        var animator = PlayerController.Instance.animator;
        animator.SetLayerWeight(1, 0.8f);
        animator.Play("Stand");
        yield return 0;
    }

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "PlayAnimation" || name == "StartAnimation" || name == "StopAnimation");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
