/*
 * Builds the main menu when the scene loads, stacking button prefabs upward from y = 1 in steps of
 * 2 units. Exit comes first except in the web player, then Start, then Continue only when a save
 * exists.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	public GameObject ContinuePrefab;
	public GameObject StartPrefab;
	public GameObject ExitPrefab;

	const float BOTTOM_POSITION = 1f;
	const float ELEMENT_HEIGHT = 2f;


	void Awake ()
	{
		float yPosition = BOTTOM_POSITION;
		if(!Application.isWebPlayer)
		{
			CreateButton(ExitPrefab, yPosition);
			yPosition += ELEMENT_HEIGHT;
		}

		CreateButton(StartPrefab, yPosition);
		yPosition += ELEMENT_HEIGHT;

		if(SaveGame.Exists())
		{
			CreateButton(ContinuePrefab, yPosition);
			yPosition += ELEMENT_HEIGHT;
		}
	}

	GameObject CreateButton (GameObject prefab, float yPosition)
	{
		GameObject button = Instantiate(prefab) as GameObject;
		button.transform.position = Vector3.up * yPosition;
		// Passing false keeps the position set above as a local offset under this controller.
		button.transform.SetParent(transform, false);
		return button;
	}
}
