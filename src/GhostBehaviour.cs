/*
 * Moves the object toward the player's position at Speed units per second in FixedUpdate, but only
 * after SetActive(true); Reset stops the chase and puts it back where it stood at Start.
 */
using UnityEngine;

public class GhostBehaviour : MonoBehaviour
{
    public float Speed;

    private bool chasing;
    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        if (!chasing) return;

        Vector3 target = PlayerController.Instance.transform.position;
        target.z = transform.position.z;
        transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);
    }

    public void SetActive(bool value)
    {
        chasing = value;
    }

    public void Reset()
    {
        chasing = false;
        transform.position = startPosition;
    }
}
