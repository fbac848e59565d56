/*
 * Activates every ghost in Ghosts when the player enters the trigger and deactivates them all when
 * the player leaves; other colliders are ignored.
 */
using UnityEngine;

public class GhostSpawnBehaviour : MonoBehaviour
{
    public GhostBehaviour[] Ghosts;

    void OnTriggerEnter2D(Collider2D collider)
    {
        Enable(collider, true);
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        Enable(collider, false);
    }

    private void Enable(Collider2D collider, bool value)
    {
        if (collider.CompareTag("Player"))
        {
            foreach (var ghost in Ghosts)
            {
                ghost.SetActive(value);
            }
        }
    }
}
