/*
 * Teleport variant: it runs Cover's FadeIn, flips the player when Flip is set and facing differs
 * from Left, evaluates ConditionWhenScreenIsBlack, refreshes, moves the player, waits a second,
 * then fades out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TeleportWithSwitch : TeleportTo {
	public string ConditionWhenScreenIsBlack;

	private IEnumerator Teleport() {
		yield return StartCoroutine(Cover.Instance.FadeIn(1, true));

		if (Flip && Left != PlayerController.Instance.FacingLeft)
			PlayerController.Instance.Flip();
		Evaluator.EvalOperation(ConditionWhenScreenIsBlack);
		Interpreter.Instance.ForceRefresh();
		PlayerController.Instance.transform.position = Destination;

		yield return new WaitForSeconds(1);

		yield return StartCoroutine(Cover.Instance.FadeOut(1, true));
	}
}
