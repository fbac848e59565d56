/*
 * Plays a one-time scripted jump out of bed when the player stays in the trigger while climbing.
 * It puts the interpreter in its event state, freezes the player's physics and moves the player
 * along the BabyJump path. Afterwards it restores the saved constraints, clears the event state
 * and starts a dialogue.
 */
using UnityEngine;
using System.Collections;

public class OutOfBed : MonoBehaviour {

    /// <summary>
    /// Keeps the sequence from starting again on later stay callbacks.
    /// </summary>
    private bool done = false;

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            PlayerController player = PlayerController.Instance;
            if (!done && player.GetState().GetType() == typeof(PlayerStateClimbing))
            {
                done = true;
                Interpreter.Instance.State = Interpreter.STATE.EVENT;
                StartCoroutine(JumpOut());
            }
        }
    }

    IEnumerator JumpOut()
    {
        yield return new WaitForSeconds(0.5f);
        var player = PlayerController.Instance;
        var constraints = player._rigidBody2D.constraints;        
        player._rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;    
        var options = iTween.Hash("path", iTweenPath.GetPath("BabyJump"), "easeType", iTween.EaseType.linear, "time", 1f);
        player.Change(new PlayerStateJumping(player));
        iTween.MoveTo(player.gameObject, options);
        // Waits until every iTween on the player has finished before restoring the saved
        // constraints.
        while (iTween.Count(player.gameObject) > 0)
            yield return 0;
        player._rigidBody2D.constraints = constraints;        
        Interpreter.Instance.State = Interpreter.STATE.NONE;     
        DialogueOnMap.StartByName("D1_Jump_out_of_bed");
    }

}
