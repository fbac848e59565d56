/*
 * Sets how an object shows and collides depending on whether it belongs to the world the
 * interpreter currently shows. When ForcedActive is set, or Inside matches the inside switch, its
 * sprites are opaque and collide with the player. Otherwise they are half transparent, ignore the
 * player and are fully frozen. The check runs on Awake and again on each interpreter StateChanged
 * event, and the handler is removed on destroy.
 */
using UnityEngine;

public class InsideOutsideHouse : MonoBehaviour {
	public bool Inside;
	public bool ForcedActive { get; set; }

  private void Awake () {

		// Update rendering of sprites
    UpdateInsideOutside();
    
    // Update rendering of sprites when state is changed
    Interpreter.Instance.StateChanged += HandleStateChanged;
  }

  private void OnDestroy () {
    Interpreter.Instance.StateChanged -= HandleStateChanged;
  }

  void HandleStateChanged (object sender, System.EventArgs e) {
    UpdateInsideOutside();
  }

  private void UpdateInsideOutside () {
		if(ForcedActive || Inside == IsWorldInside) {
			foreach (var sprite in GetComponentsInChildren<SpriteRenderer>()) {
				sprite.material.color = Color.white;
				UpdateSortingLayer(sprite);
			}
			IgnoreAll(false);
		} else {
			foreach (var sprite in GetComponentsInChildren<SpriteRenderer>()) {
				sprite.material.color = new Color(1, 1, 1, 0.5f);
				UpdateSortingLayer(sprite);
			}
			IgnoreAll(true);
		}
  }

  public void UpdateSortingLayer (Renderer sprite) {
    // Forced-active sprites go to ColorItems; otherwise sprites move between the two layers to
    // match Inside, and sprites on any other layer keep their layer.
    if (ForcedActive && (sprite.sortingLayerName == "ColorItemsInside" || sprite.sortingLayerName == "ColorItems"))
      sprite.sortingLayerName = "ColorItems";
    else if (!Inside && sprite.sortingLayerName == "ColorItemsInside")
      sprite.sortingLayerName = "ColorItems";
    else if (Inside && sprite.sortingLayerName == "ColorItems")
      sprite.sortingLayerName = "ColorItemsInside";
  }

  public static bool IsWorldInside {
    get {
      return Interpreter.Instance.GetSwitch(1 /* Inside sprite */) > 0;
    }
  }

  void IgnoreAll (bool value) {
    // ignore player collision and Fall
    var player = PlayerController.Instance.GetComponent<Collider2D>();
    // Passing true while hidden lets the player pass through objects of the other world.
    foreach (var collider in GetComponentsInChildren<Collider2D>()) {
      Physics2D.IgnoreCollision(player, collider, value);
    }
		// freeze all or only rotation
		foreach (var rigidBody2D in GetComponentsInChildren<Rigidbody2D>()) {
			rigidBody2D.constraints = value ? RigidbodyConstraints2D.FreezeAll : RigidbodyConstraints2D.FreezeRotation;
		}
  }
}
