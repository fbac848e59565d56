/*
 * Implements the player's state machine. Each state runs OnCreate from its constructor, and Change
 * runs the old state's OnDestroy, then sends SetState so PlayerController holds the new instance.
 * The base PlayerState walks on the horizontal axis and moves to jumping or falling. Subclasses
 * add idle with interaction, busy, handle and rope climbing, falling, jumping and grabbing,
 * setting animator flags on entry and clearing them on exit.
 */
using UnityEngine;

public abstract class AbstractState<T> where T : Component
{
    protected T subject;

    public AbstractState(T subject)
    {
        this.subject = subject;
        // Runs before any subclass constructor body, so PlayerStateGrab's callback is still unset
        // during its OnCreate.
        OnCreate();
    }

    protected abstract void OnCreate();
    protected abstract void OnDestroy();

    public abstract void Update();
    public abstract void FixedUpdate();

    public abstract void AnimationEnded();

    public void Change(AbstractState<T> newState)
    {
        OnDestroy();
        // SetState happens at once, but the old state's Update keeps running.
        subject.SendMessage("SetState", newState);
    }

    public bool Is(System.Type type)
    {
        // An exact type match, so a PlayerStateJumping does not count as PlayerStateFalling here.
        return GetType() == type;
    }
}

public class PlayerState : AbstractState<PlayerController>
{
    public PlayerState(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
        oldPosition = subject.transform.localPosition;
    }

    protected override void OnDestroy()
    {
    }

    public override void Update()
    {
        if (IControl.GetButtonDown("Jump") && subject.grounded)
        {
            Change(new PlayerStateJumping(subject));
        }

        if (!subject.grounded)
        {
            Change(new PlayerStateFalling(subject));
        }

        subject.PlatformGetOff();
    }

    public override void FixedUpdate()
    {
        var hAxis = IControl.GetAxisRaw("Horizontal");

        // Control by AI
        hAxis = hAxis + subject.ControlledInput;

        // Combined input within ±0.2 counts as none and anything else as full speed: 0.5 gives 1,
        // and keyboard -1 plus scripted +1 gives 0.
        if (hAxis < 0.2 && hAxis > -0.2)
            hAxis = 0f;
        else
            hAxis = Mathf.Sign(hAxis); // Normalize to 1 or -1

        MoveBy(hAxis);
    }


    private Vector3 oldPosition;

    public void MoveBy(float amount)
    {
        var trans = subject.transform;

        // Calculate velocity
        float delta = Mathf.Abs(oldPosition.x - trans.localPosition.x);
        oldPosition = trans.localPosition;

        // Grounded moves follow the slope, while airborne moves are purely horizontal.
        if (subject.grounded)
            trans.localPosition += amount*Time.deltaTime*subject.Speed*subject.GroundVector;
        else
            trans.localPosition += amount*Time.deltaTime*subject.Speed*Vector3.right;

        // The walk animation plays only if x moved more than 0.01 since the last step, so pushing
        // against a wall shows standing.
        float horizontalSpeed = (delta > 0.01f) ? Mathf.Abs(amount) : 0;
        subject.animator.SetFloat("Speed", horizontalSpeed);

        if ((amount > 0 && subject.FacingLeft) || (amount < 0 && !subject.FacingLeft))
            subject.Flip();
    }

    public override void AnimationEnded()
    {
    }
}

public class PlayerStateBase : PlayerState
{
    public PlayerStateBase(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
    }

    protected override void OnDestroy()
    {
    }

    public override void Update()
    {
        base.Update();
        // Only this state handles interaction input, so nothing is picked up while airborne,
        // climbing, busy or grabbing.
        subject.UpdateGrabbing();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }
}

public class PlayerStateBusy : PlayerState
{
    public PlayerStateBusy(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
    }

    protected override void OnDestroy()
    {
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        subject.animator.SetFloat("Speed", 0f);
        subject.animator.SetBool("Flying", false);
    }
}

public class PlayerStateClimbing : PlayerState
{
    public PlayerStateClimbing(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
        subject.animator.SetBool("Climb", true);
        var rigidbody = subject.GetComponent<Rigidbody2D>();
        // Gravity is saved and zeroed so the player hangs on the handle, and OnDestroy restores it
        // before the next state's OnCreate.
        initialGravity = rigidbody.gravityScale;

        rigidbody.gravityScale = 0;
        rigidbody.velocity = Vector2.zero;
    }

    protected override void OnDestroy()
    {
        Debug.LogWarning("Fine climbing");
        subject.GetComponent<Rigidbody2D>().gravityScale = initialGravity;
        subject.animator.SetBool("Climb", false);
    }

    public override void Update()
    {
        // A fresh up press climbs off by jumping, and a fresh down press lets go.
        var axis = IControl.GetAxisDown("Vertical");

        if (axis > 0) //Just going up
        {
            subject.GetComponent<Rigidbody2D>().isKinematic = false;
            Change(new PlayerStateJumping(subject));
            Debug.Log("Climb!");
        }
        else if (axis < 0) //Just going down
        {
            Change(new PlayerStateFalling(subject));
            Debug.Log("Mollo!");
        }
    }

    public override void FixedUpdate()
    {
    }

    private float initialGravity;
}

public class PlayerStateClimbingRope : PlayerState
{
    public PlayerStateClimbingRope(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
        subject.animator.SetBool("Climb", true);
        // Kinematic, so only FixedUpdate's direct vertical moves shift the player on the rope.
        subject.GetComponent<Rigidbody2D>().isKinematic = true;
    }

    protected override void OnDestroy()
    {
        subject.GetComponent<Rigidbody2D>().isKinematic = false;
        subject.animator.SetBool("Climb", false);
    }

    public override void Update()
    {
        
    }

    public override void FixedUpdate()
    {
        var vAxis = IControl.GetAxis("Vertical");
        Debug.Log(vAxis);
        subject.transform.localPosition += vAxis * Time.deltaTime * subject.Speed * Vector3.up;
    }
}

public class PlayerStateFalling : PlayerState
{
    public PlayerStateFalling(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
        subject.animator.SetTrigger("FallTrigger");
        subject.animator.SetBool("Flying", true);
    }

    protected override void OnDestroy()
    {
        subject.animator.SetBool("Flying", false);
    }

    public override void Update()
    {
        // Returns to the base state only when grounded and fully still; OnCollisionEnter2D zeroes
        // velocity on landing for this.
        if (subject.grounded)
        {
            var velocity = subject.GetComponent<Rigidbody2D>().velocity.sqrMagnitude;

            //Fine jump
            if (velocity == 0)
            {
                Change(new PlayerStateBase(subject));
            }
        }
    }
}

public class PlayerStateGrab : PlayerState
{
    private System.Action callback;

    public PlayerStateGrab(PlayerController player, System.Action callback) : base(player)
    {
        this.callback = callback;
    }

    protected override void OnCreate()
    {
        subject.animator.SetBool("Grab", true);
    }

    protected override void OnDestroy()
    {
        subject.animator.SetBool("Grab", false);
    }

    public override void Update()
    {
        subject.animator.SetFloat("Speed", 0f);
    }

    public override void FixedUpdate()
    {
    }

    public override void AnimationEnded()
    {
        // Grabs the item and installs the leave action, shows the arm overlay, then hands control
        // back to the base state.
        this.callback();
        subject.InternalGrabOn();
        Change(new PlayerStateBase(subject));
    }
}

/// <summary>
/// Inherits the falling state's landing check, so a jump ends the same way a fall does.
/// </summary>
public class PlayerStateJumping : PlayerStateFalling
{
    public PlayerStateJumping(PlayerController player) : base(player)
    {
    }

    protected override void OnCreate()
    {
        // The base OnCreate is not called, so FallTrigger is not set, and the jump force is
        // applied once, on entry.
        subject.Jump();
        subject.animator.SetTrigger("JumpTrigger");
        subject.animator.SetBool("Flying", true);
        subject.animator.SetFloat("Speed", 0f);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        subject.animator.SetFloat("Speed", 0f);
    }
}
