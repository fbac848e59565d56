/*
 * A full-screen black quad that fades the scene in on entry and dims it while the interpreter is
 * in MENU state. Start subscribes to StateChanged, scales the quad to 1920 by 1080, and then
 * either starts the entry fade or stays solid black. OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class BlackCover : Cover {

	private Renderer _renderer;

	public float FadeInDelay;

	public float FadeInTime = 1f;

	public bool FadeInOnEnter = true;

	// Use this for initialization
	void Start () {
		_renderer = GetComponent<Renderer>();
		Interpreter.Instance.StateChanged += StateChanged;

		_renderer.transform.localScale = new Vector3(1920f, 1080f, 1f);
		_renderer.material.color = new Color(0,0,0,0);

		if(FadeInOnEnter){
			StartCoroutine(FadeInWithDelay());
		}else{
			_renderer.sortingOrder = 10000;
			_renderer.material.color = Color.black;
		}
	}
	
	void OnDestroy () {
		Interpreter.Instance.StateChanged -= StateChanged;
	}

	public IEnumerator FadeInWithDelay(){
		// A positive delay holds solid black above everything before the fade starts.
		if(FadeInDelay > 0){
			_renderer.sortingOrder = 10000;
			_renderer.material.color = Color.black;
			yield return new WaitForSeconds(FadeInDelay);
		}
		StartCoroutine(FadeOut(FadeInTime, true));
	}

	public override IEnumerator FadeTo (float time, Color color){
		GetComponent<Renderer>().sortingOrder = 10000; //Over all visual elements
		float count = 0;
		Color startColor = GetComponent<Renderer>().material.color;
		// Lerps from the colour the cover has when the call starts, so with time 2 the colour is
		// halfway after one second. The final assignment snaps to the exact target because count
		// rarely lands on time.
		while(count < time){
			_renderer.material.color = Color.Lerp(startColor, color, count / time);
			count += Time.deltaTime;
			yield return 0;
		}
		_renderer.material.color = color;
	}
	
	public override void SetColor (Color color){
		_renderer.material.color = color;
	}

	/// <summary>
	/// Only entering MENU sets this flag, so changes between other states don't clear a cover that
	/// a fade has set.
	/// </summary>
	private bool opened = false;
	public void StateChanged(object sender, System.EventArgs args){
		if(Interpreter.Instance.State == Interpreter.STATE.MENU){
			_renderer.material.color = new Color(0,0,0,0.5f);
			_renderer.sortingOrder = 10000;
			opened = true;
		}else if(opened){
			_renderer.material.color = Vector4.zero;
			_renderer.sortingOrder = 10000;
			opened = false;
		}
	}
}
