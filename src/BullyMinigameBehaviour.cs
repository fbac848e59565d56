/*
 * Runs a boss fight as a small state machine. In Idle the enemy turns toward the player and starts
 * an Attack coroutine that waits, winds up, charges sideways and returns to Idle. Any wall contact
 * not handled as a player hit enters Hit, which counts an enemy hit and returns to Idle after 3
 * seconds. Touching the player while idle or charging knocks them back and counts a player hit,
 * with a one-second grace period. Update checks the counters each frame: three enemy hits evaluate
 * OperationOnWin and end in EndDead, and three player hits evaluate OperationOnDie and end in End.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BullyMinigameBehaviour : MonoBehaviour {

    private enum StateMachine
    {        
        Idle,
        PrepareCharge,
        Charge,
        Hit,
        End,
        EndDead,
    }

    [HideInInspector]
    public bool FacingLeft;
    
    public string OperationOnWin;
    public string OperationOnDie;

    private Animator animator;
    private StateMachine State;
    private int Hits;
    /// <summary>
    /// Times the player has been struck; reaching 3 ends the fight in End.
    /// </summary>
    private int PlayerHit;
    /// <summary>
    /// Set for one second after a player hit, so repeated collision callbacks count as one hit.
    /// </summary>
    private bool JustHit;

    private IEnumerator CurrentAction;

    void Start()
    {
        animator = GetComponent<Animator>();
        ChangeState(StateMachine.Idle);
        Hits = 0;
        PlayerHit = 0;
        JustHit = false;
    }

    void Update()
    {
        UpdateState();
        // Once End or EndDead is reached, the counters are no longer checked, so the win or die
        // operation is evaluated only once.
        if (State == StateMachine.End || State == StateMachine.EndDead)
            return;
        // Enemy hits are checked first, so if both counters reach 3 in the same frame, the win
        // branch is taken.
        if (Hits >= 3)
        {
            Evaluator.EvalOperation(OperationOnWin, 0);
            Interpreter.Instance.ForceRefresh();
            ChangeState(StateMachine.EndDead);
        }
        else if (PlayerHit >= 3)
        {
            Evaluator.EvalOperation(OperationOnDie, 0);
            Interpreter.Instance.ForceRefresh();
            ChangeState(StateMachine.End);
        }
    }

    private void UpdateState()
    {
        switch (State)
        {
            case StateMachine.PrepareCharge:
                break;

            case StateMachine.Charge:
                break;

            case StateMachine.Hit:
                break;

            case StateMachine.Idle:
                UpdateFlip();
                break;
        }
    }

    private void ChangeState(StateMachine newState)
    {
        State = newState;

        switch (State)
        {
            case StateMachine.PrepareCharge:
                animator.Play("Charge");
                break;

            case StateMachine.Charge:
                animator.Play("Charge");
                break;

            case StateMachine.Hit:
                animator.Play("Hit");
                Hits++;
                Debug.Log(Hits);
                // Restart runs by name after 3 seconds, returning to Idle and starting a fresh
                // attack.
                Invoke("Restart", 3);
                break;

            case StateMachine.Idle:
                animator.Play("Idle");
                // Each entry to Idle starts a new Attack and keeps its handle, so HitPlayer and
                // the wall collision can stop it.
                CurrentAction = Attack();
                StartCoroutine(CurrentAction);
                break;

            case StateMachine.End:
                animator.Play("Idle");
                StopAllCoroutines();
                CurrentAction = null;
                break;

            case StateMachine.EndDead:
                animator.Play("Dead");
                StopAllCoroutines();
                // Cancels pending Restart and NotJustHit calls, so the dead enemy does not go back
                // to Idle.
                CancelInvoke();
                CurrentAction = null;
                break;
        }
    }

    IEnumerator Attack()
    {
        // The int overload of Random.Range excludes its maximum, so the wait is 2 or 3 seconds.
        yield return new WaitForSeconds(Random.Range(2, 4));
        ChangeState(StateMachine.PrepareCharge);

        yield return new WaitForSeconds(.5f);
        ChangeState(StateMachine.Charge);

        // Pushes 400 units toward the facing side; FacingLeft was last set by UpdateFlip while the
        // enemy was idle.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(FacingLeft ? -400 : 400, 0));

        yield return new WaitForSeconds(2);
        CurrentAction = null;
        Restart();
    }

    private void Restart()
    {
        ChangeState(StateMachine.Idle);
    }

    private void UpdateFlip()
    {
        PlayerController player = PlayerController.Instance;
        if (player.transform.position.x > transform.position.x)
        {
            FacingLeft = false;
            Flip();
        }
        else
        {
            FacingLeft = true;
            Flip();
        }
    }

    public void Flip()
    {
        // Mirrors only when the sign of x scale disagrees with FacingLeft, where a positive scale
        // means facing right. For example, scale.x 1 with FacingLeft true becomes -1, and a second
        // call leaves it at -1.
        if (transform.localScale.x > 0 && FacingLeft || transform.localScale.x < 0 && !FacingLeft)
        {
            var scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
    }

    private void HitPlayer()
    {
        // OnCollisionStay2D fires every physics step, so JustHit keeps one contact from being
        // counted many times.
        if (!JustHit)
        {
            PlayerHit++;
            Debug.Log(PlayerHit);
            JustHit = true;
            // Stops the running attack and goes back to Idle, which starts a new Attack coroutine.
            if (CurrentAction != null)
                StopCoroutine(CurrentAction);
            CurrentAction = null;
            Restart();
            Invoke("NotJustHit", 1);
        }
    }

    private void NotJustHit()
    {
        JustHit = false;
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player") && State == StateMachine.Charge)
        {            
            Rigidbody2D rigidbody = collision.rigidbody;
            // A player with zero vertical velocity gets an upward push of 100, and one with zero
            // horizontal velocity is pushed 300 along the relative collision velocity.
            if (rigidbody.velocity.y == 0)
            {
                rigidbody.AddForce(new Vector2(0, 100));
            }
            if (rigidbody.velocity.x == 0)
            {
                rigidbody.AddForce(collision.relativeVelocity.normalized * 300);
            }

            HitPlayer();
        }                
    }

    void OnCollisionEnter2D(Collision2D collision)
    {        
        if (collision.collider.CompareTag("Player") && State == StateMachine.Idle)
        {
            // Pushes the player 200 toward the enemy's facing side and 100 upward.
            collision.rigidbody.AddForce(new Vector2(FacingLeft ? -200 : 200, 100));

            HitPlayer();
        }
        else if (collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {            
            // Any wall contact not handled above, in whatever state, stops the current attack
            // before entering Hit.
            if (CurrentAction != null)
                StopCoroutine(CurrentAction);
            
            ChangeState(StateMachine.Hit);
        }
    }

}
