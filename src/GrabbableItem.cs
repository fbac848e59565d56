/*
 * Lets the player pick up and carry an item. While the player overlaps its trigger, the item
 * offers the player one cached grab action. Grab parents the item to the keeper, makes its body
 * kinematic and stores its ItemID in an interpreter variable, and Drop reverses these steps. While
 * it is held, LateUpdate places it each frame from the player's state and current sprite name.
 */
using UnityEngine;
using System.Collections.Generic;

internal interface IGrabbable {
	bool Grabbing { get; }
}

public class GrabbableItem : MonoBehaviour, IGrabbable {

	/// <summary>
	/// Offsets for the held item, keyed by the player's sprite name; any name not listed falls back
	/// to Vector3.zero in LateUpdate.
	/// </summary>
	private readonly Dictionary<string, Vector3> ItemPositions = new Dictionary<string, Vector3> {
		{ "grab-1", basePosition },
		{ "grab-2", basePosition },
		{ "grab-3", basePosition },
		{ "grab-4", basePosition },

		{ "JumpItem-1", new Vector3(0f, -0.5f, 0f) },
		{ "JumpItem-2", Vector3.zero },
	};


	private Rigidbody2D _rigidBody2D;

	public string PickMessage;

	public int ItemID;

	public bool Grabbing { get; private set; }

	private Transform originalParent;

	private static readonly Vector3 basePosition = new Vector3(0.5f, -0.7f, 0f);

	private void Awake() {
		_rigidBody2D = GetComponent<Rigidbody2D>();
	}

	private void OnTriggerEnter2D(Collider2D coll) {
    if (coll.gameObject.CompareTag ("Player")) {
      PlayerController.Instance.SetGrabAction(GenerateAction());
    }
  }

	private void OnTriggerStay2D(Collider2D coll) {
		if (coll.gameObject.CompareTag ("Player")) {
			PlayerController.Instance.SetGrabAction(GenerateAction());
		}
	}

  private void OnTriggerExit2D(Collider2D coll) {
    if (coll.gameObject.CompareTag ("Player")) {
      PlayerController.Instance.UnsetGrabAction(GenerateAction());
    }
  }

	private void LateUpdate() {
		if (Grabbing) {
			var player = PlayerController.Instance;
			// Exact type match, so subclasses of PlayerStateBase take the sprite-based branch.
			if (player.GetState().GetType() == typeof(PlayerStateBase)) {
				transform.localPosition = basePosition;
			} else {
				var spriteName = player.GetComponent<SpriteRenderer>().sprite.name;
				transform.localPosition = ItemPositions.ContainsKey(spriteName) ? ItemPositions[spriteName] : Vector3.zero;
			}
		}
	}

	private GrabAction action;

	/// <summary>
	/// Built once and reused, so Set and Unset calls pass the same object; the key is ItemID plus
	/// one, e.g. ItemID 0 gives "item_1".
	/// </summary>
	private PlayerAction GenerateAction() {
		if (action == null) {
			var key = "item_"+(ItemID+1);
			action = new GrabAction(
				PlayerController.Instance,
				this,
				new[] { key });
			action.Message = PickMessage;
		}
		return action;
	}

	public void Grab(GameObject keeper) {
		Grabbing = true;

		Interpreter.Instance.SetVariable(2 /* Inventory obj ID */, ItemID);
		_rigidBody2D.isKinematic = true;

		// Saved so Drop can put the item back under its earlier parent.
		originalParent = transform.parent;
		Utilities.SetParent(transform, keeper.transform);
		transform.localPosition = basePosition;

		GetComponent<InsideOutsideHouse>().ForcedActive = true;
		Interpreter.Instance.ForceRefresh();
	}

	public void Drop() {
		Grabbing = false;

		Interpreter.Instance.SetVariable(2 /* Inventory obj ID */, -1);
		GetComponent<Rigidbody2D>().isKinematic = false;

		transform.localPosition = new Vector3(0, 0, 0);
		Utilities.SetParent(transform, originalParent);

		PlayerController.Instance.SetGrabAction(GenerateAction());

		var ioHouse = GetComponent<InsideOutsideHouse>();
		ioHouse.ForcedActive = false;
		// Once ForcedActive is cleared, the item takes the world's current inside or outside side.
		ioHouse.Inside = Interpreter.Instance.GetSwitch(1 /* Inside sprite */) > 0;

		Interpreter.Instance.ForceRefresh();
	}

}
