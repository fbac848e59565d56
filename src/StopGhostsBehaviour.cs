/*
 * A script-callable sequence deactivates the ghosts among this object's children and fades the
 * cover in. It then moves the player to Destination, resets the ghosts, waits a second and fades
 * the cover out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StopGhostsBehaviour : MonoBehaviour, ICallable
{
    public Vector3 Destination;

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "StopGhosts");
    }

    private IEnumerator StopGhosts()
    {
        foreach (var ghost in GetComponentsInChildren<GhostBehaviour>())
        {
            ghost.SetActive(false);            
        }

        yield return StartCoroutine(Cover.Instance.FadeIn(1));

        var player = PlayerController.Instance;
        player.transform.position = Destination;

        // The reset happens after the player has moved, while the cover is still faded in.
        foreach (var ghost in GetComponentsInChildren<GhostBehaviour>())
        {
            ghost.Reset();         
        }

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(Cover.Instance.FadeOut(1));
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }
    #endregion
}
