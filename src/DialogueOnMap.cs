/*
 * A dialogue placed on the map, registered by its object's name. It starts by StartByName, or
 * when the player walks into it while the interpreter is free and Condition holds. Its Script is
 * a <dialogue> of steps (message, info, global, choice, call, operation) run in order in the
 * EVENT state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class DialogueOnMap : MonoBehaviour
{
    public TextAsset Script;
    public string Condition;
    /// <summary>
    /// Passed to Evaluator with Condition and each operation, so SS terms read and write this
    /// event's self switches.
    /// </summary>
    public int EventID;

    /// <summary>
    /// Keyed by object name, so a later dialogue with the same name takes the entry; entries of
    /// destroyed objects stay in the dictionary.
    /// </summary>
    static public Dictionary<string, DialogueOnMap> DialogueList = new Dictionary<string, DialogueOnMap>();

    static public void StartByName(string name)
    {
        // A destroyed entry tests false as a Unity Object, so it is reported like an absent name.
        if (DialogueList.ContainsKey(name) && DialogueList[name])
        {
            DialogueList[name].StartDialogue();
        }
        else
        {
            Debug.LogWarningFormat("There is no dialogue with name {0}!", name);
        }
    }

    void Start()
    {
        // Registration waits for Start, so StartByName finds this dialogue only from the frame
        // after it wakes.
        DialogueList[gameObject.name] = this;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // An empty Condition always holds; a malformed one throws ArgumentException from
        // Evaluator.
        if (collider.CompareTag("Player") && !Interpreter.Instance.Idling && Evaluator.EvalConditions(Condition, EventID))
        {
            StartDialogue();
        }
    }

    void StartDialogue()
    {
        // State is set before the coroutine starts, and Engine.StartCoroutine runs up to the first
        // yield at once.
        Interpreter.Instance.State = Interpreter.STATE.EVENT;
        StartCoroutine(RunScript());
    }

    IEnumerator RunScript()
    {
        XmlDocument document = XMLManager.ReadXML(Script);
        // Only child elements of the root are steps, taken in document order; each runs to its end
        // before the next starts.
        foreach (XmlElement step in document.DocumentElement.SelectNodes("*"))
        {
            yield return StartCoroutine(RunStep(step));
        }

        // NONE is restored only after the last step finishes.
        Interpreter.Instance.State = Interpreter.STATE.NONE;
    }

    IEnumerator RunStep(XmlElement step)
    {
        MessageFacade messages = MessageFacade.Instance;
        switch (step.Name)
        {
            case "message":
                // A speaker is found by object name; without the attribute the message has none.
                GameObject speaker = step.HasAttribute("speaker") ? GameObject.Find(step.GetAttribute("speaker")) : null;
                // GetAttribute gives an empty string for a missing attribute, so only the exact
                // value true turns thinking on; the same goes for tutorial below.
                yield return StartCoroutine(messages.SetDialogue(speaker, step.InnerText, false, step.GetAttribute("thinking") == "true"));
                break;
            case "info":
                yield return StartCoroutine(messages.SetInfoBox(step.InnerText, step.GetAttribute("tutorial") == "true"));
                break;
            case "global":
                yield return StartCoroutine(messages.SetGlobalMessage(step.InnerText));
                break;
            case "choice":
                // The true argument finds the controller even while the Choices object is
                // inactive, as Scenes leaves it.
                yield return StartCoroutine(Choice(messages.GetComponentInChildren<ChoicesController>(true), step));
                break;
            case "call":
                yield return StartCoroutine(Call(GameObject.Find(step.GetAttribute("object")), step.InnerText));
                break;
            case "operation":
                Evaluator.EvalOperation(step.InnerText, EventID);
                Interpreter.Instance.ForceRefresh();
                break;
            default:
                Debug.LogWarningFormat("There is no dialogue step {0}!", step.Name);
                break;
        }
    }

    IEnumerator Choice(ChoicesController controller, XmlElement step)
    {
        var options = new Dictionary<string, bool>();
        foreach (XmlElement option in step.SelectNodes("option"))
        {
            // Options are keyed by their text, so two options with the same text make Add throw.
            options.Add(option.InnerText, false);
        }

        controller.gameObject.SetActive(true);
        controller.PrepareChoices(options);
        // The loop below reads the flags the wait leaves in options.
        yield return StartCoroutine(controller.WaitChoice(options));
        controller.gameObject.SetActive(false);

        foreach (XmlElement option in step.SelectNodes("option"))
        {
            // Every option flagged true has its operation run, in XML order; an option without one
            // gives an empty string, which EvalOperation skips.
            if (options[option.InnerText])
            {
                Evaluator.EvalOperation(option.GetAttribute("operation"), EventID);
            }
        }
        Interpreter.Instance.ForceRefresh();
    }

    IEnumerator Call(GameObject target, string name)
    {
        foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
        {
            ICallable callable = component as ICallable;
            // The first component that is ICallable and has a coroutine of that name runs it, and
            // this step waits for it; with none, only a warning is logged.
            if (callable != null && callable.HasCoroutine(name))
            {
                yield return callable.StartCoroutine(name);
                yield break;
            }
        }
        Debug.LogWarningFormat("There is no coroutine {0} on {1}!", name, target.name);
    }
}
