/*
 * Tests PlayerController movement: walking, jumping, falling, one-way ground, handles, ropes,
 * scripted MoveBy, camera follow and input blocking. Each test starts Day1 through Play, where the
 * player stands at x -6 and rests on the ground at y 0.3. Tests add colliders with Scenes followed
 * by Flush and drive input with hold, press and wait commands. Checks read the position, the type
 * of the state object from GetState, rigidbody velocity and animator parameters.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static float Y(PlayerController player)
    {
        return player.transform.position.y;
    }

    [Fact]
    public void WalkMovesAlongTheGroundAndTurns()
    {
        var player = Play.Start();
        Play.Do("hold Horizontal -1 10");
        // Full left input for 10 moves the player past x -6.5, turns it left and sets the Speed
        // parameter to 1.
        Assert.True(player.transform.position.x < -6.5f);
        Assert.True(player.FacingLeft);
        Assert.Equal(1f, player.animator.GetFloat("Speed"));
    }

    [Fact]
    public void WalkIgnoresSmallInputAndStandsAgainstAWall()
    {
        var player = Play.Start();
        Scenes.Box("Wall", new Vector3(-4.6f, 0, 0), new Vector2(1, 3), "Ground");
        Scenes.Flush();
        // Inputs of ±0.15 leave x at exactly -6, so small input is ignored.
        Play.Do("hold Horizontal 0.15 5", "hold Horizontal -0.15 3");
        // The 1-wide wall at x -4.6 has its face at -5.1. Walking into it stops the player's
        // centre at -5.5, 0.4 short, with Speed 0.
        Assert.Equal(-6f, player.transform.position.x);
        Play.Do("hold Horizontal 1 30");
        Assert.Equal(-5.5f, player.transform.position.x, 3);
        Assert.Equal(0f, player.animator.GetFloat("Speed"));
        var slope = Scenes.Make("Slope", Vector3.zero, null, typeof(EdgeCollider2D));
        slope.layer = LayerMask.NameToLayer("Ground");
        // This edge falls 2 over 4 units going right. Its unit direction (0.894, -0.447) gives the
        // GroundVector y checked at the end of the 40 left steps.
        slope.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-11, 1.5f), new Vector2(-7, -0.5f) };
        Scenes.Flush();
        for (int i = 0; i < 60; i++)
        {
            Play.Do(i < 40 ? "hold Horizontal -1 1" : "hold Horizontal 1 1");
            // On the slope, up or down, the player must stay in PlayerStateBase and never read as
            // falling or jumping.
            Assert.IsType<PlayerStateBase>(player.GetState());
            if (i == 39) Assert.Equal(-0.447f, player.GroundVector.y, 3);
        }
    }

    [Fact]
    public void JumpRisesOnceAndLandsInTheBaseState()
    {
        var player = Play.Start();
        Play.Do("press Jump");
        // One press already lifts the player above y 0.4 in the Jumping state.
        Assert.IsType<PlayerStateJumping>(player.GetState());
        Assert.True(Y(player) > 0.4f);
        Play.Do("wait 10", "press Jump");
        // A second press while airborne gives no fresh boost, so the upward speed stays under 5.
        Assert.True(player._rigidBody2D.velocity.y < 5);
        Play.Do("wait 50");
        Assert.IsType<PlayerStateBase>(player.GetState());
        Assert.Equal(0.3f, Y(player), 3);
    }

    [Fact]
    public void FallOffALedgeIsCappedAndLands()
    {
        var player = Play.Start();
        Scenes.Box("Ledge", new Vector3(-14, 9, 0), new Vector2(2, 1), "Ground");
        Scenes.Flush();
        player.transform.position = new Vector3(-14, 10.3f, 0);
        // The player is placed on the ledge top near y 10 and walks off it into
        // PlayerStateFalling.
        Play.Do("hold Horizontal -1 20");
        Assert.IsType<PlayerStateFalling>(player.GetState());
        var fastest = 0f;
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            fastest = Mathf.Min(fastest, player._rigidBody2D.velocity.y);
        }
        // Over 60 steps the lowest vertical velocity stays between -10.3 and -10, so the fall
        // speed is capped near -10 before landing at 0.3.
        Assert.InRange(fastest, -10.3f, -10f);
        Assert.IsType<PlayerStateBase>(player.GetState());
        Assert.Equal(0.3f, Y(player), 3);
    }

    [Fact]
    public void OneWayGroundIsPassedFromBelowAndDroppedThrough()
    {
        var player = Play.Start();
        var platform = Scenes.Box("Platform", new Vector3(-6, 2, 0), new Vector2(3, 0.2f), "OneWayGround");
        platform.AddComponent<OneWayPlatformBehaviour>();
        // The trigger sits under the 0.2-high platform at y 2 as a child (local y -0.4, 0.8 high).
        // It lets the jump pass up through the platform, after which the player rests on it at y
        // 2.9.
        Scenes.Box("Trigger", new Vector3(0, -0.4f, 0), new Vector2(3, 0.8f), "Default", true, platform.transform).AddComponent<OneWayPlatformTrigger>();
        Scenes.Flush();
        Play.Do("press Jump", "wait 60");
        Assert.Equal(2.9f, Y(player), 3);
        // Drop falls back to 0.3. The ignored collision pair is cleared afterward, so the platform
        // holds the player again.
        Play.Do("press Drop", "wait 40");
        Assert.Equal(0.3f, Y(player), 3);
        Assert.False(Physics2D.GetIgnoreCollision(player.GetComponent<Collider2D>(), platform.GetComponent<Collider2D>()));
    }

    [Fact]
    public void HandleHoldsThePlayerUntilUpOrDown()
    {
        var player = Play.Start();
        // A handle with x scale -1 catches the player's straight jump. Once climbing, y stays
        // fixed, up jumps off and the player catches it again, and down drops to the ground.
        Scenes.Box("Handle", new Vector3(-6, 3, 0), new Vector2(0.4f, 0.4f), "Handle", true).transform.localScale = new Vector3(-1, 1, 1);
        Scenes.Flush();
        Play.Do("press Jump", "wait 10");
        Assert.IsType<PlayerStateClimbing>(player.GetState());
        var y = Y(player);
        Play.Do("wait 10");
        Assert.Equal(y, Y(player));
        Play.Do("hold Vertical 1 1");
        Assert.IsType<PlayerStateJumping>(player.GetState());
        Play.Do("wait 60");
        Assert.IsType<PlayerStateClimbing>(player.GetState());
        Play.Do("hold Vertical -1 1", "wait 60");
        Assert.IsType<PlayerStateBase>(player.GetState());
        Assert.Equal(0.3f, Y(player), 3);
    }

    [Fact]
    public void ClimbingNeedsTheAirAndAHandleFacingThePlayer()
    {
        var player = Play.Start();
        // The same jump under a handle without the -1 scale is not caught.
        Scenes.Box("Handle", new Vector3(-6, 3, 0), new Vector2(0.4f, 0.4f), "Handle", true);
        Scenes.Box("Low", new Vector3(-4, 0.3f, 0), new Vector2(0.4f, 0.4f), "Handle", true).transform.localScale = new Vector3(-1, 1, 1);
        Scenes.Box("Rope", new Vector3(-3.5f, 0.3f, 0), new Vector2(0.2f, 2), "Rope", true);
        Scenes.Flush();
        Play.Do("press Jump", "wait 60");
        Assert.IsType<PlayerStateBase>(player.GetState());
        // The flipped low handle and the rope both stand at ground height. Walking through them
        // stays in PlayerStateBase, so climbing needs the player in the air.
        Play.Do("hold Horizontal 1 40");
        Assert.IsType<PlayerStateBase>(player.GetState());
    }

    [Fact]
    public void RopeIsClimbedUpAndDown()
    {
        var player = Play.Start();
        Scenes.Box("Rope", new Vector3(-6, 3.5f, 0), new Vector2(0.2f, 4), "Rope", true);
        Scenes.Flush();
        Play.Do("press Jump", "wait 5");
        Assert.IsType<PlayerStateClimbingRope>(player.GetState());
        var y = Y(player);
        Play.Do("hold Vertical 1 10");
        // Each up step climbs 0.078, giving 0.78 over 10 steps. Each down step descends the same
        // amount, so 5 down steps leave y + 0.39.
        Assert.Equal(y + 0.78f, Y(player), 3);
        Play.Do("hold Vertical -1 5");
        Assert.Equal(y + 0.39f, Y(player), 3);
    }

    [Fact]
    public void MoveByWalksUntilPastTheDestination()
    {
        var player = Play.Start();
        player.StartCoroutine(player.MoveBy(new Vector2(-1, 0)));
        Play.Do("wait 30");
        // The target is -6 - 1 = -7. The walk stops once past it, within 0.08, then resets
        // ControlledInput to 0 and leaves the player facing left.
        Assert.InRange(player.transform.position.x, -7.08f, -7f);
        Assert.Equal(0f, player.ControlledInput);
        Assert.True(player.FacingLeft);
    }

    [Fact]
    public void CameraFollowsThePlayerUntilTakenAway()
    {
        var player = Play.Start();
        var camera = CameraFollow.Instance;
        Assert.Equal(-6f, camera.transform.position.x);
        Play.Do("hold Horizontal 1 10", "wait 1");
        Assert.Equal(player.transform.position.x, camera.transform.position.x);
        camera.maxXAndY = new Vector2(5, 5);
        camera.minXAndY = new Vector2(-5, -5);
        // With bounds ±5, moving toward (20, -20) ends at (5, -5). ResetControl hands the camera
        // back to following the player, and Shake moves it off the player's x.
        camera.StartCoroutine(camera.MoveClampedTo(new Vector3(20, -20, 0), 1));
        Play.Do("wait 50");
        Assert.Equal(5f, camera.transform.position.x, 3);
        Assert.Equal(-5f, camera.transform.position.y, 3);
        camera.ResetControl();
        Play.Do("wait 1");
        Assert.Equal(player.transform.position.x, camera.transform.position.x);
        camera.StartCoroutine(camera.Shake(0.5f));
        Play.Do("wait 1");
        Assert.NotEqual(player.transform.position.x, camera.transform.position.x);
    }

    [Fact]
    public void PlayerTakesNoInputWhileTheInterpreterIsBusy()
    {
        var player = Play.Start();
        // In the MENU state, walking and jumping input are ignored. After the menu closes, the
        // same input moves the player.
        Play.Do("press Cancel", "hold Horizontal 1 10", "press Jump");
        Assert.Equal(Interpreter.STATE.MENU, Interpreter.Instance.State);
        Assert.Equal(-6f, player.transform.position.x);
        Assert.IsType<PlayerStateBase>(player.GetState());
        Play.Do("menu close", "hold Horizontal 1 10");
        Assert.True(player.transform.position.x > -6);
    }
}
