/*
 * Opens the pause menu on Cancel, moves the Interpreter state between MENU and NONE, and fades out
 * to the title scene on request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.SceneManagement;
public class GameMenuController : MonoBehaviour {

	private GameObject MenuObject;
	// Use this for initialization
	void Awake () {
		MenuObject = transform.GetChild(0).gameObject;
	}
	
	// Update is called once per frame
	void Update () {
        // Any non-NONE state skips input, MENU included, so an open menu stays open until Close is
        // called from elsewhere.
        if (Interpreter.Instance.Idling)
        {
            return;
        }
		if(IControl.GetButtonDown("Cancel")){
			MenuObject.SetActive(true);
			Interpreter.Instance.State = Interpreter.STATE.MENU;
		}else{
			Close();
		}
	}

	public void Close(){
		MenuObject.SetActive(false);
		Interpreter.Instance.State = Interpreter.STATE.NONE;
	}
	public void BackToTitles(){
		// Disabling the EventSystem stops further UI input during the fade.
		FindObjectOfType<EventSystem>().enabled = false;
		StartCoroutine(ToTitles());
	}
	private IEnumerator ToTitles(){
		yield return StartCoroutine(Cover.Instance.FadeIn(1f, true));
		SceneManager .LoadScene("TitleScreen");
	}
}
