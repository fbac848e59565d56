/*
 * Queues notifications in a static list that any code can add to with Send, and shows them one at
 * a time on this banner. Update takes the oldest entry when nothing is showing. A coroutine
 * translates its text through the TranslationManager, slides the banner to the anchored origin,
 * holds three seconds, slides it to y 101 and frees the slot. The banner and its first child are
 * resized every frame to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Translation;

[RequireComponent(typeof(TranslationManager))]
public class Notifications : MonoBehaviour
{

    /// <summary>
    /// Immutable pair of an icon number and a translation key.
    /// </summary>
    public class Message
    {

        private int _icon;
        private string _text;

        public Message(int icon, string text)
        {
            _icon = icon;
            _text = text;
        }

        public int Icon
        {
            get { return _icon; }
        }

        public string Text
        {
            get { return _text; }
        }
    }

    /// <summary>
    /// Static, so every Notifications component shares one queue, and messages sent before any
    /// banner exists wait there.
    /// </summary>
    static List<Message> notificationList = new List<Message>();

    private Message currentNotification = null;

    #region private variables

    private RectTransform background;
    private RectTransform textRect;
    private Text textComponent;
    private Vector3 position;

    #endregion

    void Start()
    {
        background = GetComponent<RectTransform>();
        textRect = transform.GetChild(0).GetComponent<RectTransform>();
        textComponent = GetComponentInChildren<Text>();
    }

    void Update()
    {
        // currentNotification doubles as the busy flag and is cleared only at the end of
        // ShowNotification.
        if (currentNotification == null && notificationList.Count > 0)
        {
            currentNotification = notificationList[0];
            notificationList.RemoveAt(0);
            StartCoroutine(ShowNotification());
        }

        // Width is the text's preferred width plus 140; for example, 200 gives 340. Height is left
        // as it is.
        Vector2 size = new Vector2(textComponent.preferredWidth + 40 + 100, background.sizeDelta.y);
        textRect.sizeDelta = size;
        background.sizeDelta = size;
    }

    IEnumerator ShowNotification()
    {

        // Text is used as a key into the translation table, not displayed as it is.
        textComponent.text = Translation.String[currentNotification.Text];
        yield return StartCoroutine(MoveTo(Vector2.zero, 1));

        yield return new WaitForSeconds(3);

        yield return StartCoroutine(MoveTo(new Vector2(0, 101), 1));

        currentNotification = null;

    }

    IEnumerator MoveTo(Vector2 position, float time)
    {

        float timing = 0;

        while (timing < time)
        {

            // Lerping from the current position each frame gives an ease-out, and the last step
            // uses a fraction just below 1.
            background.anchoredPosition = Vector2.Lerp(background.anchoredPosition, position, timing / time);
            timing += Time.deltaTime;

            yield return 0;
        }
    }

    public static void Send(Message message)
    {
        notificationList.Add(message);
    }

    private TranslationManager _translation;

    public TranslationManager Translation
    {
        get
        {
            // Fetched from the required TranslationManager on first use; Unity's truth test
            // fetches it again if it was destroyed.
            return _translation ? _translation : (_translation = GetComponent<TranslationManager>());
        }
    }
}
