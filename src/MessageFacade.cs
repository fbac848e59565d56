/*
 * Drives three UI panels (InfoBox, Message, GlobalMessage), found by name among this object's
 * children, through coroutines that callers yield on. Each one hides the canvas, fills and sizes
 * its panel, and shows the canvas again. It then waits for the Action button, a left click or a
 * timeout before hiding the panels. DisableAll clears all three at once. Global messages are
 * word-wrapped to screen width and typed out letter by letter.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;

public class MessageFacade : SingletonBehaviour<MessageFacade>
{
    private const float APPEAR_TIME_PER_LETTER = 0.02f;

    public Sprite TutorialSprite, ItemSprite;

    #region private definitions

    private GameObject message, globalMessage, choices, infoBox;

    /// <summary>
    /// Searches inactive children too, since panels are hidden between uses. If no child has the
    /// exact name, finded is null and reading its gameObject throws.
    /// </summary>
    private GameObject FindChildren(string name)
    {
        var children = GetComponentsInChildren<RectTransform>(true);
        var finded = Array.Find(children, search => search.name.Equals(name, StringComparison.Ordinal));
        return finded.gameObject;
    }

    /// <summary>
    /// Each panel is looked up once on first access and cached.
    /// </summary>
    private GameObject InfoBox { get { return infoBox ?? (infoBox = FindChildren("InfoBox")); } }
    private GameObject Message { get { return message ?? (message = FindChildren("Message")); } }
    private GameObject GlobalMessage { get { return globalMessage ?? (globalMessage = FindChildren("GlobalMessage")); } }
    #endregion

    void Start()
    {
       DisableAll();
    }

    public IEnumerator SetInfoBox(string text, bool tutorial = false, bool keep = false)
    {
        yield return 0;
        // The canvas stays off while the panel is filled and resized, so the unsized panel is
        // never drawn.
        CanvasEnabled(false);
        InfoBox.SetActive(true);

        Text textComponent = InfoBox.GetComponentInChildren<Text>();
        textComponent.text = text.Trim();

        RectTransform transform = InfoBox.GetComponent<RectTransform>();

        // The box is the text's preferred size plus 90 each way; for example, text of 300 by 40
        // gives a 390 by 130 box.
        transform.sizeDelta = new Vector2(textComponent.preferredWidth + 90, textComponent.preferredHeight + 90);


        Image imageComponent = InfoBox.transform.FindChild("Image").GetComponentInChildren<Image>();
        imageComponent.sprite = tutorial ? TutorialSprite : ItemSprite;

        CanvasEnabled(true);

        // Waits for a press and then its release, so the same press is not picked up by whatever
        // runs next.
        while (!Input.GetButtonDown("Action") && !Input.GetMouseButtonDown(0))
        {
            yield return 0;
        }

        while (!Input.GetButtonUp("Action") && !Input.GetMouseButtonUp(0))
        {
            yield return 0;
        }
        
        if (!keep) DisableAll();

        yield return 0;
    }

    public IEnumerator SetDialogue(GameObject speaker, string newText, bool keep, bool thinking, float autoclose = 0)
    {
        yield return 0;
        CanvasEnabled(false);

        Message.SetActive(true);

        MessageBalloonController script = Message.GetComponent<MessageBalloonController>();
        script.PrepareDialogue(speaker, newText, thinking);

        CanvasEnabled(true);
        script.ShowDialogue();

        // A positive autoclose closes after that many seconds; zero or less waits for the button.
        if (autoclose > 0)
        {
            yield return new WaitForSeconds(autoclose);
        }
        else
        {
            yield return StartCoroutine(WaitForButton());
        }

        if (!keep) DisableAll();

        yield return 0;
    }

    public IEnumerator SetGlobalMessage(string message, float time = 0)
    {
        yield return 0;
        CanvasEnabled(false);
        GlobalMessage.SetActive(true);

        Text text = GlobalMessage.GetComponentInChildren<Text>();
        // The text width is set from the screen aspect before wrapping, since
        // CompileMultilineMessage measures against it.
        FixResolution(text.rectTransform);

        yield return 0;
        CanvasEnabled(true);

        // Here message is the string parameter, which hides the GameObject field of the same name.
        message = CompileMultilineMessage(message, text, text.rectTransform.sizeDelta.x);
        int lineCount = message.Split('\n').Length;
        var size = GlobalMessage.GetComponent<RectTransform>().sizeDelta;
        // Height is 90 per line plus 10; for example, three lines give 280.
        size.y = lineCount*90 + 10;
        GlobalMessage.GetComponent<RectTransform>().sizeDelta = size;

        float appearTime = 0;
        int i = 0;
        // Reveals one more letter once at least 0.02 s has built up, so at most one letter per
        // frame. Action or a click jumps straight to the full text.
        while (i < message.Length)
        {
            if(appearTime >= APPEAR_TIME_PER_LETTER)
            {
                text.text = message.Substring(0, i + 1);
                i++;
                appearTime = 0;
            }
            if (Input.GetButtonDown("Action") || Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return 0;
            appearTime += Time.deltaTime;
        }
        text.text = message;

        // This frame passes before WaitForButton starts, so the press that skipped the typing is
        // no longer a ButtonDown and does not also close the message.
        yield return 0;

        if (time > 0) 
        { 
            yield return new WaitForSeconds(time); 
        } 
        else 
        { 
            yield return StartCoroutine(WaitForButton()); 
        }
        
        // Unlike the other two coroutines, this one has no keep option and always clears.
        DisableAll();
        
        yield return 0;
    }

    private IEnumerator WaitForButton()
    {
        while (!Input.GetButtonDown("Action") && !Input.GetMouseButtonDown(0))
        {
            yield return 0;
        }

        while (!Input.GetButtonUp("Action") && !Input.GetMouseButtonUp(0))
        {
            yield return 0;
        }
    }

    private void FixResolution(RectTransform transform)
    {
        Vector2 size = transform.sizeDelta;
        // Width is the reference height scaled by the screen aspect, minus 40; for example,
        // 1920x1080 with reference height 1080 gives 1880.
        size.x = ((float)Screen.width / Screen.height) * GetComponent<CanvasScaler>().referenceResolution.y - 40;
        transform.sizeDelta = size;
    }

    public void CanvasEnabled(bool value)
    {
        GetComponent<Canvas>().enabled = value;
    }

    public void DisableAll()
    {
        Message.SetActive(false);
        InfoBox.SetActive(false);
        GlobalMessage.SetActive(false);
    }

    /// <summary>
    /// Greedy word wrap that measures each candidate line by writing it into the given Text and
    /// reading preferredWidth. A word that overflows starts a new line, so a word wider than
    /// maxWidth still gets its own line. The result keeps a trailing space, and the component's
    /// text is cleared afterwards.
    /// </summary>
    public static string CompileMultilineMessage(string message, Text textComponent, float maxWidth)
    {
        var words = message.Split(' ');
        string compiledMessage = string.Empty;
        foreach (var item in words)
        {
            string lastCompiledMessage = compiledMessage + item + " ";
            textComponent.text = lastCompiledMessage;
            if (textComponent.preferredWidth > maxWidth)
            {
                compiledMessage = compiledMessage + "\n" + item + " ";
            }
            else
            {
                compiledMessage = lastCompiledMessage;
            }
        }
        textComponent.text = string.Empty;
        return compiledMessage;
    }
}
