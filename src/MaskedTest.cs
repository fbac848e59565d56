/*
 * Gives the sprite a new material built from the given shader, with the mask bound to _MaskTex at
 * scale 0.1 and offset 0.5. It logs the mask scale once at start and then every frame.
 */
using UnityEngine;

public class MaskedTest : MonoBehaviour {

	public Shader shader;
	public Texture2D mask;
	
	private SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		var m = new Material(shader);
		
		m.SetTexture("_MaskTex", mask);
		m.SetTextureScale("_MaskTex", new Vector2(0.1f,0.1f));
		Debug.Log(m.GetTextureScale("_MaskTex"));
		m.SetTextureOffset("_MaskTex", new Vector2(0.5f,0.5f));
		
		spriteRenderer.material = m;
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log(spriteRenderer.material.GetTextureScale("_MaskTex"));
	}
}
