/*
 * Tests behaviours that dialogue scripts run by a call step. Call builds a DialogueOnMap named
 * after the coroutine, whose script is a single call element naming the target object. It flushes
 * the scene, waits past the opening fade, then starts the dialogue by name. Assertions read the
 * cover's alpha, the player's position and facing, the animator, and interpreter switches and
 * variables. Path adds a named iTweenPath that behaviours look up, and Teleport adds a teleport
 * aimed at (1, 0.3), the player's resting height.
 */
using UnityEngine;
using Xunit;

public class ScriptedStepTests
{
    static void Dialogue(string name, string steps)
    {
        // The steps are raw inner XML, wrapped in a dialogue root element.
        Scenes.Make(name, Vector3.zero).AddComponent<DialogueOnMap>().Script = new TextAsset("<dialogue>" + steps + "</dialogue>");
    }

    // Runs a coroutine by a dialogue's call step, once the scene has faded in.
    static void Call(string target, string coroutine)
    {
        Dialogue(coroutine, "<call object=\"" + target + "\">" + coroutine + "</call>");
        Scenes.Flush();
        // Waiting 50 clears the cover, which CoverFadesInFromBlackAndFadesOnCall shows is clear
        // after 40.
        Play.Do("wait 50");
        DialogueOnMap.StartByName(coroutine);
    }

    static float Cover()
    {
        return SingletonBehaviour<Cover>.Instance.GetComponent<Renderer>().material.color.a;
    }

    static void Path(string name, params Vector3[] nodes)
    {
        var path = Scenes.Make(name, Vector3.zero).AddComponent<iTweenPath>();
        path.pathName = name;
        path.nodes.AddRange(nodes);
    }

    static T Teleport<T>() where T : TeleportTo
    {
        var teleport = Scenes.Make("Teleport", Vector3.zero).AddComponent<T>();
        teleport.Destination = new Vector3(1, 0.3f, 0);
        return teleport;
    }

    [Fact]
    public void TeleportFadesMovesAndTurnsThePlayer()
    {
        var player = Play.Start();
        var teleport = Teleport<TeleportTo>();
        teleport.Flip = teleport.Left = true;
        Call("Teleport", "Teleport");
        Play.Do("wait 40");
        // After 40 waits the screen is black, the player is at x 1 and turned left. After 80 more
        // the screen is clear.
        Assert.Equal(1f, Cover());
        Assert.Equal(1f, player.transform.position.x);
        Assert.True(player.FacingLeft);
        Play.Do("wait 80");
        Assert.Equal(0f, Cover());
        // Already facing Left: no turn.
        Call("Teleport", "Teleport");
        Play.Do("wait 40");
        Assert.True(player.FacingLeft);
    }

    [Fact]
    public void TeleportWithSwitchRunsItsOperationWhileTheScreenIsBlack()
    {
        Play.Start();
        Teleport<TeleportWithSwitch>().ConditionWhenScreenIsBlack = "S[5] = 1";
        Call("Teleport", "Teleport");
        Play.Do("wait 20");
        // At 20 waits the fade is unfinished and switch 5 is still 0. By 40 the cover is full and
        // the operation has run.
        Assert.Equal(0, Interpreter.Instance.GetSwitch(5));
        Play.Do("wait 20");
        Assert.Equal(1f, Cover());
        Assert.Equal(1, Interpreter.Instance.GetSwitch(5));
    }

    [Fact]
    public void FlipMirrorsItsSubjectOrItself()
    {
        Play.Start();
        var flip = Scenes.Make("Flip", Vector3.zero).AddComponent<FlipBehaviour>();
        flip.subject = Scenes.Make("Sign", Vector3.zero);
        var self = Scenes.Make("Self", Vector3.zero).AddComponent<FlipBehaviour>();
        Call("Flip", "Flip");
        Call("Self", "Flip");
        // Given a subject, the flip mirrors the subject and leaves itself at x scale 1. With no
        // subject, it mirrors itself.
        Assert.Equal(-1f, flip.subject.transform.localScale.x);
        Assert.Equal(1f, flip.transform.localScale.x);
        Assert.Equal(-1f, self.transform.localScale.x);
    }

    [Fact]
    public void EnableItemShowsTheItem()
    {
        Play.Start();
        var enable = Scenes.Make("Enable", Vector3.zero).AddComponent<EnableItemBehaviour>();
        enable.Item = Scenes.Make("Key", Vector3.zero, enable.transform);
        enable.Item.SetActive(false);
        Call("Enable", "EnableItem");
        Play.Do("wait 2");
        // The child starts inactive, and EnableItem makes it active in the hierarchy.
        Assert.True(enable.Item.activeInHierarchy);
    }

    [Fact]
    public void PajamizeWalksTurnsAndChangesThePlayerInTheDark()
    {
        var player = Play.Start();
        Scenes.Make("zaino", Vector3.zero, player.transform);
        var pajama = Scenes.Make("Pajama", Vector3.zero).AddComponent<PajamaBehaviour>();
        pajama.Movement = new Vector2(2, 0);
        pajama.CorrectAnimator = new RuntimeAnimatorController();
        Call("Pajama", "Pajamize");
        Play.Do("wait 120");
        // During the black cover the player has walked right by the Movement of 2, past -4.1, and
        // turned left. It has taken the new controller and lost its "zaino" child, and the cover
        // clears after 100 more waits.
        Assert.Equal(1f, Cover());
        Assert.True(player.transform.position.x > -4.1f);
        Assert.True(player.FacingLeft);
        Assert.Same(pajama.CorrectAnimator, player.animator.runtimeAnimatorController);
        Assert.Null(GameObject.Find("zaino"));
        Play.Do("wait 100");
        Assert.Equal(0f, Cover());
    }

    [Fact]
    public void PlayAnimationPlaysForItsTimeThenStands()
    {
        var player = Play.Start();
        var play = Scenes.Make("Yawn", Vector3.zero).AddComponent<PlayAnimationBehaviour>();
        play.AnimationName = "Yawn";
        play.AnimationTime = 1;
        Call("Yawn", "StartAnimation");
        Play.Do("wait 5");
        // StartAnimation leaves layer 1 at weight 0. StopAnimation returns layer 0 to Stand with
        // layer 1 at 0.8.
        Assert.Equal(0f, player.animator.GetLayerWeight(1));
        Call("Yawn", "StopAnimation");
        Play.Do("wait 5");
        Assert.True(player.animator.GetCurrentAnimatorStateInfo(0).IsName("Stand"));
        Assert.Equal(0.8f, player.animator.GetLayerWeight(1));
        Call("Yawn", "PlayAnimation");
        Play.Do("wait 30");
        // With AnimationTime 1, Yawn plays at 30 waits and Stand is back by 50.
        Assert.True(player.animator.GetCurrentAnimatorStateInfo(0).IsName("Yawn"));
        Play.Do("wait 20");
        Assert.True(player.animator.GetCurrentAnimatorStateInfo(0).IsName("Stand"));
    }

    [Fact]
    public void FileSpawnPutsACopyOfKeysUnderParentOrItsOwnParent()
    {
        Play.Start();
        var room = Scenes.Make("Room", new Vector3(3, 1, 0));
        var spawn = Scenes.Make("Spawn", Vector3.zero, room.transform).AddComponent<SpawnKeys>();
        spawn.Keys = Scenes.Prefab("Keys");
        spawn.position = new Vector3(0.5f, 0, 0);
        Call("Spawn", "FileSpawn");
        Play.Do("wait 2");
        spawn.Parent = Scenes.Make("Drawer", Vector3.zero);
        Call("Spawn", "FileSpawn");
        Play.Do("wait 2");
        // With Parent unset, the copy goes under the spawn's own parent, Room, at Room (3, 1) plus
        // the 0.5 x offset. Once Parent is set to Drawer, the next copy goes under Drawer.
        Assert.Equal(new Vector3(3.5f, 1, 0), room.transform.Find("Keys(Clone)").position);
        Assert.NotNull(spawn.Parent.transform.Find("Keys(Clone)"));
    }

    [Fact]
    public void PullSwingPushesTheSwingAndTheDogThatEntersIt()
    {
        Play.Start();
        var swing = Scenes.Box("Swing", new Vector3(20, 3, 0), Vector2.one).AddComponent<Rigidbody2D>();
        Scenes.Box("Seat", Vector3.zero, Vector2.one, "Default", true, swing.transform).AddComponent<PullSwingBehaviour>();
        var dog = Scenes.Box("Dog", new Vector3(22, 3, 0), Vector2.one).AddComponent<Rigidbody2D>();
        // Gravity is zeroed so that only PullSwing's push moves the bodies.
        swing.gravityScale = dog.gravityScale = 0;
        Call("Seat", "PullSwing");
        // The swing gets x velocity above 3 as soon as the call starts. The dog at x 22 gets the
        // same after it reaches the seat.
        Assert.True(swing.velocity.x > 3);
        Play.Do("wait 20");
        Assert.True(dog.velocity.x > 3);
    }

    [Fact]
    public void TeeterTotterJumpThrowsTheGnomeAndThePlayer()
    {
        var player = Play.Start();
        var gnome = Scenes.Item("Gnome", 3, new Vector3(-5.5f, -0.25f, 0));
        var board = Scenes.Make("Board", new Vector3(-4, -0.4f, 0));
        Scenes.Make("Lever", Vector3.zero, board.transform).AddComponent<TeeterTotterBehaviour>();
        Path("Dwarf Throw", new Vector3(-3, 3, 0), new Vector3(0, 5, 0));
        Scenes.Flush();
        // The player grabs the gnome before the lever's Jump call.
        Play.Do("wait 50", "press Grab", "wait 30");
        Call("Lever", "Jump");
        Play.Do("wait 85");
        // After 85 waits the gnome is at x 0, the end of the Dwarf Throw path, and the player is
        // above y 2. The board has tilted to 15° after 40 more.
        Assert.Equal(0f, gnome.transform.position.x, 2);
        Assert.True(player.transform.position.y > 2);
        Play.Do("wait 40");
        Assert.Equal(15f, board.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void GhostsChaseThePlayerInTheirAreaUntilStopGhostsPutsThemBack()
    {
        var player = Play.Start();
        var ghosts = Scenes.Make("Ghosts", Vector3.zero).AddComponent<StopGhostsBehaviour>();
        ghosts.Destination = new Vector3(-8, 0.3f, 0);
        var ghost = Scenes.Make("Ghost", new Vector3(-3, 3, 0), ghosts.transform).AddComponent<GhostBehaviour>();
        ghost.Speed = 1;
        // The ball lies in the area.
        Scenes.Box("GhostArea", new Vector3(-3, 0, 0), new Vector2(2, 2), "Default", true).AddComponent<GhostSpawnBehaviour>().Ghosts = new[] { ghost };
        Scenes.Flush();
        Play.Do("wait 50");
        // With the player at x -6, outside the area, the ghost keeps its y of 3.
        Assert.Equal(3f, ghost.transform.position.y);
        Play.Do("hold Horizontal 1 30");
        // Entering the area makes the ghost descend toward the player. Leaving it freezes the
        // ghost where it is.
        Assert.True(ghost.transform.position.y < 2.8f);
        Play.Do("hold Horizontal -1 30");
        var left = ghost.transform.position;
        Play.Do("wait 10");
        Assert.Equal(left, ghost.transform.position);
        Play.Do("hold Horizontal 1 30");
        Call("Ghosts", "StopGhosts");
        Play.Do("wait 45");
        // StopGhosts blacks the screen, moves the player to its Destination x of -8 and returns
        // the ghost to (-3, 3, 0).
        Assert.Equal(1f, Cover());
        Assert.Equal(-8f, player.transform.position.x);
        Assert.Equal(new Vector3(-3, 3, 0), ghost.transform.position);
    }

    [Fact]
    public void ClimbingInBedJumpsOutAlongBabyJumpThenStartsTheDialogueOnce()
    {
        var player = Play.Start();
        Scenes.Box("Handle", new Vector3(-6, 1.8f, 0), Vector2.one * 0.5f, "Handle", true).transform.localScale = new Vector3(-1, 1, 1);
        Scenes.Box("Bed", new Vector3(-6, 1, 0), new Vector2(2, 3), "Default", true).AddComponent<OutOfBed>();
        Path("BabyJump", new Vector3(-7, 2, 0), new Vector3(-8, 0.3f, 0));
        Dialogue("D1_Jump_out_of_bed", "<operation>V[7] += 1</operation>");
        Scenes.Flush();
        Play.Do("wait 50", "press Jump", "wait 20");
        // Jumping to the handle over the bed starts an event.
        Assert.Equal(Interpreter.STATE.EVENT, Interpreter.Instance.State);
        Play.Do("wait 60");
        // The jump-out follows BabyJump to its end at (-8, 0.3), and the dialogue adds 1 to
        // variable 7.
        Assert.Equal(-8f, player.transform.position.x);
        Assert.Equal(0.3f, player.transform.position.y, 1);
        Assert.Equal(1, Interpreter.Instance.GetVariable(7));
        Play.Do("hold Horizontal 1 26", "press Jump", "wait 40");
        // Climbing the handle again works, but variable 7 stays 1, so the dialogue runs only once.
        Assert.IsType<PlayerStateClimbing>(player.GetState());
        Assert.Equal(1, Interpreter.Instance.GetVariable(7));
    }
}
