/*
 * Door that offers the player an enter or exit prompt while the player is in its trigger. It takes
 * the message from EnterKey or ExitKey depending on whether switch 1 says the player is already
 * inside. After each transition it replaces the prompt so it offers the opposite move.
 */
using UnityEngine;

public class BuildingDoor : Door
{
    public string EnterKey;
    public string ExitKey;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!collider.gameObject.CompareTag("Player")) return;

        // Outside (switch 1 at 0), GenerateAction(true) is built, so the EnterKey message is
        // shown.
        PlayerController.Instance.SetAction(GenerateAction(!IsInside()));
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (!collider.gameObject.CompareTag("Player")) return;

        PlayerController.Instance.UnsetAction(typeof(CurrentAction));
    }

    public override void Do()
    {
        if (CurrentBuilding.Busy) return;

        // The old prompt is removed before the transition, and Enter or Exit then installs its
        // successor.
        PlayerController.Instance.UnsetAction(typeof(CurrentAction));

        base.Do();
    }

    protected override void Enter()
    {
        base.Enter();
        PlayerController.Instance.SetAction(GenerateAction(false));
    }

    protected override void Exit()
    {
        base.Exit();
        PlayerController.Instance.SetAction(GenerateAction());
    }

    private PlayerAction GenerateAction(bool enter = true)
    {
        return new CurrentAction(PlayerController.Instance, this) { Message = enter ? EnterKey : ExitKey };
    }
}
