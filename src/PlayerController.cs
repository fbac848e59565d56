/*
 * Drives the player character. Every frame it refreshes the grounded flag and hands Update and
 * FixedUpdate to the current PlayerState, which moves the body and replaces itself through Change
 * and the SetState message. It keeps two interaction slots, a general action and a grab action,
 * each replaced by priority and mirrored into the ActionTip and GrabActionTip tooltips with
 * translated text. Climb messages from ClimbBehaviour move a jumping or falling player into
 * climbing, and MoveBy walks the player by injecting input.
 */
using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class PlayerController : SingletonBehaviour<PlayerController>
{
    /// <summary>
    /// These layers are checked in this order, and OneWayGround is also the only layer the player
    /// can drop through.
    /// </summary>
    private static readonly string[] groundLayers = new string[] { "Ground", "OneWayGround" };

    public float Speed;
    public float JumpForce;

    public Transform GroundCheckLeft;
    public Transform GroundCheckRight;

    public Renderer Arm;

    /// <summary>
    /// These are arm sorting orders: GrabOn(true) lifts the arm to 102, above items at 101, and
    /// GrabOn(false) puts it back at 101.
    /// </summary>
    public const int BASE_PLAYER_LAYER = 100;
    public const int BASE_ITEMS_LAYER = 101;
    public const int BASE_ARM_LAYER = 102;

    [HideInInspector]
    public bool grounded = false;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public GameObject currentGround;

    /// <summary>
    /// Unit direction along the floor, set from contact normals in OnCollisionStay2D; grounded
    /// walking moves along it, so slopes are followed.
    /// </summary>
    [HideInInspector]
    public Vector3 GroundVector;

    /// <summary>
    /// Scripted input of -1, 0 or 1, set by MoveBy and added to the horizontal axis in
    /// PlayerState.FixedUpdate.
    /// </summary>
    public float ControlledInput { get; private set; }
    public Rigidbody2D _rigidBody2D { get; private set; }


    public bool FacingLeft = false;

    private PlayerState State = null;
    private PlayerAction Action = null;
    /// <summary>
    /// Holds a LeaveGrabAction while an item is carried, and GrabbingItem relies on that.
    /// </summary>
    private PlayerAction GrabAction = null;

    private void Start()
    {
        Time.timeScale = 1.3f;
        Cursor.visible = false;

        GroundVector = Vector3.right;
        animator = GetComponent<Animator>();

        grounded = true;
        State = new PlayerStateBase(this);
        Action = new NoAction(this);
        GrabAction = new NoAction(this);

        // Applies the interpreter's current idle state now, and the subscription below then
        // follows later changes.
        HandleStateChanged(null, null);
        _rigidBody2D = GetComponent<Rigidbody2D>();

        Interpreter.Instance.StateChanged += HandleStateChanged;
    }

    private void HandleStateChanged(object sender, EventArgs e)
    {
        IControl.KeyboardEnabled = !Interpreter.Instance.Idling;

        if (IControl.KeyboardEnabled)
            Debug.Log("IControl.KeyboardEnabled è true");
        else
            Debug.Log("IControl.KeyboardEnabled è false");
    }

    private void OnDestroy()
    {
        Interpreter.Instance.StateChanged -= HandleStateChanged;
    }

    private void Update()
    {
        CheckGrounded();
        State.Update();
    }

    private void FixedUpdate()
    {
        State.FixedUpdate();

        // Limit Maximum falling speed
        var velocity = _rigidBody2D.velocity;
        // Caps falling speed at 10 units per second; rising and sideways speed are left alone.
        if (velocity.y < -10)
            _rigidBody2D.velocity = new Vector2(velocity.x, -10);
    }

    private void CanClimb(GameObject collided)
    {
        // A handle is grabbed only when its x scale sign differs from the player's, and only from
        // jumping or falling. Ropes in CanClimbRope skip the facing check.
        if (!IsOppositeDirection(collided.transform))
            return;

        if (State.Is(typeof (PlayerStateJumping)) || State.Is(typeof (PlayerStateFalling)))
        {
            State.Change(new PlayerStateClimbing(this));
        }
    }

    private void CanClimbRope (GameObject collided)
    {
        if (State.Is(typeof (PlayerStateJumping)) || State.Is(typeof (PlayerStateFalling)))
        {
            State.Change(new PlayerStateClimbingRope(this));
        }
    }

    private bool IsOppositeDirection(Transform other)
    {
        return !Mathf.Sign(transform.localScale.x).Equals(Mathf.Sign(other.localScale.x));
    }

    public void UpdateGrabbing()
    {
        // An active GrabActionTip runs the grab action alone. Otherwise an active ActionTip runs
        // the general action and then activates GrabActionTip.
        if (GrabActionTip.Instance.Actived)
        {
            GrabAction.Do();
        }
        else if (ActionTip.Instance.Actived)
        {
            Action.Do();
            GrabActionTip.Instance.Actived = true;
        }
    }

    public void AnimationEnded()
    {
        State.AnimationEnded();
    }

    public void CheckGrounded()
    {
        currentGround = null;
        // Cleared first, so currentGround is set only if the line between the two foot checks hits
        // ground this frame.
        grounded = CheckGroundPositionByPoints(GroundCheckLeft.position, GroundCheckRight.position);
    }

    public void PlatformGetOff()
    {
        // Only a OneWayGround being stood on can be dropped through. Once the collision is
        // ignored, the ground checks skip that collider too.
        if (InputDescendPlatform() && currentGround != null && currentGround.layer == LayerMask.NameToLayer("OneWayGround"))
        {
            currentGround.SendMessage("IgnoreCollision", this.GetComponent<Collider2D>());
            Physics2D.IgnoreCollision(this.GetComponent<Collider2D>(), currentGround.GetComponent<Collider2D>());
        }
    }

    static private bool InputDescendPlatform()
    {
        // Web and mobile builds drop on a near-full downward axis; other builds use the Drop
        // button.
        if (Application.isWebPlayer || Application.isMobilePlatform)
        {
            return IControl.GetAxis("Vertical") < -0.99;
        }
        else
        {
            return IControl.GetButtonDown("Drop");
        }
    }

    public void Jump()
    {
        _rigidBody2D.AddForce(Vector2.up * JumpForce);
    }

    public void Flip()
    {
        FacingLeft = !FacingLeft;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    public System.Collections.IEnumerator MoveBy(Vector2 amount)
    {
        // Only x is used. ControlledInput stays at -1 or 1 until the x position passes the
        // destination, checked after each physics step, and then returns to 0. A zero x sets 1 and
        // resets it at once.
        var destination = transform.position + new Vector3(amount.x, amount.y, 0);

        if (destination.x < transform.position.x)
        {
            this.ControlledInput = -1;
            while (destination.x < transform.position.x)
                yield return new WaitForFixedUpdate();
        }
        else
        {
            this.ControlledInput = 1;
            while (destination.x > transform.position.x)
                yield return new WaitForFixedUpdate();
        }

        this.ControlledInput = 0;
    }

    public void Change(AbstractState<PlayerController> newState)
    {
        State.Change(newState);
    }

    /// <summary>
    /// Called by name through SendMessage, and anything that is not a PlayerState is stored as
    /// null.
    /// </summary>
    void SetState(AbstractState<PlayerController> newState)
    {
        State = newState as PlayerState;
    }

    public PlayerState GetState()
    {
        return State;
    }

    public Vector3 FootPosition { get { return transform.position + 0.1f * Vector3.down; } }

    public void SetAction(PlayerAction newAction)
    {
        // Replaces the slot only if it is empty or the new Priority is strictly higher, so of two
        // priority-0 actions the first one stays.
        if ((Action.GetType() == typeof (NoAction)) || (Action.Priority < newAction.Priority))
        {
            Action = newAction;
            SetMessageTip(newAction);
        }
    }

    public void SetGrabAction(PlayerAction newAction)
    {
        if ((GrabAction.GetType() == typeof (NoAction)) || (GrabAction.Priority < newAction.Priority))
        {
            Debug.Log("SET GRAB ACTION " + newAction.ToString());
            GrabAction = newAction;
            SetGrabMessageTip(newAction);
        }
    }

    public void UnsetGrabAction(PlayerAction newAction = null)
    {
        // Without an argument the slot is always cleared; with one, only if that action is the one
        // held. Clearing hides the grab tip and lowers the arm.
        if (newAction == null || GrabAction == newAction)
        {
            Debug.Log("UNSET GRAB ACTION " + ((newAction == null)?"null":newAction.ToString()));
            GrabAction = new NoAction(this);
            SetGrabMessageTip(GrabAction);
            GrabOn(false);
        }
    }

    public void InternalGrabOn()
    {
        // The last animator layer serves as the grab overlay, and weight 1 shows it.
        animator.SetLayerWeight(animator.layerCount - 1, 1);
    }

    public void GrabOn(bool value)
    {
        if (value)
        {
            Arm.sortingOrder = BASE_ARM_LAYER;
        }
        else
        {
            Arm.sortingOrder = BASE_ITEMS_LAYER;
            // Turning on only raises the arm; InternalGrabOn shows the overlay later, after the
            // grab animation.
            animator.SetLayerWeight(animator.layerCount - 1, 0);
        }
    }

    public void UnsetAction(Type type)
    {
        if (Action.GetType() == type)
        {
            Action = new NoAction(this);
            SetMessageTip(Action);
        }
    }

    public void UnsetAction(PlayerAction newAction)
    {
        if (Action == newAction)
        {
            Action = new NoAction(this);
            SetMessageTip(Action);
        }
    }

    public GameObject GrabbingItem()
    {
        return (GrabAction.GetType() == typeof (LeaveGrabAction))
            ? GrabAction.GetToolTipSubject()
            : null;
    }

    private Translation.TranslationManager Translate
    {
        get { return GetComponent<Translation.TranslationManager>(); }
    }

    private bool CheckGroundPositionByDirection(Vector3 groundCheckPosition)
    {
        foreach (var groundLayer in groundLayers)
        {
            var mask = 1 << LayerMask.NameToLayer(groundLayer);
            var hits = Physics2D.LinecastAll(transform.position, groundCheckPosition, mask);

            foreach (var hit in hits)
            {
                if (hit && !Physics2D.GetIgnoreCollision(hit.collider, this.GetComponent<Collider2D>()))
                {
                    currentGround = hit.transform.gameObject;
                    return true;
                }
            }
        }

        return false;
    }

    private bool CheckGroundPositionByPoints(Vector3 left, Vector3 right)
    {
        foreach (var groundLayer in groundLayers)
        {
            var mask = 1 << LayerMask.NameToLayer(groundLayer);
            // Per layer, Ground first, the first hit whose collision with the player is not
            // ignored becomes currentGround.
            var hits = Physics2D.LinecastAll(left, right, mask);

            foreach (var hit in hits)
            {
                if (hit && !Physics2D.GetIgnoreCollision(hit.collider, this.GetComponent<Collider2D>()))
                {
                    currentGround = hit.transform.gameObject;
                    return true;
                }
            }
        }

        return false;
    }

    private void SetGrabMessageTip(PlayerAction newAction)
    {
        if (newAction.Message != null)
        {
            var msg = Translate[newAction.Message];
            var data = newAction.Data.Select(s => Translate[s]).ToArray();
            GrabActionTip.Instance.SetMessage(msg, newAction.GetToolTipSubject(), data);
        }
        else
        {
            GrabActionTip.Instance.UnsetMessage();
        }
    }

    private void SetMessageTip(PlayerAction newAction)
    {
        if (newAction.Message != null)
        {
            var msg = Translate[newAction.Message];
            ActionTip.Instance.SetMessage(msg, newAction.GetToolTipSubject());
        }
        else
        {
            ActionTip.Instance.UnsetMessage();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        foreach (var groundLayer in groundLayers)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(groundLayer))
            {
                // Landing while moving down or level zeroes all velocity, which lets
                // PlayerStateFalling see zero speed and return to the base state.
                if (_rigidBody2D.velocity.y <= 0)
                    _rigidBody2D.velocity = Vector2.zero;
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        foreach (var groundLayer in groundLayers)
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer(groundLayer) && collision.contacts.Length > 0)
            {
                var normal = collision.contacts[0].normal;

                // The normal is turned a quarter clockwise: a floor normal (0, 1) gives (1, 0),
                // and a slope normal (-0.6, 0.8) gives (0.8, 0.6). A sideways normal, as from a
                // wall, gives plain right.
                if (normal.y == 0)
                    GroundVector = Vector2.right;
                else
                    GroundVector = new Vector2(normal.y, -normal.x);
            }
        }
    }
}
