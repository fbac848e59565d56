/*
 * Moves this object to the right every physics step, at Speed world units per second.
 */
using UnityEngine;

public class EndingManBehaviour : MonoBehaviour {

	public float Speed;

	void FixedUpdate()
	{
		transform.position += Vector3.right * Time.deltaTime * Speed;
	}
}
