/*
 * Reacts to 2D trigger entries by checking whether the entering object is named Ball.
 */
using UnityEngine;

public class BasketBehaviour : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name == "Ball")
        {            
        }
    }
}
