/*
 * Tests the title screen, the in-game menu, the fading cover, save data and the credits. Each test
 * starts a scene through Play, drives it with scripted input commands, then reads scene names,
 * button heights, interpreter switches and the cover's alpha. Button returns null when no spawned
 * copy exists, which is how a test checks that a button is absent. Several tests call
 * PlayerPrefs.DeleteAll first so that a save left by an earlier test cannot change which buttons
 * appear or what SaveGame.Load returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuSaveTests
{
    static float Cover()
    {
        // Right after a scene starts the tests expect this alpha to be 1, and 0 once the scene has
        // faded in.
        return SingletonBehaviour<Cover>.Instance.GetComponent<Renderer>().material.color.a;
    }

    static Transform Button(string name)
    {
        // Spawned buttons carry Unity's "(Clone)" suffix, so the lookup adds it to the name.
        var button = GameObject.Find(name + "(Clone)");
        return button == null ? null : button.transform;
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void TitleMenuStacksExitStartAndNoContinueWithoutSave()
    {
        // With no save there is no Continue button, so the buttons stack upward 2 units apart:
        // Exit at y 1, then Start at y 3.
        PlayerPrefs.DeleteAll();
        Play.Start("TitleScreen");
        Assert.Equal(1f, Button("Exit").position.y);
        Assert.Equal(3f, Button("Start").position.y);
        Assert.Null(Button("Continue"));
    }

    [Fact]
    public void TitleMenuLeavesOutExitInTheWebPlayerAndAddsContinueWithSave()
    {
        Play.Start("TitleScreen");
        SaveGame.Save("Day1");
        // With a save, Continue appears. As a web player, Exit is left out, so Start drops to y 1
        // and Continue takes y 3, keeping the same 2-unit spacing.
        Application.isWebPlayer = true;
        SceneManager.LoadScene("TitleScreen");
        // The title scene is reloaded and stepped once so the menu is rebuilt under the new save
        // and platform.
        Engine.Step();
        Assert.Null(Button("Exit"));
        Assert.Equal(1f, Button("Start").position.y);
        Assert.Equal(3f, Button("Continue").position.y);
    }

    [Fact]
    public void TitleStartBeginsDay1Afresh()
    {
        Play.Start("TitleScreen");
        // MouseFollowStaysAtTheMouse shows the title camera maps 100 pixels to one world unit
        // around (960, 540). So the click at y 840 lands on world y 3, which is Start here.
        Play.Do("wait 60", "click 960 840", "wait 100");
        Assert.Equal("Day1", Scene());
        Interpreter.Instance.SetSwitch(3, 1);
        // Switch 3 is set, then the test leaves to the titles and presses Start again. Start must
        // reset it to 0 and put the player back, and the player must still walk right past x -5.5.
        Play.Do("press Cancel", "menu titles", "wait 100", "click 960 840", "wait 100", "hold Horizontal 1 10");
        Assert.Equal("Day1", Scene());
        Assert.True(SingletonBehaviour<PlayerController>.Instance.transform.position.x > -5.5f);
        Assert.Equal(0, Interpreter.Instance.GetSwitch(3));
    }

    [Fact]
    public void TitleButtonsWakeAfterASecondAndOneClickLocksThemAll()
    {
        bool quit = false;
        // The quitting event records whether Exit really quits the application.
        Application.quitting += () => quit = true;
        Interpreter.Instance.SetSwitch(3, 1);
        // This save names Credits and keeps switch 3 at 1. Its presence adds Continue, so the
        // buttons sit at Exit y 1, Start y 3 and Continue y 5, which are mouse y 640, 840 and
        // 1040.
        SaveGame.Save("Credits");
        MainMenu.Idling = true; // as at the program's start
        Play.Start("TitleScreen");
        // With Idling set, this early click on Continue has no effect and the title screen stays.
        Play.Do("click 960 1040", "wait 60");
        Assert.Equal("TitleScreen", Scene());
        Input.mousePosition = new Vector3(960, 640, 0);
        Engine.Step();
        // Hovering over Exit once the buttons are awake activates its Selector child.
        Assert.True(Button("Exit").Find("Selector").gameObject.activeSelf);
        // Continue is clicked and Exit straight after. The first click locks the other buttons, so
        // Credits loads from the save with switch 3 restored and quitting never raised.
        Play.Do("click 960 1040", "click 960 640", "wait 60");
        Assert.Equal("Credits", Scene());
        Assert.Equal(1, Interpreter.Instance.GetSwitch(3));
        Assert.False(quit);
        Play.Start("TitleScreen");
        Play.Do("wait 60", "click 960 640", "wait 60");
        Assert.True(quit);
    }

    [Fact]
    public void GameMenuOpensClosesAndGoesBackToTitles()
    {
        Play.Start();
        Play.Do("wait 60", "press Cancel");
        Assert.Equal(Interpreter.STATE.MENU, Interpreter.Instance.State);
        // Opening the menu sets the interpreter state to MENU and half-covers the screen at alpha
        // 0.5. Closing it restores NONE and alpha 0.
        Assert.Equal(0.5f, Cover());
        Play.Do("menu close");
        Assert.Equal(Interpreter.STATE.NONE, Interpreter.Instance.State);
        Assert.Equal(0f, Cover());
        // Going to the titles fades the cover above 0.5 while Day1 is still active. The title
        // scene arrives only after the further wait.
        Play.Do("press Cancel", "menu titles", "wait 20");
        Assert.Equal("Day1", Scene());
        Assert.True(Cover() > 0.5f);
        Play.Do("wait 30");
        Assert.Equal("TitleScreen", Scene());
    }

    [Fact]
    public void GameMenuStaysClosedWhileAnEventRuns()
    {
        Play.Start();
        DialogueOnMap.StartByName("ExitDialogue");
        Play.Do("press Cancel");
        // While an event runs, Cancel opens no Panel and the state stays EVENT.
        Assert.Null(GameObject.Find("Panel"));
        Assert.Equal(Interpreter.STATE.EVENT, Interpreter.Instance.State);
    }

    [Fact]
    public void CoverFadesInFromBlackAndFadesOnCall()
    {
        Play.Start();
        Assert.Equal(1f, Cover());
        Play.Do("wait 40");
        Assert.Equal(0f, Cover());
        var cover = SingletonBehaviour<Cover>.Instance;
        // FadeIn(0.5f) is partly done after 10 waits, with alpha between 0.4 and 0.9, and full
        // after 20. FadeOut with the same time clears within 20 waits.
        cover.StartCoroutine(cover.FadeIn(0.5f));
        Play.Do("wait 10");
        Assert.InRange(Cover(), 0.4f, 0.9f);
        Play.Do("wait 10");
        Assert.Equal(1f, Cover());
        cover.StartCoroutine(cover.FadeOut(0.5f));
        Play.Do("wait 20");
        Assert.Equal(0f, Cover());
    }

    [Fact]
    public void CoverWaitsItsDelayOrStaysBlack()
    {
        Engine.Clear();
        var delayed = Scenes.Cover();
        // FadeInDelay 1 keeps this cover black through 40 steps. By 110 steps it is clear, while
        // the cover with FadeInOnEnter false stays at 1.
        delayed.FadeInDelay = 1;
        var black = Scenes.Cover();
        black.FadeInOnEnter = false;
        Scenes.Flush();
        Engine.Step(40);
        Assert.Equal(1f, delayed.GetComponent<Renderer>().material.color.a);
        Engine.Step(70);
        Assert.Equal(0f, delayed.GetComponent<Renderer>().material.color.a);
        Assert.Equal(1f, black.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void SaveKeepsSceneAndDataAcrossAStart()
    {
        PlayerPrefs.DeleteAll();
        Play.Start();
        // After the prefs are cleared there is no save, so Load returns null.
        Assert.Null(SaveGame.Load());
        Interpreter.Instance.SetSwitch(1, 1);
        Interpreter.Instance.SetVariable(5, 7);
        Interpreter.Instance.SetSelfSwitch(0, 1, 3, 1);
        SaveGame.Save("Day1");
        Play.Start("TitleScreen");
        // Restarting resets variable 5 to 0 while the stored save remains. ApplySave then returns
        // the saved scene name and restores the switch, the variable and the self switch.
        Assert.Equal(0, Interpreter.Instance.GetVariable(5));
        Assert.True(SaveGame.Exists());
        Assert.Equal("Day1", SaveGame.Load().ApplySave());
        Assert.Equal(1, Interpreter.Instance.GetSwitch(1));
        Assert.Equal(7, Interpreter.Instance.GetVariable(5));
        Assert.Equal(1, Interpreter.Instance.GetSelfSwitch(0, 1, 3));
    }

    [Fact]
    public void ExitWalksFadesSavesAndLoadsCredits()
    {
        PlayerPrefs.DeleteAll();
        var player = Play.Start();
        DialogueOnMap.StartByName("ExitDialogue");
        // Choosing option 1 in ExitDialogue walks the player right and starts the cover fading.
        // After the wait, Credits is active and is the scene stored in the save.
        Play.Do("wait 5", "press Action", "wait 5", "choose 1", "wait 10");
        Assert.True(player.transform.position.x > -5.5f);
        Assert.True(Cover() > 0f);
        Play.Do("wait 60");
        Assert.Equal("Credits", Scene());
        Assert.Equal("Credits", SaveGame.Load().scene_name);
    }

    [Fact]
    public void CreditsScrollThenGoBackToTitles()
    {
        Play.Start("Credits");
        var text = GameObject.Find("Text").GetComponent<RectTransform>();
        Play.Do("wait 160");
        // After 160 waits the credits text has scrolled to an anchored y of about 300. The scene
        // changes to the titles only after 410 to 470 waits in all.
        Assert.InRange(text.anchoredPosition.y, 300, 302);
        Play.Do("wait 250");
        Assert.Equal("Credits", Scene());
        Play.Do("wait 60");
        Assert.Equal("TitleScreen", Scene());
    }

    [Fact]
    public void UILoaderMakesTheUIOnceAndKeepsIt()
    {
        Play.Start();
        var ui = GameObject.Find("UI");
        // The UI root holds three canvases in this order.
        Assert.Equal(new[] { "Messages", "Menu", "Icons" }, System.Array.ConvertAll(ui.GetComponentsInChildren<Canvas>(), c => c.name));
        SceneManager.LoadScene("Day1");
        Engine.Step();
        // Reloading Day1 keeps the same UI object with its three children and a single
        // GameMenuController, rather than building a second one.
        Assert.True(ui == GameObject.Find("UI"));
        Assert.Equal(3, ui.transform.childCount);
        Assert.Single(Object.FindObjectsOfType<GameMenuController>());
    }
}
