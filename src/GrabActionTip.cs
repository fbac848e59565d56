/*
 * A hint for the "Grab" button that moves above the Action hint when both are showing. It also
 * hides its canvas while the interpreter is in any non-NONE state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GrabActionTip : BaseActionTip<GrabActionTip> {
    protected override bool ActionPressed(){
        return IControl.GetButtonDown("Grab");
    }

	protected override void Start ()
	{
		base.Start ();
		Interpreter.Instance.StateChanged += HandleStateChanged;
	}

	private static readonly Vector3 AVOID_COVER_OFFSET = Vector3.up;

	void OnDestroy ()
	{
		Interpreter.Instance.StateChanged -= HandleStateChanged;
	}
	
	protected override void UpdateSubject(){
		if(Subject != null){
			if(ActionTip.Instance.Enabled){
				// Moves the hint one unit up so it doesn't overlap the Action hint.
				textComponent.transform.position = Subject.transform.position + AVOID_COVER_OFFSET;
			}else{
				textComponent.transform.position = Subject.transform.position;
			}
		}
	}

	void HandleStateChanged (object sender, EventArgs e)
	{
		imageComponent.GetComponentInParent<Canvas>().enabled = !Interpreter.Instance.Idling;
	}
}
