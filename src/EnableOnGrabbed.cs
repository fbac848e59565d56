/*
 * Every frame, shows and enables the attached image and button only while the player holds an item
 * or the grab action tip is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class EnableOnGrabbed : MonoBehaviour {

    private Image image;
    private SimpleButton button;
	
	private void Awake () {
	   image = GetComponent<Image>();
	   button = GetComponent<SimpleButton>();	
	}
	
	private void Update () {
        bool enable = PlayerController.Instance.GrabbingItem() != null || GrabActionTip.Instance.Enabled;
	   image.enabled = enable;
	   button.enabled = enable;
	}

}
