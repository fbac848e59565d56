/*
 * A script-callable level change starts the player walking by RelativeMovement and fades the cover
 * in over 1.5 seconds. It then clears the interpreter's event state, saves with LevelName and
 * loads that scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TeleportWalking : MonoBehaviour, ICallable
{

    public Vector2 RelativeMovement;
    public string LevelName;

    private IEnumerator TeleportMap()
    {
        if (RelativeMovement != Vector2.zero)
            StartCoroutine(PlayerController.Instance.MoveBy(RelativeMovement));
        yield return StartCoroutine(Cover.Instance.FadeIn(1.5f));
        Interpreter.Instance.State = Interpreter.STATE.NONE;
        SaveGame.Save(LevelName);
        SceneManager.LoadScene(LevelName);
    }

    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "TeleportMap");
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }

    #endregion

}
