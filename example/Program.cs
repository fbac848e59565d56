/*
 * The start: does Unity's part and no more. It builds each scene as it loads (Scenes), starts at
 * TitleScreen, then reads commands from standard input, steps the engine, and after each command
 * prints one line of what the screen shows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // Application.Quit only raises quitting, so this flag is how a quit from game code ends
        // the loop; it is checked after that command's screen line is printed, before the next
        // line is read.
        Application.quitting += () => quit = true;
        // Debug output goes to standard error and is on only when GAME_LOG is set, so standard
        // output carries nothing but screen lines and '? ' errors.
        Debug.unityLogger.logEnabled = Environment.GetEnvironmentVariable("GAME_LOG") != null;
        // Register must come first: it hooks sceneLoaded, and the load that Start asks for builds
        // TitleScreen's objects only through that hook.
        Scenes.Register();
        Scenes.Start("TitleScreen");
        Console.WriteLine(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Only the bare word quit, with spaces around it allowed, stops the loop; the end of
            // input stops it too.
            if (line.Trim() == "quit") break;
            try
            {
                // Exceptions inside behaviours during Engine.Step are logged by Engine.Call
                // instead of thrown, so what lands here comes mostly from the command itself (a
                // missing word, a bad number, an unknown verb, nothing to choose) or from
                // listeners run by Click.
                Do(line);
            }
            catch (Exception e)
            {
                // A failed command prints '? ' and the message instead of a screen line; any steps
                // it had already run stay done.
                Console.WriteLine("? " + e.Message);
                continue;
            }
            Console.WriteLine(Screen());
        }
    }

    // Runs one typed command, as a player would give it.
    public static void Do(string command)
    {
        // Runs of spaces count as one separator, and words past those a verb reads are ignored.
        var words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "press":
                // A press is two frames: Input.NewFrame copies the down state at the start of the
                // first, so GetButtonDown holds there, and the release copied in the second makes
                // GetButtonUp hold.
                Input.SetButton(words[1], true);
                Engine.Step();
                Input.SetButton(words[1], false);
                Engine.Step();
                break;
            case "hold":
                // The axis keeps the value for the given number of frames, and the zero takes
                // effect at the next Step's first frame; at 0.02 s a frame, 'hold Horizontal 1 50'
                // pushes for one second.
                Input.SetAxis(words[1], float.Parse(words[2]));
                Engine.Step(int.Parse(words[3]));
                Input.SetAxis(words[1], 0);
                break;
            case "click":
                // The mouse moves a frame before the button goes down, so Engine.MouseMessages
                // sends OnMouseEnter and OnMouseOver to the object under the point first; x and y
                // are screen coordinates.
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Engine.Step();
                // Down for one frame and up for the next, so GetMouseButtonDown and
                // GetMouseButtonUp are each seen once.
                Input.SetMouseButton(0, true);
                Engine.Step();
                Input.SetMouseButton(0, false);
                Engine.Step();
                break;
            case "wait":
                Engine.Step(int.Parse(words[1]));
                break;
            case "choose":
                // Choices are numbered from 1: 'choose 2' clicks the second Button under Choices,
                // and a number past the buttons throws and prints '? '.
                Click(GameObject.Find("Choices"), int.Parse(words[1]) - 1);
                break;
            case "menu":
                // 'menu close' clicks the first button under Panel, which Scenes.Menu makes Close;
                // any other word clicks the second, Back to titles.
                Click(GameObject.Find("Panel"), words[1] == "close" ? 0 : 1);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static void Click(GameObject panel, int index)
    {
        if (panel == null) throw new InvalidOperationException("nothing to choose");
        // onClick is invoked directly, with no mouse movement; the Step after gives the listener's
        // effects a frame before the screen is read.
        panel.GetComponentsInChildren<Button>()[index].onClick.Invoke();
        Engine.Step();
    }

    // One line of what the screen shows.
    public static string Screen()
    {
        // Fields come in a fixed order joined by ' | ': scene, cover, title buttons, player,
        // inside, tips, shown messages, choices, menu, interpreter state.
        var parts = new System.Collections.Generic.List<string> { SceneManager.GetActiveScene().name };
        var cover = Cover.Instance;
        // Alpha with two decimals: 'cover 1.00' is fully black, 'cover 0.00' clear.
        if (cover != null) parts.Add("cover " + cover.GetComponent<Renderer>().material.color.a.ToString("0.00"));
        // Each title button shows as its name without '(Clone)', with '*' while its Selector child
        // is active, e.g. '[Start*]'.
        foreach (var button in UnityEngine.Object.FindObjectsOfType<MainMenu>())
            parts.Add("[" + button.name.Replace("(Clone)", "") + (button.Selector.activeSelf ? "*" : "") + "]");
        var player = PlayerController.Instance;
        // The player field is left out while the controller has no state.
        if (player != null && player.GetState() != null)
        {
            var p = player.transform.position;
            parts.Add(string.Format("player ({0:0.0}, {1:0.0}) {2}{3}", p.x, p.y, player.GetState().GetType().Name, player.GrabbingItem() != null ? " carrying " + player.GrabbingItem().name : ""));
        }
        // Switch 1 above zero is shown as the word inside.
        if (Interpreter.Instance.GetSwitch(1) > 0) parts.Add("inside");
        Tip(parts, "tip", ActionTip.Instance);
        Tip(parts, "grab", GrabActionTip.Instance);
        foreach (var name in new[] { "Message", "InfoBox", "GlobalMessage" })
        {
            var shown = GameObject.Find(name);
            // Each of these panels is shown with its first Text, trimmed, whenever GameObject.Find
            // returns it.
            if (shown != null) parts.Add(name + ": " + shown.GetComponentInChildren<Text>().text.Trim());
        }
        var choices = GameObject.Find("Choices");
        if (choices != null)
            parts.Add("choices: " + string.Join(" / ", choices.GetComponentsInChildren<Button>().Where(b => b.enabled).Select(b => b.GetComponentInChildren<Text>().text)));
        // The menu field gives the fixed labels Scenes.Menu puts on the two buttons instead of
        // reading them.
        if (GameObject.Find("Panel") != null) parts.Add("menu: Close / Back to titles");
        parts.Add("state " + Interpreter.Instance.State);
        return string.Join(" | ", parts);
    }

    static void Tip<T>(System.Collections.Generic.List<string> parts, string label, BaseActionTip<T> tip) where T : Component
    {
        // A tip that does not exist or shows empty text adds no field.
        var text = tip == null ? "" : tip.GetComponent<Text>().text;
        if (text != "") parts.Add(label + ": " + text);
    }
}
