/*
 * xUnit tests of dialogues, message balloons, info boxes, global messages, choices, notifications,
 * translation, the operation evaluator, music and the Interpreter. Each test calls Play.Start, and
 * one test first builds its own Interpreter on a cleared engine. Run wraps the steps in a dialogue
 * element, puts it on a new object, and steps the engine once before StartByName and once after
 * it. Shown reads the trimmed text of a named object's child Text. The assertions read UI objects
 * found by name, the interpreter's switches, variables and state, and the music manager's audio
 * sources.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Translation;
using Xunit;

public class DialogueTests
{
    // Starts a dialogue of the given steps, as a scene would hold it.
    static void Run(string steps)
    {
        Scenes.Make("Scripted", Vector3.zero).AddComponent<DialogueOnMap>().Script = new TextAsset("<dialogue>" + steps + "</dialogue>");
        Scenes.Flush();
        Engine.Step();
        DialogueOnMap.StartByName("Scripted");
        // With this second Step, the first element is already on screen when Run returns, and the
        // info box and choice tests read it straight away.
        Engine.Step();
    }

    static string Shown(string name)
    {
        // Trim drops surrounding whitespace, so the tests compare only the words.
        return GameObject.Find(name).GetComponentInChildren<Text>().text.Trim();
    }

    [Fact]
    public void DialogueStartsWhenThePlayerWalksInAndRunsItsSteps()
    {
        Play.Start();
        Play.Do("hold Horizontal 1 250");
        Assert.Equal(Interpreter.STATE.EVENT, Interpreter.Instance.State);
        Assert.Equal("A new day. Time to go out and play.", Shown("Message"));
        // Action closes the first message and choice 1 is picked. After 200 frames, switch 3 is
        // expected to be on, the Credits scene loaded and the interpreter idle.
        Play.Do("press Action", "wait 5", "choose 1", "wait 200");
        Assert.Equal(1, Interpreter.Instance.GetSwitch(3));
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.Equal(Interpreter.STATE.NONE, Interpreter.Instance.State);
    }

    [Fact]
    public void DialogueWaitsForAFreeInterpreterAndItsCondition()
    {
        var player = Play.Start();
        var interpreter = Interpreter.Instance;
        interpreter.SetSwitch(1, 1);
        Play.Do("hold Horizontal 1 250");
        interpreter.SetSwitch(1, 0);
        // Switch 1 on during the walk keeps the dialogue's condition false. With it off now, the
        // test expects only the MENU state to hold the dialogue back when the player is put back
        // at x 11.
        interpreter.State = Interpreter.STATE.MENU;
        player.transform.position = new Vector3(11, 0.3f, 0);
        Play.Do("wait 2");
        Assert.Null(GameObject.Find("Message"));
        interpreter.State = Interpreter.STATE.NONE;
        DialogueOnMap.StartByName("ExitDialogue");
        Play.Do("wait 2");
        Assert.NotNull(GameObject.Find("Message"));
    }

    [Fact]
    public void BalloonShowsBesideTheSpeakerAndClosesOnAction()
    {
        Play.Start();
        DialogueOnMap.StartByName("ExitDialogue");
        Play.Do("wait 2");
        var balloon = GameObject.Find("Message").GetComponent<MessageBalloonController>();
        var rect = (RectTransform)balloon.transform;
        Assert.Equal("thinking", balloon.Tab.GetComponent<Image>().sprite.name);
        Assert.Equal(580, rect.sizeDelta.x);
        // With the thinking tab, the balloon is 580 wide, and its x of -290 is minus half of that
        // width.
        Assert.Equal("(-290.0, 118.0)", rect.anchoredPosition.ToString());
        Play.Do("press Action");
        Assert.Null(GameObject.Find("Message"));
    }

    [Fact]
    public void BalloonWrapsKeepsItsMinimumCentresAndAutocloses()
    {
        Play.Start();
        var facade = SingletonBehaviour<MessageFacade>.Instance;
        // With no speaker, a short text is expected to keep the balloon at its minimum width of
        // 310, centred at zero, and to close by itself within the next 40 frames.
        facade.StartCoroutine(facade.SetDialogue(null, "Hi", false, false, 1));
        Play.Do("wait 2");
        var rect = (RectTransform)GameObject.Find("Message").transform;
        Assert.Equal(310, rect.sizeDelta.x);
        Assert.Equal(Vector2.zero, rect.anchoredPosition);
        Play.Do("wait 40");
        Assert.Null(GameObject.Find("Message"));
        // 120 repeats of "word " make 600 characters, which are expected to wrap to 6 lines.
        facade.StartCoroutine(facade.SetDialogue(null, string.Concat(Enumerable.Repeat("word ", 120)), true, false, 1));
        Play.Do("wait 45");
        Assert.Equal(6, Shown("Message").Split('\n').Length);
    }

    [Fact]
    public void InfoBoxShowsItsTextAndIconAndClosesOnAction()
    {
        Play.Start();
        Run("<info tutorial=\"true\">Press Jump to jump</info><info>Keys found</info>");
        var box = GameObject.Find("InfoBox");
        Assert.Equal("Press Jump to jump", Shown("InfoBox"));
        Assert.Equal("(360.0, 126.0)", ((RectTransform)box.transform).sizeDelta.ToString());
        var image = box.transform.Find("Image").GetComponent<Image>();
        Assert.Equal("tutorial", image.sprite.name);
        // A tutorial info shows the tutorial icon and a plain one shows the item icon. Each Action
        // followed by 2 frames moves to the next info, and after the last it closes the box.
        Play.Do("press Action", "wait 2");
        Assert.Equal("Keys found", Shown("InfoBox"));
        Assert.Equal("item", image.sprite.name);
        Play.Do("press Action", "wait 2");
        Assert.Null(GameObject.Find("InfoBox"));
    }

    [Fact]
    public void GlobalMessageAppearsLetterByLetterAndClosesOnActionOrTime()
    {
        Play.Start();
        Run("<global>" + string.Concat(Enumerable.Repeat("word ", 30)) + "</global>");
        Play.Do("wait 5");
        Assert.True(Shown("GlobalMessage").Length < 20);
        Play.Do("press Action");
        // 30 repeats of "word " make 150 characters, and Trim drops the trailing space, leaving
        // 149. With line breaks removed, all 149 are expected once the first Action has shown the
        // whole text.
        Assert.Equal(149, Shown("GlobalMessage").Replace("\n", "").Length);
        Assert.Equal(190, ((RectTransform)GameObject.Find("GlobalMessage").transform).sizeDelta.y);
        Play.Do("press Action", "wait 2");
        Assert.Null(GameObject.Find("GlobalMessage"));
        var facade = SingletonBehaviour<MessageFacade>.Instance;
        // Started directly on the facade, this message is expected to still show after 9 frames
        // and to be gone 40 frames later.
        facade.StartCoroutine(facade.SetGlobalMessage("Bye", 1));
        Play.Do("wait 9");
        Assert.NotNull(GameObject.Find("GlobalMessage"));
        Play.Do("wait 40");
        Assert.Null(GameObject.Find("GlobalMessage"));
    }

    [Fact]
    public void ChoicesShowTheOptionsAndRunTheChosenOperation()
    {
        Play.Start();
        Run("<choice><option operation=\"V[5]=1\">A</option><option operation=\"V[5]=2\">B</option><option operation=\"V[5]=3\">C</option></choice>");
        var buttons = GameObject.Find("Choices").GetComponentsInChildren<Button>();
        // Four buttons are found for three options, and the fourth is expected to be disabled.
        Assert.Equal(new[] { true, true, true, false }, buttons.Select(b => b.enabled));
        Assert.Equal("B", buttons[1].GetComponentInChildren<Text>().text);
        // choose 2 picks B, whose operation sets V[5] to 2.
        Play.Do("choose 2");
        Assert.Equal(2, Interpreter.Instance.GetVariable(5));
    }

    [Fact]
    public void NotificationsSlideInOneAtATimeTranslated()
    {
        Play.Start();
        var go = Scenes.Make("Notifications", new Vector3(0, 101, 0), null, typeof(RectTransform));
        var text = Scenes.Make("Text", Vector3.zero, go.transform, typeof(Text)).GetComponent<Text>();
        go.AddComponent<Notifications>().Translation.TextFile = Scenes.Data("Strings.xml");
        Scenes.Flush();
        Notifications.Send(new Notifications.Message(0, "talk"));
        Notifications.Send(new Notifications.Message(0, "item_1"));
        // The two notifications queue. The first, talk, is expected to show as Talk, slid in near
        // y 0 after 140 frames and slid out above 50 after 50 more. Twenty frames later the second
        // shows the item_1 text.
        Play.Do("wait 140");
        Assert.Equal("Talk", text.text);
        Assert.True(go.transform.localPosition.y < 1);
        Play.Do("wait 50");
        Assert.True(go.transform.localPosition.y > 50);
        Play.Do("wait 20");
        Assert.Equal("the ball", text.text);
    }

    [Fact]
    public void TranslationGivesTheTextOfAKeyOrTheKey()
    {
        var translation = Play.Start().GetComponent<TranslationManager>();
        Assert.Equal("Talk", translation["talk"]);
        Assert.Equal("the ball", translation.String["item_1"]);
        // A key with no entry gives back the key itself.
        Assert.Equal("nothing", translation["nothing"]);
    }

    [Fact]
    public void OperationsSetWhatConditionsRead()
    {
        Play.Start();
        // V[3] becomes 5, then 3, then 4. That makes each comparison below true, while V[3] < 4
        // fails. SS[1] set with 7 is expected to be unset under 8.
        Evaluator.EvalOperation("S[4] = 1; V[3] = 5; V[3] -= 2; V[3] += 1; SS[1] = 1", 7);
        Assert.True(Evaluator.EvalConditions("S[4] == 1 && SS[1] == 1 && V[3] != 2 && V[3] < 5 && V[3] > -1 && V[3] <= 4 && V[3] >= 4", 7));
        Assert.False(Evaluator.EvalConditions("SS[1] == 1", 8) || Evaluator.EvalConditions("V[3] < 4", 7));
        Assert.Throws<ArgumentException>(() => Evaluator.EvalOperation("S[4] = 2"));
        Assert.Throws<ArgumentException>(() => Evaluator.EvalConditions("V[3] = 4", 7));
        // S[4] is expected to stay 1, since the malformed "S[4] = 2" throws rather than setting
        // it.
        Assert.Equal(1, Interpreter.Instance.GetSwitch(4));
    }

    [Fact]
    public void MusicPlaysTheScenesTrackWhenItsConditionHoldsAndSounds()
    {
        Play.Start();
        var sources = MusicManager.Instance.GetComponents<AudioSource>();
        Assert.True(sources[0].isPlaying && sources[0].loop && sources[0].clip.name == "Day1Theme");
        sources[0].Stop();
        var autoplay = Scenes.Make("Music", Vector3.zero).AddComponent<AudioAutoplay>();
        autoplay.TrackName = "Day1Theme";
        // S[2] == 1 is expected not to hold here, so the autoplay does not start the stopped
        // track; the PlayMusic call from the dialogue does.
        autoplay.Condition = "S[2] == 1";
        Scenes.Make("Radio", Vector3.zero).AddComponent<PlayMusicBehaviour>().MusicName = "Day1Theme";
        Scenes.Flush();
        Engine.Step();
        Assert.False(sources[0].isPlaying);
        Run("<call object=\"Radio\">PlayMusic</call>");
        Assert.True(sources[0].isPlaying);
        sources[0].loop = false;
        // Asking for the track that is already playing is expected to leave the source's loop
        // setting as it is.
        MusicManager.Instance.PlayMusic("Day1Theme");
        Assert.False(sources[0].loop);
        MusicManager.Instance.PlaySound("jump", false, 0.2f);
        // Sounds are expected to go to the second audio source.
        Assert.True(sources[1].isPlaying && sources[1].clip.name == "jump");
    }

    [Fact]
    public void InterpreterRaisesStateChangedAndConvertsCoordinates()
    {
        Engine.Clear();
        var scene = Scenes.Make("Interpreter", Vector3.zero, null, typeof(InsideOutsideHouse), typeof(Interpreter));
        Scenes.Flush();
        Engine.Step();
        // After a Step, the scene's own Interpreter is expected to become Instance, before
        // Play.Start sets up the game's.
        Assert.Same(scene.GetComponent<Interpreter>(), Interpreter.Instance);
        Play.Start();
        var interpreter = Interpreter.Instance;
        int changes = 0;
        interpreter.StateChanged += (sender, e) => changes++;
        DialogueOnMap.StartByName("ExitDialogue");
        interpreter.State = Interpreter.STATE.EVENT;
        interpreter.ForceRefresh();
        // These three calls together are expected to raise StateChanged twice.
        Assert.Equal(2, changes);
        Screen.height = 540;
        // At a height of 540, the value 100 converts to 200.
        Assert.Equal(200, Interpreter.ScreenToUICoordinate(100));
        // Screen is static, so the height is set back to 1080 for the tests that run later.
        Screen.height = 1080;
    }
}
