using UnityEngine;

public static class Utilities {

	//Keeps the world position and the child's own scale, so it turns with its new parent
	public static void SetParent(Transform child, Transform parent){
		Vector3 scale = child.localScale;
		child.SetParent(parent, true);
		child.localScale = scale;
	}
}
