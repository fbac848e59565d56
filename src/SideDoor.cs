/*
 * When the player touches the door, sets the interpreter to EVENT and waits for vertical motion to
 * stop. It then enters or exits depending on facing against EnterFrom, walks the player MoveAmount
 * the way they face, waits for the building, and sets NONE.
 */
using UnityEngine;
using System.Collections;

public class SideDoor : Door {

  public enum Direction {
    Left,
    Right
  }

  public SideDoor.Direction EnterFrom;
  public float MoveAmount = 1f;

  private void OnTriggerEnter2D (Collider2D collider) {
    if (collider.gameObject.CompareTag ("Player")) {
      Interpreter.Instance.State = Interpreter.STATE.EVENT;
      StartCoroutine(MovePlayer(PlayerController.Instance.FacingLeft? -1 : 1));
    }
  }

  private IEnumerator MovePlayer (int direction) {
    var player = PlayerController.Instance;
    while (player._rigidBody2D.velocity.y != 0f) {
      yield return 0;
    }

    if (PlayerController.Instance.FacingLeft == (EnterFrom == SideDoor.Direction.Left))
      Enter();
    else
      Exit();

    yield return StartCoroutine (player.MoveBy (Vector2.right * (MoveAmount * direction)));

    while (CurrentBuilding.Busy) {
      yield return 0;
    }

    Interpreter.Instance.State = Interpreter.STATE.NONE;
  }
}
