/*
 * While a Player-layer collider is inside this trigger, the parent's collider ignores it so the
 * player passes through; collision comes back on exit.
 */
using UnityEngine;

public class OneWayPlatformTrigger : MonoBehaviour {

  private void OnTriggerEnter2D (Collider2D collider) {
    if (collider.gameObject.layer == LayerMask.NameToLayer ("Player")) {
      Physics2D.IgnoreCollision(transform.parent.GetComponent<Collider2D>(), collider, true);
    }
	}

	private void OnTriggerExit2D (Collider2D collider) {
		if (collider.gameObject.layer == LayerMask.NameToLayer ("Player")) {
			Physics2D.IgnoreCollision(transform.parent.GetComponent<Collider2D>(), collider, false);
    }
	}
}
