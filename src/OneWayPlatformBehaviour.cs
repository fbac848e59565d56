/*
 * Makes this object's collider ignore collisions with a given collider.
 */
using UnityEngine;

public class OneWayPlatformBehaviour : MonoBehaviour {

  void IgnoreCollision (Collider2D otherCollider2D) {
    Physics2D.IgnoreCollision (otherCollider2D, GetComponent<Collider2D>(), true);
  }
}
