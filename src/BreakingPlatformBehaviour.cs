using UnityEngine;

public class BreakingPlatformBehaviour : MonoBehaviour
{
    /// <summary>
    /// Number of jumps before break in platform
    /// </summary>
    public int NumberOfJumps = 1;


    int jumpsCount;

    /// <summary>
    /// Sound to be player when jump on the platform
    /// </summary>
    public string soundName;
    public string CallbackMethod;

    public string Condition;

    void OnCollisionEnter2D(Collision2D collision)
    {

        if (!collision.gameObject.CompareTag("Player")) return;
        if (collision.relativeVelocity.magnitude <= 1) return;

        jumpsCount += 1;
        MusicManager.Instance.PlaySound(soundName, false, 0.2f);

        if (CallbackMethod != string.Empty)
        {
            SendMessage(CallbackMethod, jumpsCount, SendMessageOptions.DontRequireReceiver);
        }

        if (jumpsCount <= NumberOfJumps) return;

        GetComponent<Collider2D>().enabled = false;
        collision.rigidbody.AddForce(new Vector2(0, 400));

        Evaluator.EvalOperation(Condition, 0);

        Interpreter.Instance.ForceRefresh();
    }
}
