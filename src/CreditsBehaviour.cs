/*
 * Scrolls a UI Text upward at Speed units per second until its anchored y reaches ScrollAmount. It
 * then waits 5 seconds, fades the cover in over 1 second and loads the title screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditsBehaviour : MonoBehaviour {

    public float Speed;
    public float ScrollAmount;
    private Text textComponent;
    private bool Stop;

    void Start() {
        textComponent = GetComponent<Text>();
    }

    void Update() {
        if (textComponent.rectTransform.anchoredPosition.y < ScrollAmount)
        {
            textComponent.rectTransform.anchoredPosition += Vector2.up * Time.deltaTime * Speed;
        }
        else
        {
            // Update keeps reaching this branch after the scroll ends, so Stop makes sure the
            // finish coroutine starts only once.
            if (!Stop)
            {
                Stop = true;
                StartCoroutine(Finish());
            }
        }
    }

    IEnumerator Finish()
    {
        yield return new WaitForSeconds(5);
        yield return StartCoroutine(Cover.Instance.FadeIn(1));
        SceneManager.LoadScene("TitleScreen");
    }

}
