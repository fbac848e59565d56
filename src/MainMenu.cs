/*
 * Makes one menu button react to hover and click. After a one-second lockout, the Selector
 * highlight follows the mouse. A click locks all buttons, fades the screen in, and then starts,
 * continues or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenu : MonoBehaviour {

	public GameObject Selector;
	public ActionType ActionToDo;

	public enum ActionType { Start, Continue, Exit}; 

	/// <summary>
	/// Static, so one click locks every button at once, and it starts true so nothing reacts before
	/// Enable runs.
	/// </summary>
	public static bool Idling = true;

	void Start()
	{
		Invoke("Enable", 1f);
	}

	void Enable ()
	{
		Idling = false;
	}

	void OnMouseEnter ()
	{
		if(Idling)
			return;

		Selector.SetActive(true);
	}

	void OnMouseOver()
	{
		if (Idling)
			return;

		if (Input.GetMouseButtonDown(0))
		{
			Idling = true;
			StartCoroutine(TeleportTo());
		}
	}

	void OnMouseExit ()
	{
		if(Idling)
			return;

		Selector.SetActive(false);
	}

	IEnumerator TeleportTo ()
	{
		yield return StartCoroutine(Cover.Instance.FadeIn(1f, true));

		switch (ActionToDo)
		{
			case ActionType.Start:
				Interpreter.Instance.Reset();
				SceneManager.LoadScene("Day1");
				break;
			case ActionType.Continue:
            	SaveGame savegame = SaveGame.Load();
				Interpreter.Instance.SoftReset();
				SceneManager.LoadScene(savegame.ApplySave());
				break;
			case ActionType.Exit:
				Application.Quit();
				break;
		}
	}
}
