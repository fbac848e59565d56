/*
 * Keeps at most one mask alive. Each new mask becomes Current and runs the previous mask's
 * Destroy, which waits DisappearAfter seconds, plays Reverse, and removes the object two seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class MaskBehaviour : MonoBehaviour
{
    private Animator animator;
	public float DisappearAfter = 15;

    public static MaskBehaviour Current;

    void Awake()
    {
        animator = GetComponent<Animator>();

		if(Current != null)
		{
			StartCoroutine(Current.Destroy());
            Current = null;
		} 

        Current = this;
    }

    public IEnumerator Destroy()
    {
		yield return new WaitForSeconds(DisappearAfter);
        animator.Play("Reverse");
		
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
    }
}
