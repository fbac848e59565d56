/*
 * Makes the parent stairs' collider solid when the player enters this sensor and a trigger again
 * when the player leaves; other colliders change nothing.
 */
using UnityEngine;

public class StairsSensorBehaviour : MonoBehaviour {

  private StairsBehaviour stairs;
  private Collider2D stairsCollider;

  private void Awake () {
    stairs = GetComponentInParent<StairsBehaviour>();
    stairsCollider = stairs.GetComponent<Collider2D>();
  }

  private void OnTriggerEnter2D (Collider2D otherCollider) {
    stairsCollider.isTrigger &= !otherCollider.gameObject.CompareTag ("Player");
  }

  private void OnTriggerExit2D (Collider2D otherCollider) {
    stairsCollider.isTrigger |= otherCollider.gameObject.CompareTag ("Player");
  }

}
