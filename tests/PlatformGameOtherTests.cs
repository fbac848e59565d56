/*
 * Tests platform behaviours, minigames and small helper components by building objects into a
 * started scene with Scenes.Box, Make or Prefab. Scenes.Flush brings the built objects into play,
 * and the engine is then stepped directly or through Play commands. Assertions read transforms,
 * collider enabled flags, animator states and the interpreter switches that the components'
 * operation strings set. Platform makes a 0.5-high box on "Ground", 2 wide by default, with the
 * given behaviour added. Playing checks the current state name on animator layer 0.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlatformGameOtherTests
{
    static GameObject Platform<T>(Vector3 position, float width = 2) where T : Component
    {
        var go = Scenes.Box("Platform", position, new Vector2(width, 0.5f), "Ground");
        go.AddComponent<T>();
        return go;
    }

    static bool Playing(GameObject go, string state)
    {
        return go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    [Fact]
    public void BouncingPlatformThrowsThePlayerUp()
    {
        var player = Play.Start();
        // The platform's top is at y 1.25 (centre 1, half height 0.25). Dropped from y 3, the
        // player ends above y 4 after 30 steps only if the platform threw it upward.
        Platform<BoucingPlatformBehaviour>(new Vector3(-6, 1, 0));
        Scenes.Flush();
        player.transform.position = new Vector3(-6, 3, 0);
        Engine.Step(30);
        Assert.True(player.transform.position.y > 4);
    }

    public class Landings : MonoBehaviour
    {
        public int Count;
        /// <summary>
        /// The platform invokes this by the name held in CallbackMethod, so Count always holds the
        /// latest landing number it reported.
        /// </summary>
        void Landed(int count) { Count = count; }
    }

    [Fact]
    public void BreakingPlatformCountsLandingsThenLetsThePlayerThrough()
    {
        var player = Play.Start();
        var go = Platform<BreakingPlatformBehaviour>(new Vector3(-6, 1, 0));
        var platform = go.GetComponent<BreakingPlatformBehaviour>();
        // The sound name is checked later on the second AudioSource of MusicManager. The condition
        // string should set switch 7 when the platform gives way.
        platform.soundName = "jump";
        platform.CallbackMethod = "Landed";
        platform.Condition = "S[7] = 1";
        var landings = go.AddComponent<Landings>();
        Scenes.Flush();
        player.transform.position = new Vector3(-6, 2.05f, 0);
        // One jump and landing reports count 1. A second one reports 2, sets switch 7 and lets the
        // player through to below y 1.
        Play.Do("wait 10", "press Jump", "wait 70");
        Assert.Equal(1, landings.Count);
        Assert.Equal("jump", Global<MusicManager>.Instance.GetComponents<AudioSource>()[1].clip.name);
        Play.Do("press Jump", "wait 150");
        Assert.Equal(2, landings.Count);
        Assert.Equal(1, Interpreter.Instance.GetSwitch(7));
        Assert.True(player.transform.position.y < 1);
    }

    [Fact]
    public void FallingPlatformFallsAndComesBackUnlessSteppedOff()
    {
        Play.Start();
        var go = Platform<FallingPlatformBehaviour>(new Vector3(-6, -0.75f, 0), 1);
        var platform = go.GetComponent<FallingPlatformBehaviour>();
        platform.DisappearAnimation = "Fall";
        platform.AppearAnimation = "Rise";
        // With both delays at 1, a platform that is stood on drops, with its collider off and Fall
        // playing, and later returns with Rise.
        platform.DisappearAfter = platform.ReappearAfter = 1;
        go.AddComponent<Animator>();
        var collider = go.GetComponent<Collider2D>();
        Scenes.Flush();
        // The player starts at x -6 on this 1-wide platform. Walking right 20 takes it off before
        // the fall, so the collider stays enabled after the wait.
        Play.Do("wait 10", "hold Horizontal 1 20", "wait 60");
        Assert.True(collider.enabled);
        // Walking back onto the platform and staying 40 waits lets it fall. Forty more steps bring
        // it back.
        Play.Do("hold Horizontal -1 20", "wait 40");
        Assert.False(collider.enabled);
        Assert.True(Playing(go, "Fall"));
        Engine.Step(40);
        Assert.True(collider.enabled && Playing(go, "Rise"));
    }

    [Fact]
    public void BasketGameFinishesAfterTheThirdThrowRests()
    {
        var player = Play.Start();
        // The basket is a 20-wide trigger centred at x -8, and its finish operation sets switch 8.
        var basket = Scenes.Box("Basket", new Vector3(-8, 0, 0), new Vector2(20, 3), "Default", true).AddComponent<BasketGameBehavoiur>();
        basket.BallForce = new Vector2(-120, 230);
        basket.OperationOnFinish = "S[8] = 1";
        Scenes.Flush();
        Play.Do("hold Horizontal 1 30", "press Grab", "wait 30", "press Action");
        Assert.NotNull(player.GrabbingItem());
        // Switch 8 stays 0 before each of the three throws. Each throw empties the hand, the
        // interpreter returns to NONE, and the player walks back to grab again. The switch is set
        // only after the loop.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(0, Interpreter.Instance.GetSwitch(8));
            Play.Do("hold Horizontal -1 1", "press Action");
            Assert.Null(player.GrabbingItem());
            Play.Do("wait 60");
            Assert.Equal(Interpreter.STATE.NONE, Interpreter.Instance.State);
            Play.Do("hold Horizontal -1 50", "press Grab", "wait 30");
        }
        Assert.Equal(1, Interpreter.Instance.GetSwitch(8));
    }

    static GameObject Bully(float x)
    {
        var go = Scenes.Box("Bully", new Vector3(x, 0.3f, 0), new Vector2(0.8f, 1.6f));
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        var bully = go.AddComponent<BullyMinigameBehaviour>();
        // OperationOnWin sets switch 9 and OperationOnDie sets switch 10. The two bully tests tell
        // the outcomes apart by these switches.
        bully.OperationOnWin = "S[9] = 1";
        bully.OperationOnDie = "S[10] = 1";
        return go;
    }

    [Fact]
    public void BullyFallsAfterThreeChargesIntoTheWalls()
    {
        var player = Play.Start();
        var bully = Bully(19);
        // Walls at x 16 and 24 pen in the bully at 19. The player is placed on the ledge above it,
        // out of reach.
        Scenes.Box("Ledge", new Vector3(20, 3, 0), new Vector2(2, 0.5f), "Ground");
        Scenes.Box("Wall", new Vector3(16, 0, 0), new Vector2(0.5f, 3), "Wall");
        Scenes.Box("Wall", new Vector3(24, 0, 0), new Vector2(0.5f, 3), "Wall");
        Scenes.Flush();
        player.transform.position = new Vector3(20, 4.1f, 0);
        // The loop steps up to 1000 times and stops as soon as switch 9 is set, so a slow run
        // fails on the assert rather than hanging.
        for (int i = 0; i < 1000 && Interpreter.Instance.GetSwitch(9) == 0; i++) Engine.Step();
        Assert.Equal(1, Interpreter.Instance.GetSwitch(9));
        Assert.True(Playing(bully, "Dead"));
        Interpreter.Instance.SetSwitch(9, 0);
        // After the switch is cleared, 200 more steps leave it 0, so the bully's outcome operation
        // is not run again.
        Engine.Step(200);
        Assert.Equal(0, Interpreter.Instance.GetSwitch(9));
    }

    [Fact]
    public void BullyWinsAfterHittingThePlayerThreeTimes()
    {
        Play.Start();
        Bully(-4);
        Scenes.Flush();
        // With no walls and the bully at x -4, 2 units from the player, 900 steps end with switch
        // 10 set and switch 9 untouched. Clearing switch 10 and stepping once keeps it cleared.
        Engine.Step(900);
        Assert.Equal(1, Interpreter.Instance.GetSwitch(10));
        Assert.Equal(0, Interpreter.Instance.GetSwitch(9));
        Interpreter.Instance.SetSwitch(10, 0);
        Engine.Step();
        Assert.Equal(0, Interpreter.Instance.GetSwitch(10));
    }

    [Fact]
    public void MasksSpawnAheadAndOnlyTheNewestStays()
    {
        var player = Play.Start();
        var mask = Scenes.Prefab("Mask", typeof(Animator), typeof(MaskBehaviour));
        mask.GetComponent<MaskBehaviour>().DisappearAfter = 1;
        player.gameObject.AddComponent<SpawnMask>().Mask = mask;
        // Walking right spawns a mask ahead of the player at the player's height. Turning left
        // spawns a second one behind, and that one becomes Current.
        Play.Do("hold Horizontal 1 15");
        var first = MaskBehaviour.Current;
        Assert.True(first.transform.position.x > player.transform.position.x);
        Assert.Equal(player.transform.position.y, first.transform.position.y);
        Play.Do("hold Horizontal -1 1");
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MaskBehaviour>().Length);
        Assert.True(MaskBehaviour.Current.transform.position.x < player.transform.position.x);
        // After 40 steps only the older mask plays Reverse. With DisappearAfter 1, 80 more steps
        // leave the newest mask as the only one.
        Engine.Step(40);
        Assert.True(Playing(first.gameObject, "Reverse"));
        Assert.False(Playing(MaskBehaviour.Current.gameObject, "Reverse"));
        Engine.Step(80);
        Assert.Equal(new[] { MaskBehaviour.Current }, UnityEngine.Object.FindObjectsOfType<MaskBehaviour>());
    }

    [Fact]
    public void MaskedTestGivesTheSpriteAMaskedMaterial()
    {
        Play.Start();
        var go = Scenes.Make("Masked", Vector3.zero, null, typeof(SpriteRenderer));
        var masked = go.AddComponent<MaskedTest>();
        masked.shader = Shader.Find("Masked");
        masked.mask = new Texture2D(1, 1);
        Scenes.Flush();
        Engine.Step();
        var material = go.GetComponent<SpriteRenderer>().material;
        Assert.Same(masked.shader, material.shader);
        Assert.Same(masked.mask, material.GetTexture("_MaskTex"));
        // The mask texture is set on _MaskTex with a 0.1 scale and a 0.5 offset on both axes.
        Assert.Equal(new Vector2(0.1f, 0.1f), material.GetTextureScale("_MaskTex"));
        Assert.Equal(new Vector2(0.5f, 0.5f), material.GetTextureOffset("_MaskTex"));
    }

    [Fact]
    public void MouseFollowStaysAtTheMouse()
    {
        Play.Start("TitleScreen");
        var follower = Scenes.Make("Cursor", Vector3.zero, null, typeof(MouseFollow));
        Input.mousePosition = new Vector3(1060, 640, 5);
        Scenes.Flush();
        // Mouse (1060, 640) maps to world (1, 1) and (760, 540) to (-2, 0), which is 100 pixels
        // per unit around (960, 540). The mouse z of 5 is dropped to 0, and the position is
        // already set by Flush, before any step.
        Assert.Equal(new Vector3(1, 1, 0), follower.transform.position);
        Input.mousePosition = new Vector3(760, 540, 5);
        Engine.Step();
        Assert.Equal(new Vector3(-2, 0, 0), follower.transform.position);
    }

    [Fact]
    public void EnableOnMobileHidesOnOtherPlatforms()
    {
        // Both platform values are run: the plain object is active only on mobile, and Reverse
        // inverts that.
        foreach (var mobile in new[] { false, true })
        {
            Play.Start();
            Application.isMobilePlatform = mobile;
            var onMobile = Scenes.Make("OnMobile", Vector3.zero, null, typeof(EnableOnMobile));
            var reverse = Scenes.Make("Reverse", Vector3.zero);
            reverse.AddComponent<EnableOnMobile>().Reverse = true;
            Scenes.Flush();
            Assert.Equal(mobile, onMobile.activeSelf);
            Assert.Equal(!mobile, reverse.activeSelf);
        }
    }

    [Fact]
    public void EndingManMovesRight()
    {
        Play.Start();
        var man = Scenes.Make("EndingMan", Vector3.zero, null, typeof(EndingManBehaviour));
        man.GetComponent<EndingManBehaviour>().Speed = 2;
        Scenes.Flush();
        Engine.Step(10);
        // Starting from x 0, the position after 10 steps equals Speed × 10 × deltaTime to four
        // places, which is 20 × deltaTime here.
        Assert.Equal(2 * 10 * Time.deltaTime, man.transform.position.x, 4);
    }

    [Fact]
    public void SwingDrawsALineToItsAnchor()
    {
        Play.Start();
        var go = Scenes.Make("Swing", new Vector3(1, 2, 0), null, typeof(LineRenderer), typeof(DistanceJoint2D));
        go.GetComponent<DistanceJoint2D>().connectedAnchor = new Vector2(1, 5);
        var swing = go.AddComponent<SwingBehaviour>();
        swing.SortingLayerName = "Swings";
        swing.SortingOrder = 3;
        Scenes.Flush();
        Engine.Step();
        var line = go.GetComponent<LineRenderer>();
        // The line runs from the swing's own position to the joint's connected anchor (1, 5),
        // taken at z 0. The sorting layer and order are copied onto the line.
        Assert.Equal(new Vector3(1, 2, 0), line.GetPosition(0));
        Assert.Equal(new Vector3(1, 5, 0), line.GetPosition(1));
        Assert.Equal("Swings", line.sortingLayerName);
        Assert.Equal(3, line.sortingOrder);
    }

    public class Selection : MultipleSelectable
    {
        public int Index;
        /// <summary>
        /// Each frame's result feeds back in as the next current index over three options, 0 to 2.
        /// </summary>
        void Update() { Index = GetScrollingInput(Index, 3); }
    }

    [Fact]
    public void ScrollingWrapsRoundAndRepeats()
    {
        Play.Start();
        var selection = Scenes.Make("Menu", Vector3.zero, null, typeof(Selection)).GetComponent<Selection>();
        Scenes.Flush();
        // From 0, up wraps to 2 on the first step. Held, it waits 18 more steps, then repeats on
        // the next step to 1. A fresh press of down moves once within 2 steps, from 1 to 2.
        Input.SetKey("up", true);
        Engine.Step();
        Assert.Equal(2, selection.Index);
        Engine.Step(18);
        Assert.Equal(2, selection.Index);
        Engine.Step();
        Assert.Equal(1, selection.Index);
        Input.SetKey("up", false);
        Input.SetKey("down", true);
        Engine.Step(2);
        Assert.Equal(2, selection.Index);
    }

    [Fact]
    public void UnityDictionarySurvivesSerialization()
    {
        var dictionary = new UnityDictionary<string, int>();
        dictionary.dic["a"] = 1;
        dictionary.dic["b"] = 2;
        var copy = JsonUtility.FromJson<UnityDictionary<string, int>>(JsonUtility.ToJson(dictionary));
        Assert.Equal(dictionary.dic, copy.dic);
        // Keys and values of unequal length throw. A repeated key "a" collapses to one entry,
        // leaving 2 entries for three pairs.
        Assert.ThrowsAny<Exception>(() => JsonUtility.FromJson<UnityDictionary<string, int>>("{\"keys\":[\"a\"],\"values\":[]}"));
        Assert.Equal(2, JsonUtility.FromJson<UnityDictionary<string, int>>("{\"keys\":[\"a\",\"a\",\"b\"],\"values\":[1,2,3]}").dic.Count);
    }

    public class Note : UnityXmlSerializable
    {
        public string Text;
    }

    [Fact]
    public void XmlSerializableLoadsBackFromFileAndText()
    {
        var path = Path.GetTempFileName();
        // The note is written to a temporary file. Reading it back by path and by its text both
        // restore the same Text.
        new Note { Text = "hello" }.Save(path);
        Assert.Equal("hello", UnityXmlSerializable.Load<Note>(path).Text);
        Assert.Equal("hello", UnityXmlSerializable.LoadFromText<Note>(File.ReadAllText(path)).Text);
    }
}
