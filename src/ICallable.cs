/*
 * Contract for looking up and starting a named coroutine, returning Unity's Coroutine handle.
 */
using UnityEngine;

public interface ICallable {
	bool HasCoroutine(string name);
	Coroutine StartCoroutine(string name);
}
