/*
 * Throws a player-tagged body upward on contact, zeroing its velocity first so the push ignores
 * how fast it landed.
 */
using UnityEngine;

public class BoucingPlatformBehaviour : MonoBehaviour
{
    public float Intensity = 400;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.CompareTag("Player"))
        {
            collision.rigidbody.velocity = Vector2.zero;
            collision.rigidbody.AddForce(new Vector2(0, Intensity));
        }
    }
}
