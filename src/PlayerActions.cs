/*
 * Defines what the player can trigger. Each action wraps the PlayerController and a target, and
 * exposes Do and the object its tooltip points at. PlayerController keeps one general action and
 * one grab action and replaces them by Priority. A GrabAction plays the grab state, and when the
 * animation ends it grabs the item and installs a LeaveGrabAction whose Do drops the item again.
 */
using UnityEngine;

public abstract class AbstractAction<T> where T : Component
{
    protected T subject;
    public AbstractAction(T subject)
    {
        this.subject = subject;
    }

    public abstract void Do();
}

public class CurrentAction : PlayerAction
{
    private IActionSubject current;

    public CurrentAction(PlayerController subject, IActionSubject current) : base(subject)
    {
        this.current = current;
    }

    public override void Do()
    {
        this.current.Do();
    }

    public override GameObject GetToolTipSubject()
    {
        return current.GetGameObject();
    }
}

public class GrabAction : PlayerAction
{
    protected GrabbableItem item;

    public GrabAction(PlayerController subject, GrabbableItem item, params string[] data) : base(subject, data)
    {
        this.item = item;
    }

    public override void Do()
    {
        // Grabbing waits for the grab animation: PlayerStateGrab calls Grab only when that
        // animation reports its end.
        subject.Change(new PlayerStateGrab(subject, Grab));
    }

    private void Grab()
    {
        item.Grab(subject.gameObject);
        subject.SetGrabAction(new LeaveGrabAction(subject, item));
    }

    public override GameObject GetToolTipSubject()
    {
        return item.gameObject;
    }
}

public class LeaveGrabAction : GrabAction
{
    public LeaveGrabAction(PlayerController subject, GrabbableItem item) : base(subject, item)
    {
        // Priority 10 beats the priority-0 GrabAction still installed, so SetGrabAction accepts
        // this replacement.
        Priority = 10;
        subject.GrabOn(true);
    }

    public override void Do()
    {
        subject.UnsetGrabAction();
        item.Drop();
    }
}

public class NoAction : PlayerAction
{
    public NoAction(PlayerController subject) : base(subject)
    {
    }

    public override void Do()
    {
        ; //Do Nothing
    }

    public override GameObject GetToolTipSubject()
    {
        return null;
    }
}

public abstract class PlayerAction : AbstractAction<PlayerController>
{
    public int Priority;
    public string Message;
    public string[] Data;

    public abstract GameObject GetToolTipSubject();

    protected PlayerAction(PlayerController subject, params string[] data) : base(subject)
    {
        Priority = 0;
        Message = null;
        // Null data becomes an empty array, so tooltip code can always call Select on it.
        Data = data ?? new string[0];
    }
}
