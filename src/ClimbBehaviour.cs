/*
 * Reports overlaps with objects on the Handle or Rope layer up the hierarchy as CanClimb or
 * CanClimbRope, passing along the touched object.
 */
using UnityEngine;

public class ClimbBehaviour : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Handle"))
			SendMessageUpwards("CanClimb", other.gameObject);
		else if (other.gameObject.layer == LayerMask.NameToLayer("Rope"))
			SendMessageUpwards("CanClimbRope", other.gameObject);
	}
}
