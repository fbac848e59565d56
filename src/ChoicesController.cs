/*
 * Shows up to four choice buttons labelled with the keys of a dictionary. PrepareChoices lays them
 * out, the Select methods record the picked index, and WaitChoice sets that key to true once a
 * choice is made.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ChoicesController : MonoBehaviour {
	private Button[] buttons;
	private Text[] texts;
	public int Margin = 100;

	// Use this for initialization
	void Start () {
		buttons = GetComponentsInChildren<Button>();
		texts = GetComponentsInChildren<Text>();
	}

	private int actualChoice;
	public int ActualChoice{
		get{
			return actualChoice;
		}
	}
	public void PrepareChoices(Dictionary<string, bool> choices){
		Start();
		actualChoice = -1;
		for(int i = 0; i < buttons.Length; i++){
			buttons[i].enabled = i < choices.Count;
		}
		string[] keys= new string[choices.Keys.Count];
		choices.Keys.CopyTo(keys, 0);
		// Fewer choices shift the panel down; with Margin 100 and two choices it sits at y = -200.
		GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -Margin * (4 - choices.Count)); 
		for(int i = 0; i < keys.Length; ++i){
			texts[i].text = keys[i];
		}
		if(IControl.KeyboardEnabled){
			buttons[1].Select();
			buttons[0].Select();
		}
	}

	public IEnumerator WaitChoice(Dictionary<string, bool> choices){
		while(actualChoice == -1){
			yield return 0;
		}
		string[] keys= new string[choices.Keys.Count];
		
		choices.Keys.CopyTo(keys, 0);
		// Maps the index back through the same key order that was used for the labels, so the
		// dictionary must not change between the two calls.
		choices[keys[actualChoice]] = true;
	}

	public void SelectFirst(){
		actualChoice = 0;
	}
	public void SelectSecond(){
		actualChoice = 1;
	}
	public void SelectThird(){
		actualChoice = 2;
	}
	public void SelectForth(){
		actualChoice = 3;
	}
}
