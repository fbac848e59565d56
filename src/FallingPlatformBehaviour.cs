/*
 * Makes a platform drop away after the player rests on it. Touching starts a DisappearAfter timer,
 * and leaving early cancels it. When the timer expires, the disappear animation plays on every
 * child Animator and the collider switches off. A second timer restores the collider with the
 * appear animation after ReappearAfter seconds.
 */
using UnityEngine;
using System.Collections;

public class FallingPlatformBehaviour : MonoBehaviour
{
    public string AppearAnimation;
    public string DisappearAnimation;

    /// <summary>
    /// Number of seconds before platform disappear after player on.
    /// </summary>
    public float DisappearAfter = 2;

    /// <summary>
    /// Number of seconds before platform reappears after it starts disappearing.
    /// </summary>
    public float ReappearAfter = 2;

    Animator[] animators;

    void Start()
    {
        animators = GetComponentsInChildren<Animator>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Each new contact restarts the countdown instead of stacking timers.
            StopAllCoroutines();
            StartCoroutine(Disappear(collision.collider));
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving cancels only while the collider is on. Once the platform has vanished, the
        // pending reappear timer must keep running.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && GetComponent<Collider2D>().enabled)
        {
            StopAllCoroutines();
        }
    }

    IEnumerator Appear(Collider2D otherCollider2D)
    {
        Debug.Log("Start Reappearing");
        yield return new WaitForSeconds(ReappearAfter);

        // An empty name skips the animation, but the collider is still switched.
        if (AppearAnimation != string.Empty)
        {
            foreach (Animator animator in animators)
            {
                animator.Play(AppearAnimation);
            }
        }

        GetComponent<Collider2D>().enabled = true;
    }

    IEnumerator Disappear(Collider2D otherCollider2D)
    {
        Debug.Log("Start Disappearing");
        yield return new WaitForSeconds(DisappearAfter);

        StartCoroutine(Appear(otherCollider2D));

        if (DisappearAnimation != string.Empty)
        {
            foreach (Animator animator in animators)
            {
                animator.Play(DisappearAnimation);
            }
        }

        GetComponent<Collider2D>().enabled = false;
    }
}
