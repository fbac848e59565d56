/*
 * The host's part of the editor: builds each scene's objects in code, the way the editor's scenes
 * and prefabs would hold them. A scene's roots are made inactive and woken together by Flush, as
 * a loaded scene wakes; a prefab is a root left inactive.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CnControls;
using Translation;
using System.Collections.Generic;

public static class Scenes
{
    /// <summary>
    /// Roots made by Make and not yet woken; Flush activates and empties it, and Prefab takes its
    /// root back out so that root stays inactive for good.
    /// </summary>
    static readonly List<GameObject> pending = new List<GameObject>();

    public static void Register()
    {
        // The project's layer collision matrix: the player passes through items.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Items"));
        // Every load, the first included, builds its scene's objects from here; a name without a
        // case gets no objects, though Flush still runs.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    // A fresh start in the named scene, as the host's first load.
    public static void Start(string scene)
    {
        // Clear also destroys kept objects and zeroes time and input, so each Start begins from
        // nothing.
        Engine.Clear();
        SceneManager.LoadScene(scene);
        // LoadScene only records the name; this frame ends with SceneManager.Load, which raises
        // sceneLoaded and so builds and wakes the scene. The new behaviours' Start runs in the
        // next Step's first frame, since Start calls are made at a frame's beginning.
        Engine.Step();
    }

    public static void Build(string name)
    {
        switch (name)
        {
            case "TitleScreen": TitleScreen(); break;
            case "Day1": Day1(); break;
            case "Credits": Credits(); break;
        }
        // Flush comes after the builder so a scene's roots wake together, once every reference
        // between them is set.
        Flush();
    }

    // Wakes the roots built since the last call.
    public static void Flush()
    {
        // Waking a root can run game code that changes this list, so the loop walks a copy.
        foreach (var root in pending.ToArray()) root.SetActive(true);
        pending.Clear();
    }

    public static TextAsset Data(string file)
    {
        // Data files sit in a Data folder beside the program, not in the working folder; a missing
        // file throws from File.ReadAllText.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }

    public static Sprite Sprite(string name, float width = 1, float height = 1)
    {
        // The rect is width*100 by height*100 pixels with a centred pivot, so at the 100 pixels
        // per unit Sprite.Create takes by default the sprite spans width by height units;
        // Sprite("stand", 0.8f, 1.6f) gives 80 by 160 pixels.
        var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, width * 100, height * 100), Vector2.one * 0.5f);
        sprite.name = name;
        return sprite;
    }

    // A new object: a root waits for Flush, a child lies under its parent.
    public static GameObject Make(string name, Vector3 position, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            // A root is deactivated before any component is added, so none of its components, nor
            // those of children made under it, wake before Flush; by then every field the builder
            // sets is in place.
            go.SetActive(false);
            pending.Add(go);
        }
        // With worldPositionStays false the position below is local to the parent; for a root it
        // is a world position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = Make(name, Vector3.zero, null, components);
        // Left out of Flush, the prefab root never wakes; Engine.Clone activates a copy of a
        // parentless original even when that original is inactive, so copies of it do wake.
        pending.Remove(go);
        return go;
    }

    public static GameObject Box(string name, Vector3 position, Vector2 size, string layer = "Default", bool trigger = false, Transform parent = null)
    {
        var go = Make(name, position, parent);
        go.layer = LayerMask.NameToLayer(layer);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static Camera MainCamera(bool follow)
    {
        var go = Make("Main Camera", new Vector3(0, 0, -10), null, typeof(Camera));
        // Camera.main finds the camera by this tag, and Engine.MouseMessages turns the mouse point
        // into world space through Camera.main, so clicks and hovering need it.
        go.tag = "MainCamera";
        if (follow) go.AddComponent<CameraFollow>();
        return go.GetComponent<Camera>();
    }

    public static BlackCover Cover()
    {
        // Program.Screen reads the alpha of this renderer's material as the cover field.
        var go = Make("BlackCover", Vector3.zero, null, typeof(SpriteRenderer));
        return go.AddComponent<BlackCover>();
    }

    static Text Label(string name, Transform parent, Vector3 position)
    {
        var text = Make(name, position, parent).AddComponent<Text>();
        text.fontSize = 30;
        return text;
    }

    static Button Button(string name, Transform parent, string label, UnityEngine.Events.UnityAction call)
    {
        var button = Make(name, Vector3.zero, parent).AddComponent<Button>();
        // The child Text is where Program.Screen reads each button's label.
        Label("Text", button.transform, Vector3.zero).text = label;
        button.onClick.AddListener(call);
        return button;
    }

    public static void TitleScreen()
    {
        MainCamera(false);
        Cover();
        // The three menu buttons are prefabs: they stay inactive, and only copies made from them
        // ever become active.
        var menu = Make("MainMenu", Vector3.zero).AddComponent<MainMenuController>();
        menu.StartPrefab = MenuButton("Start", MainMenu.ActionType.Start);
        menu.ContinuePrefab = MenuButton("Continue", MainMenu.ActionType.Continue);
        menu.ExitPrefab = MenuButton("Exit", MainMenu.ActionType.Exit);
    }

    static GameObject MenuButton(string name, MainMenu.ActionType action)
    {
        var button = Prefab(name, typeof(BoxCollider2D));
        // This 4 by 1.5 collider is what Engine.MouseMessages tests the mouse point against for
        // hover messages.
        button.GetComponent<BoxCollider2D>().size = new Vector2(4, 1.5f);
        var selector = Make("Selector", Vector3.zero, button.transform, typeof(SpriteRenderer));
        // The Selector starts hidden; Program.Screen marks a button with '*' once it is active.
        selector.SetActive(false);
        var menu = button.AddComponent<MainMenu>();
        menu.Selector = selector;
        menu.ActionToDo = action;
        return button;
    }

    public static void Day1()
    {
        MainCamera(true);
        Cover();
        Make("EventSystem", Vector3.zero, null, typeof(EventSystem));
        UI();
        Music("Day1Theme");
        // The player's box is 1.6 tall, so at y 0.3 its bottom sits at -0.5, exactly on top of the
        // Ground box (centre -1, height 1).
        Player(new Vector3(-6, 0.3f, 0));
        Box("Ground", new Vector3(0, -1, 0), new Vector2(60, 1), "Ground");
        // At y -0.25 the Ball's 0.5 box also rests with its bottom at -0.5.
        Item("Ball", 0, new Vector3(-3, -0.25f, 0));
        House("House", new Vector3(4, 0, 0));
        var exit = Make("Exit", new Vector3(12, 0, 0)).AddComponent<TeleportWalking>();
        exit.LevelName = "Credits";
        exit.RelativeMovement = new Vector2(3, 0);
        // The 1-wide trigger spans x 10.5 to 11.5, ahead of the Exit at 12; its Script comes from
        // Data/Day1.xml.
        Dialogue("ExitDialogue", new Vector3(11, 0.3f, 0), "Day1.xml", "S[1] == 0");
    }

    public static void Credits()
    {
        MainCamera(false);
        Cover();
        var canvas = Make("Canvas", Vector3.zero, null, typeof(Canvas));
        var text = Label("Text", canvas.transform, Vector3.zero);
        text.text = "Thanks for playing";
        var credits = text.gameObject.AddComponent<CreditsBehaviour>();
        credits.Speed = 100;
        credits.ScrollAmount = 300;
    }

    public static void UI()
    {
        var loader = Make("UILoader", Vector3.zero).AddComponent<UILoader>();
        // The three fields hold prefab roots, which stay inactive here.
        loader.Messages = Messages();
        loader.Menu = Menu();
        loader.Icons = Icons();
    }

    static GameObject Messages()
    {
        var messages = Prefab("Messages", typeof(Canvas));
        messages.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        var facade = messages.AddComponent<MessageFacade>();
        facade.TutorialSprite = Sprite("tutorial");
        facade.ItemSprite = Sprite("item");

        var message = Make("Message", Vector3.zero, messages.transform, typeof(RectTransform));
        var balloon = message.AddComponent<MessageBalloonController>();
        balloon.TextComponent = Label("Text", message.transform, Vector3.zero).gameObject;
        balloon.Icon = Make("Icon", Vector3.zero, message.transform, typeof(Image));
        balloon.Tab = Make("Tab", Vector3.zero, message.transform, typeof(Image));
        balloon.ThinkingIcon = Sprite("thinking");
        balloon.NormalIcon = Sprite("normal");
        balloon.DefaultIcon = Sprite("icon");
        balloon.Margin = 20;

        var info = Make("InfoBox", Vector3.zero, messages.transform, typeof(Image));
        Label("Text", info.transform, Vector3.zero);
        Make("Image", Vector3.zero, info.transform, typeof(Image));

        var global = Make("GlobalMessage", Vector3.zero, messages.transform, typeof(Image));
        Label("Text", global.transform, Vector3.zero);

        var choices = Make("Choices", Vector3.zero, messages.transform, typeof(RectTransform));
        var controller = choices.AddComponent<ChoicesController>();
        // Each listener is bound to this controller; when the Messages prefab is cloned,
        // UnityEvent.Copy rebinds it to the copy's controller, so a clone's buttons drive its own
        // controller.
        Button("Choice1", choices.transform, "", controller.SelectFirst);
        Button("Choice2", choices.transform, "", controller.SelectSecond);
        Button("Choice3", choices.transform, "", controller.SelectThird);
        Button("Choice4", choices.transform, "", controller.SelectForth);
        // Choices starts hidden; DialogueOnMap.Choice shows it for each choice step and hides it
        // again after.
        choices.SetActive(false);
        return messages;
    }

    static GameObject Menu()
    {
        var menu = Prefab("Menu", typeof(Canvas));
        var controller = menu.AddComponent<GameMenuController>();
        var panel = Make("Panel", Vector3.zero, menu.transform, typeof(Image));
        Button("Close", panel.transform, "Close", controller.Close);
        Button("Titles", panel.transform, "Back to titles", controller.BackToTitles);
        // The panel stays hidden until opened; Program's menu command and menu field find it only
        // then.
        panel.SetActive(false);
        return menu;
    }

    static GameObject Icons()
    {
        var icons = Prefab("Icons", typeof(Canvas));
        Tip<ActionTip>("ActionTip", icons.transform);
        Tip<GrabActionTip>("GrabActionTip", icons.transform);
        var button = Make("GrabButton", Vector3.zero, icons.transform, typeof(Image), typeof(SimpleButton));
        button.AddComponent<EnableOnGrabbed>();
        return icons;
    }

    static void Tip<T>(string name, Transform parent) where T : Component
    {
        var text = Label(name, parent, Vector3.zero);
        Make("Image", Vector3.zero, text.transform, typeof(Image));
        // The tip component sits on the same object as its Text, which is where Program.Tip reads
        // the shown text.
        text.gameObject.AddComponent<T>();
    }

    public static MusicManager Music(string track)
    {
        var manager = Make("MusicManager", Vector3.zero).AddComponent<MusicManager>();
        // Clips are named by their first argument, and MusicManager finds clips only by name; the
        // Music object below names the same track.
        manager.Tracks = new[] { AudioClip.Create(track, 1, 1, 44100, false) };
        manager.Sounds = new[] { AudioClip.Create("jump", 1, 1, 44100, false) };
        Make("Music", Vector3.zero).AddComponent<AudioAutoplay>().TrackName = track;
        return manager;
    }

    public static PlayerController Player(Vector3 position)
    {
        // Register makes the Player and Items layers ignore each other, so the player passes
        // through the Ball.
        var go = Box("Player", position, new Vector2(0.8f, 1.6f), "Player");
        // DialogueOnMap starts only for colliders tagged Player.
        go.tag = "Player";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>().sprite = Sprite("stand", 0.8f, 1.6f);
        // TranslationManager reads TextFile in Awake; the root is still inactive, so Awake waits
        // for Flush and finds it set.
        go.AddComponent<TranslationManager>().TextFile = Data("Strings.xml");
        // GrabClip reads the Grab flag from the Animator added above.
        go.AddComponent<GrabClip>();
        var player = go.AddComponent<PlayerController>();
        player.Speed = 3;
        player.JumpForce = 300;
        // The box's bottom is 0.8 below its centre, so the checks at -0.85 sit 0.05 under the
        // feet, 0.35 either side of the centre.
        player.GroundCheckLeft = Make("GroundCheckLeft", new Vector3(-0.35f, -0.85f, 0), go.transform).transform;
        player.GroundCheckRight = Make("GroundCheckRight", new Vector3(0.35f, -0.85f, 0), go.transform).transform;
        player.Arm = Make("Arm", Vector3.zero, go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // A trigger child on the Player layer for ClimbBehaviour, a little smaller than the body
        // (0.6 by 1.4).
        Box("Climb", Vector3.zero, new Vector2(0.6f, 1.4f), "Player", true, go.transform).AddComponent<ClimbBehaviour>();
        return player;
    }

    public static GrabbableItem Item(string name, int id, Vector3 position)
    {
        var go = Box(name, position, new Vector2(0.5f, 0.5f), "Items");
        go.AddComponent<Rigidbody2D>();
        var sprite = Make("Sprite", Vector3.zero, go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sprite.material.name = "Masked";
        sprite.sortingLayerName = "ColorItems";
        // A 2 by 2 trigger child around the item, on the Default layer.
        Box("Range", Vector3.zero, new Vector2(2, 2), "Default", true, go.transform);
        var item = go.AddComponent<GrabbableItem>();
        item.ItemID = id;
        item.PickMessage = "pick";
        go.AddComponent<InsideOutsideHouse>();
        go.AddComponent<ElementsSortingOrderer>();
        return item;
    }

    public static EnterExitBuilding House(string name, Vector3 position)
    {
        // The facade is a separate root 1.5 above the house and is handed to the house as its
        // Cover.
        var facade = Make(name + "Facade", position + new Vector3(0, 1.5f, 0), null, typeof(SpriteRenderer));
        var house = Make(name, position).AddComponent<EnterExitBuilding>();
        house.Cover = facade;
        Make("Bed", new Vector3(-1, 0, 0), house.transform, typeof(SpriteRenderer));
        // The door trigger is its own root, named after the house and pointing back to it by
        // BuildingName.
        var door = Box(name + "Door", position + new Vector3(0, 0.3f, 0), new Vector2(1, 1.6f), "Default", true).AddComponent<BuildingDoor>();
        door.BuildingName = name;
        door.EnterKey = "enter";
        door.ExitKey = "exit";
        return house;
    }

    public static DialogueOnMap Dialogue(string name, Vector3 position, string script, string condition)
    {
        // The object's name is the key under which DialogueOnMap registers itself for StartByName.
        var dialogue = Box(name, position, new Vector2(1, 2), "Default", true).AddComponent<DialogueOnMap>();
        dialogue.Script = Data(script);
        dialogue.Condition = condition;
        return dialogue;
    }
}

// Stands for the player's grab clip: at its end (0.5 s with Grab on) it sends AnimationEnded, as
// the clip's event would.
public class GrabClip : MonoBehaviour
{
    /// <summary>
    /// Seconds the Grab flag has been on; any frame with it off sets this back to 0.
    /// </summary>
    float playing;

    void Update()
    {
        playing = GetComponent<Animator>().GetBool("Grab") ? playing + Time.deltaTime : 0;
        // At 0.02 s a frame this fires after about 25 frames of Grab, then counts again from 0, so
        // a Grab left on sends AnimationEnded about every half second.
        if (playing >= 0.5f)
        {
            playing = 0;
            SendMessage("AnimationEnded");
        }
    }
}
