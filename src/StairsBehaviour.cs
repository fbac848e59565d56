/*
 * Stairs that collide with the player or with items only when these are above them.
 */
using UnityEngine;

internal interface IPlayerActivable {
  bool Active { get; }
}

public class StairsBehaviour : MonoBehaviour, IPlayerActivable {

  private Collider2D _collider;
  private PlayerController _player;

  public bool Active { get; private set; }

  private bool playerOverStairs;

  private void Start () {
    _collider = GetComponent<Collider2D>();
    _player = PlayerController.Instance;

    // ingonre player
    SetEnabled (_player.gameObject, false);
  }

  private void FixedUpdate () {
    UpdatePlayer();
    UpdateItems();
  }

  private void UpdatePlayer() {

    // is current ground
    if (_player.grounded) {
      playerOverStairs = false;
      // Collision stays on while the player stands on these stairs.
      if (_player.currentGround != gameObject) {
        SetEnabled (_player.gameObject, false);
      }
    } else {
      // Latches true: once the player is seen above during a jump, it stays true until they are
      // grounded.
      playerOverStairs = playerOverStairs || IsUpper (_player.GroundCheckLeft.position, _player.GroundCheckRight.position);
      // while jumping check line of sight
      if (playerOverStairs) {
        SetEnabled (_player.gameObject, true);
      }
    }
  }

  private void UpdateItems() {
    // enable items when upper
    foreach (var item in GameObject.FindObjectsOfType<GrabbableItem>()) {
      var shouldCollide = IsUpper (item.transform.position, item.transform.position);
      Physics2D.IgnoreCollision (_collider, item.GetComponent<Collider2D>(), !shouldCollide);
    }
  }

  void SetEnabled (GameObject o, bool value) {
    Active = value;
    Physics2D.IgnoreCollision (_collider, o.GetComponent<Collider2D>(), !Active);
  }

  /// <summary>
  /// True when the points lie within the collider's x range, left.y lies in (min.y, max.y], and a
  /// linecast between them hits no part of this collider.
  /// </summary>
  bool IsUpper (Vector3 left, Vector3 right) {

    // bound check
    if (right.x > _collider.bounds.max.x)
      return false;
    if (left.x < _collider.bounds.min.x)
      return false;
    if (left.y > _collider.bounds.max.y)
      return false;
    if (left.y <= _collider.bounds.min.y)
      return false;

    // tiles are not true Trigger, so we have to preven collison when the player
    // pass and interact
    var hits = Physics2D.LinecastAll (left, right);
    foreach (var hit in hits) {
      if (hit.collider == _collider) {
        return false;
      }
    }
    return true;
  }
}
