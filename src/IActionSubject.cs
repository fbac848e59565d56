/*
 * Contract for objects that perform an action through Do and expose their Unity GameObject.
 */
using UnityEngine;

public interface IActionSubject {
	void Do();
	GameObject GetGameObject();
}
