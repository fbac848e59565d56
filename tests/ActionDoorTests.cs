/*
 * xUnit tests of the player's actions, carried items and building doors, each of which drives a
 * started game through scripted Play.Do input and then reads the tip texts, interpreter switches
 * and variables, sprite sorting and material alpha. Every test begins with Play.Start or with
 * Carry, so the order of the Do steps inside a test sets the state that each assertion sees.
 * Objects a test builds through Scenes are followed by Scenes.Flush before the game steps on. The
 * helpers are shared: Inside reads switch 1 as the inside flag, and Look reads the material of a
 * named object's sprite, whose alpha the fading tests check.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActionDoorTests
{
    // Day1, the player carrying the ball.
    static PlayerController Carry()
    {
        // The 25 frames of walking right reach the ball, as the grab tip in
        // GrabCarriesTheItemAndGrabAgainDropsIt shows. The 20 frames after Grab let the pick-up
        // finish, since the player is still in PlayerStateGrab straight after the press.
        var player = Play.Start();
        Play.Do("hold Horizontal 1 25", "press Grab", "wait 20");
        return player;
    }

    static string Tip()
    {
        return ActionTip.Instance.GetComponent<Text>().text;
    }

    static int Inside()
    {
        // The door tests expect this switch to be 1 after entering a building and 0 after leaving
        // it.
        return Interpreter.Instance.GetSwitch(1);
    }

    static Material Look(string name)
    {
        // GetComponentInChildren finds the SpriteRenderer on the object itself or on a child.
        return GameObject.Find(name).GetComponentInChildren<SpriteRenderer>().material;
    }

    [Fact]
    public void ActionInRangeShowsItsTipAndRunsUntilLeft()
    {
        Play.Start();
        Play.Do("hold Horizontal 1 120");
        Assert.Equal("Enter", Tip());
        Assert.Equal(new Vector3(4, 0.3f, 0), ActionTip.Instance.transform.position);
        // After the press and 25 frames inside, walking left takes the player off the door, so the
        // tip is expected to be empty while switch 1 stays 1.
        Play.Do("press Action", "wait 25", "hold Horizontal -1 30");
        Assert.Equal(1, Inside());
        Assert.Equal("", Tip());
    }

    [Fact]
    public void OnlyAHigherPriorityReplacesTheAction()
    {
        var player = Play.Start();
        var door = GameObject.Find("HouseDoor").GetComponent<BuildingDoor>();
        player.SetAction(new CurrentAction(player, door) { Message = "enter" });
        // At the same default priority, the second action is expected to leave the first in place,
        // so the tip stays Enter. Only Priority 1 replaces it, and the message keys show as their
        // translated tips.
        player.SetAction(new CurrentAction(player, door) { Message = "talk" });
        Assert.Equal("Enter", Tip());
        player.SetAction(new CurrentAction(player, door) { Message = "talk", Priority = 1 });
        Assert.Equal("Talk", Tip());
    }

    [Fact]
    public void GrabCarriesTheItemAndGrabAgainDropsIt()
    {
        var player = Play.Start();
        var ball = GameObject.Find("Ball");
        var body = ball.GetComponent<Rigidbody2D>();
        Play.Do("hold Horizontal 1 25");
        Assert.Equal("Pick up the ball", GrabActionTip.Instance.GetComponent<Text>().text);
        Play.Do("press Grab");
        Assert.IsType<PlayerStateGrab>(player.GetState());
        Play.Do("wait 20");
        Assert.Equal(ball, player.GrabbingItem());
        // Variable 2 tracks the carried item: it is 0 while the ball is held and -1 once it is
        // dropped.
        Assert.Equal(0, Interpreter.Instance.GetVariable(2));
        Assert.Equal(PlayerController.BASE_ARM_LAYER, player.Arm.sortingOrder);
        Assert.True(body.isKinematic);
        Assert.Equal(new Vector3(0.5f, -0.7f, 0), ball.transform.localPosition);
        Play.Do("press Grab");
        Assert.Equal(-1, Interpreter.Instance.GetVariable(2));
        Assert.False(body.isKinematic);
        // Dropping is expected to put the ball back under physics at the player's x.
        Assert.Equal(player.transform.position.x, ball.transform.position.x);
    }

    [Fact]
    public void AnotherItemInRangeLeavesTheCarriedOne()
    {
        Carry();
        // The keys lie at x -1, behind the start. With the ball carried, walking right is expected
        // to show no grab tip, and Grab pressed over the keys is expected to leave variable 2 at
        // -1, so nothing is carried right after that press.
        Scenes.Item("Keys", 1, new Vector3(-1, -0.25f, 0));
        Scenes.Flush();
        Play.Do("hold Horizontal 1 30");
        Assert.False(GrabActionTip.Instance.Enabled);
        Play.Do("hold Horizontal -1 30", "press Grab");
        Assert.Equal(-1, Interpreter.Instance.GetVariable(2));
    }

    [Fact]
    public void GrabButtonShowsWhileCarryingOrWithTheGrabTip()
    {
        Play.Start();
        var button = GameObject.Find("GrabButton").GetComponent<Image>();
        Assert.False(button.enabled);
        Play.Do("hold Horizontal 1 25");
        // The grab button is expected to show with the grab tip, and to stay shown while carrying
        // even after the tip is gone.
        Assert.True(button.enabled);
        Play.Do("press Grab", "wait 20");
        Assert.False(GrabActionTip.Instance.Enabled);
        Assert.True(button.enabled);
    }

    [Fact]
    public void ACarriedItemDrawsOverThePlayerElseByItsFeet()
    {
        var player = Carry();
        var layer = player.GetComponent<SpriteRenderer>().sortingLayerName;
        var sprite = GameObject.Find("Ball").GetComponentInChildren<SpriteRenderer>();
        Assert.Equal(layer, sprite.sortingLayerName);
        // While carried, the ball's sprite sits on the player's own sorting layer at order 101.
        // Once dropped, it goes back to ColorItems at order 0.
        Assert.Equal(101, sprite.sortingOrder);
        Play.Do("press Grab", "wait 20");
        Assert.Equal("ColorItems", sprite.sortingLayerName);
        Assert.Equal(0, sprite.sortingOrder);
        // A jump is expected to move the dropped ball's sprite to the player's layer again.
        Play.Do("press Jump");
        Assert.Equal(layer, sprite.sortingLayerName);
    }

    [Fact]
    public void DestroyItemDropsAndDestroysTheCarriedItem()
    {
        var player = Carry();
        Scenes.Make("Bin", Vector3.zero).AddComponent<DestroyGrabbingItemBehavoiur>();
        // The dialogue calls DestroyItem on the object named Bin. Waiting one frame after Flush
        // lets the new objects run before the dialogue is started by name.
        Scenes.Make("Script", Vector3.zero).AddComponent<DialogueOnMap>().Script = new TextAsset("<dialogue><call object=\"Bin\">DestroyItem</call></dialogue>");
        Scenes.Flush();
        Play.Do("wait 1");
        DialogueOnMap.StartByName("Script");
        Play.Do("wait 2");
        Assert.Null(GameObject.Find("Ball"));
        Assert.Null(player.GrabbingItem());
        Assert.Equal(-1, Interpreter.Instance.GetVariable(2));
    }

    [Fact]
    public void FrontDoorEntersAndLeavesTheBuilding()
    {
        Play.Start();
        var house = EnterExitBuilding.ByName("House");
        var bed = house.transform.GetChild(0).gameObject;
        // the second press comes while Busy
        Play.Do("hold Horizontal 1 120", "press Action", "press Action");
        // Busy is still true right after entering, and the test expects the second Action to leave
        // switch 1 at 1 with the tip at Exit.
        Assert.True(house.Busy);
        Assert.True(bed.activeSelf);
        Assert.Equal(1, Inside());
        Assert.Equal("Exit", Tip());
        Play.Do("wait 25");
        Assert.False(house.Busy);
        // After 25 frames the facade's alpha is expected to reach 0. Leaving brings it back to 1
        // and hides the bed child.
        Assert.Equal(0, Look("HouseFacade").color.a);
        Play.Do("press Action", "wait 25");
        Assert.False(bed.activeSelf);
        Assert.Equal(0, Inside());
        Assert.Equal(1, Look("HouseFacade").color.a);
        Assert.Equal("Enter", Tip());
    }

    [Fact]
    public void SideDoorEntersOrLeavesByTheWayThePlayerFaces()
    {
        var player = Play.Start();
        // The side door is a trigger box at x -8 with MoveAmount 2. Walking left into it is
        // expected to start an event without any Action press, and to end with the player inside
        // and left of x -9.2.
        var door = Scenes.Box("Side", new Vector3(-8, 0.3f, 0), new Vector2(0.5f, 1.6f), "Default", true).AddComponent<SideDoor>();
        door.BuildingName = "House";
        door.MoveAmount = 2;
        Scenes.Flush();
        Play.Do("hold Horizontal -1 22");
        Assert.Equal(Interpreter.STATE.EVENT, Interpreter.Instance.State);
        Play.Do("wait 30");
        Assert.Equal(Interpreter.STATE.NONE, Interpreter.Instance.State);
        Assert.Equal(1, Inside());
        Assert.True(player.transform.position.x < -9.2f);
        // Walking back right, facing the other way, is expected to leave the building and set
        // switch 1 back to 0.
        Play.Do("hold Horizontal 1 30", "wait 30");
        Assert.Equal(0, Inside());
    }

    [Fact]
    public void OnlyObjectsOnThePlayersSideAreOpaqueAndSolid()
    {
        var player = Play.Start().GetComponent<Collider2D>();
        var keys = Scenes.Item("Keys", 1, new Vector3(5, -0.25f, 0));
        // The keys are marked inside. After entering, the outside ball is expected at alpha 0.5
        // with its collisions with the player ignored, while the inside keys stay opaque, solid
        // and on ColorItemsInside.
        keys.GetComponent<InsideOutsideHouse>().Inside = true;
        Scenes.Flush();
        Play.Do("hold Horizontal 1 120", "press Action");
        Assert.Equal(0.5f, Look("Ball").color.a);
        Assert.True(Physics2D.GetIgnoreCollision(player, GameObject.Find("Ball").GetComponent<Collider2D>()));
        Assert.Equal(1, Look("Keys").color.a);
        Assert.False(Physics2D.GetIgnoreCollision(player, keys.GetComponent<Collider2D>()));
        Assert.Equal("ColorItemsInside", keys.GetComponentInChildren<SpriteRenderer>().sortingLayerName);
    }

    [Fact]
    public void ACarriedItemCountsAsOnThePlayersSide()
    {
        Carry();
        // The walk is 95 frames here, because Carry has already walked 25: 25 + 95 = 120, the same
        // door position the other tests reach.
        Play.Do("hold Horizontal 1 95", "press Action", "wait 25");
        Assert.Equal(1, Look("Ball").color.a);
        // Once dropped, the ball is expected to count as off the player's side again, so leaving
        // makes it half transparent.
        Play.Do("press Grab", "press Action", "wait 25");
        Assert.Equal(0.5f, Look("Ball").color.a);
    }

    [Fact]
    public void StairsCarryThePlayerOnceOverThemInTheAir()
    {
        var player = Play.Start();
        var stairs = Scenes.Make("Stairs", new Vector3(-10, 0, 0), null, typeof(EdgeCollider2D), typeof(SpriteRenderer), typeof(StairsBehaviour), typeof(ChangeLayerOnActive));
        stairs.layer = LayerMask.NameToLayer("Ground");
        var edge = stairs.GetComponent<EdgeCollider2D>();
        // The edge points are local to the stairs at x -10, so in the world the edge runs from
        // (-12, 1.5) down to (-9, -0.5). It starts as a trigger that the player passes through.
        edge.points = new[] { new Vector2(-2, 1.5f), new Vector2(1, -0.5f) };
        edge.isTrigger = true;
        var sorting = stairs.GetComponent<ChangeLayerOnActive>();
        sorting.subject = stairs.GetComponent<SpriteRenderer>();
        sorting.ActiveSortingLayerName = "Front";
        sorting.InactiveSortingLayerName = "Back";
        Scenes.Box("Sensor", new Vector3(-0.5f, 1.5f, 0), new Vector2(4, 5), "Default", true, stairs.transform).AddComponent<StairsSensorBehaviour>();
        Scenes.Flush();
        Play.Do("hold Horizontal -1 55");
        Assert.True(player.transform.position.x < -10);
        // Walking into the sensor is expected to make the edge solid.
        Assert.False(edge.isTrigger);
        Play.Do("press Jump", "wait 70");
        // A jump with 70 frames of waiting is expected to land the player on the stairs, which
        // then draw in Front.
        Assert.Equal(stairs, player.currentGround);
        Assert.Equal("Front", sorting.subject.sortingLayerName);
        var keys = Scenes.Item("Keys", 1, new Vector3(-9.8f, 1, 0));
        Scenes.Flush();
        Play.Do("wait 30");
        Assert.True(keys.transform.position.y > 0.2f);
        // Keys dropped over the edge at x -9.8 are expected to stay above y 0.2, held by it, while
        // the edge ignores the ball's collider.
        Assert.True(Physics2D.GetIgnoreCollision(edge, GameObject.Find("Ball").GetComponent<Collider2D>()));
        Play.Do("hold Horizontal 1 60");
        // Walking off to the right is expected to turn the edge back into a trigger and move the
        // sprite to Back.
        Assert.True(edge.isTrigger);
        Assert.Equal("Back", sorting.subject.sortingLayerName);
    }
}
