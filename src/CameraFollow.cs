/*
 * A camera that snaps to a subject after each physics step unless remote control is on; the
 * subject defaults to the object tagged "Player". MoveTo and MoveClampedTo take control and tween
 * the camera with iTween, and ResetControl hands it back to the following in FixedUpdate.
 * SetSubject switches the target and lets a caller wait until the camera has settled.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : SingletonBehaviour<CameraFollow> {

	public Transform subject;        
	public float xMargin = 1f;    
	public float yMargin = 1f;  
	public float xSmooth = 4.0f; 
	public float ySmooth = 4.0f; 
	public Vector2 maxXAndY;      // The maximum x and y coordinates the camera can have.
	public Vector2 minXAndY;      // The minimum x and y coordinates the camera can have.


	// Use this for initialization
	void Start () {
        remoteControl = false;
        if(subject == null){
		    subject = GameObject.FindGameObjectWithTag("Player").transform;
        }
		transform.position = new Vector3(subject.position.x, subject.position.y, transform.position.z);
	}

	public IEnumerator SetSubject(GameObject subject){
		this.subject = subject.transform;
		Vector3 lastPos = transform.position;
		yield return null;
		// Waits until the camera moves less than about 0.03 units between frames (0.001 squared),
		// and then waits a further half second.
		while((transform.position - lastPos).sqrMagnitude > 0.001f){
			lastPos = transform.position;
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
	}
	
	bool CheckXMargin(){
		return Mathf.Abs(transform.position.x-subject.position.x) > xMargin; 
	}
	
	bool CheckYMargin(){
		return Mathf.Abs(transform.position.y-subject.position.y) > yMargin; 
	}


	bool remoteControl;
	void FixedUpdate () {
		if(subject != null && !remoteControl)
		TrackPlayerExact();
	}
	void TrackPlayerExact(){
		transform.position = new Vector3(subject.position.x, subject.position.y, transform.position.z);
	}


	void TrackPlayer(){
		float targetX = transform.position.x;
		float targetY = transform.position.y;
		// Pulls toward the subject only once it is past the margin. With xSmooth 4 and a 0.02 s
		// frame, the camera covers 8% of the gap.
		if(CheckXMargin()){
			targetX = Mathf.Lerp(transform.position.x, subject.position.x, xSmooth * Time.deltaTime);
		}
		if(CheckYMargin()){
			targetY = Mathf.Lerp(transform.position.y, subject.position.y, ySmooth * Time.deltaTime);
		}
		
		transform.position = new Vector3(targetX, targetY, transform.position.z);
	}
	Vector3 ClampPosition(float targetX, float targetY){
		float maxX = maxXAndY.x;
		float minX = minXAndY.x;
		// A narrower camera widens the allowed x range. For example, aspect 1.5 gives a delta of
		// 0.277424 and a correction of about 1.405 on each side.
		if(GetComponent<Camera>().aspect < 1.777424f){
			float deltaAspect = 1.777424f - GetComponent<Camera>().aspect;
			float correction = (deltaAspect * 10.127015f) / 2.0f;
			maxX += correction;
			minX -= correction;
		}
		targetX = Mathf.Clamp(targetX, minX, maxX);
		targetY = Mathf.Clamp(targetY, minXAndY.y, maxXAndY.y);
		return new Vector3(targetX, targetY, transform.position.z);
	}



	public void GetControl(){
		remoteControl = true;
	}
	/// <summary>
	/// remoteControl stays on after the tween, so the camera stays where it is until ResetControl
	/// is called.
	/// </summary>
	public IEnumerator MoveTo(Vector3 position, float time){
		GetControl();
		Vector3 realDestination = new Vector3(position.x, position.y, transform.localPosition.z);
		iTween.MoveTo(
				gameObject, iTween.Hash(
			"position", realDestination, 
			"easetype", "easeInOutQuad",
			"time", time));
		yield return new WaitForSeconds(time);
	}
	public IEnumerator MoveClampedTo(Vector3 position, float time){
		Vector3 newPosition = ClampPosition(position.x, position.y);
		yield return StartCoroutine(MoveTo(newPosition, time));
	}
	public void ResetControl(){
		remoteControl = false;
	}
	
	/// <summary>
	/// Yields a single frame, so callers do not wait for the shake to end.
	/// </summary>
	public IEnumerator Shake(float seconds){
		iTween.ShakePosition(gameObject, Vector3.left * 0.5f, seconds);
		yield return 0;
	}
}
