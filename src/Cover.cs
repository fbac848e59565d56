/*
 * The screen cover. FadeIn fades it to black and FadeOut to clear; with reset the cover first
 * jumps to the colour the fade starts from. The subclass draws it through FadeTo and SetColor.
 */
using UnityEngine;
using System.Collections;

public abstract class Cover : SingletonBehaviour<Cover> {

	public IEnumerator FadeIn(float time, bool reset = false){
		if(reset){
			SetColor(new Color(0,0,0,0));
		}
		yield return StartCoroutine(FadeTo(time, Color.black));
	}

	public IEnumerator FadeOut(float time, bool reset = false){
		if(reset){
			SetColor(Color.black);
		}
		yield return StartCoroutine(FadeTo(time, new Color(0,0,0,0)));
	}

	public abstract IEnumerator FadeTo(float time, Color color);

	public abstract void SetColor(Color color);
}
