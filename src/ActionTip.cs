/*
 * Shows an on-screen hint text that follows a game object, with an icon beside it, and records
 * each frame whether the hint's button was pressed. The generic base caches its Text and child
 * Image in Start and moves the text onto the subject after every physics step through a coroutine.
 * Subclasses choose the button through ActionPressed, and ActionTip reads "Action". SetMessage and
 * UnsetMessage show and clear the hint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ActionTip : BaseActionTip<ActionTip> {
    protected override bool ActionPressed(){
        return IControl.GetButtonDown("Action");
    }
}


public abstract class BaseActionTip<T> : SingletonBehaviour<T> where T: Component{
    protected Text textComponent;
    protected Image imageComponent;
    protected GameObject Subject;

    protected abstract bool ActionPressed();

    // Use this for initialization
    protected virtual void Start () {
        textComponent = GetComponent<Text>();
		imageComponent = GetComponentInChildren<Image>();
		// On web and mobile builds the icon is parked far outside the view instead of being
		// disabled, because SetMessage re-enables it.
		if(Application.isWebPlayer  || Application.isMobilePlatform){
			imageComponent.rectTransform.anchoredPosition = new Vector2(-9999,-9999);
		}
		imageComponent.enabled = false;

		StartCoroutine(LateFixedTick());
	}

	private IEnumerator LateFixedTick(){
		while(true){ 
			yield return new WaitForFixedUpdate();
			UpdateSubject();
		}
	}

	public bool Actived{ get; set; }

	// Update is called once per frame
	protected void Update () {
        // This is overwritten every frame, so Actived is true only on the frame the button went
        // down.
        Actived = ActionPressed();
	}
	
	protected virtual void UpdateSubject(){
		if(Subject != null){
			textComponent.transform.position = Subject.transform.position;
		}
	}
	
	public void SetMessage(string message, GameObject subject, params string[] interpolatedData){
		Subject = subject;
		imageComponent.enabled = true;
		textComponent.text = string.Format(message, interpolatedData);
        Vector3 pos = imageComponent.rectTransform.localPosition;
        // Places the icon to the left of the centred text, so a preferredWidth of 200 gives x =
        // -120.
        pos.x = -textComponent.preferredWidth / 2 - 20f;
        imageComponent.rectTransform.localPosition = pos;
	}
	public void UnsetMessage(){
		imageComponent.enabled = false;
		textComponent.text = string.Empty;
		Subject = null;
	}

	public bool Enabled { get {
			return imageComponent.enabled;
		}
	}
}
