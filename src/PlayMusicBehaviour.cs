/*
 * Exposes one named coroutine, PlayMusic, through ICallable, so a caller that knows only its name
 * can check for it and start it to play MusicName.
 */
using UnityEngine;
using System.Collections;

public class PlayMusicBehaviour : MonoBehaviour, ICallable
{
    public string MusicName;

    private IEnumerator PlayMusic()
    {
        MusicManager.Instance.PlayMusic(MusicName);
        yield return 0;
    }

    public bool HasCoroutine(string name)
    {
        return name == "PlayMusic";
    }

    Coroutine ICallable.StartCoroutine(string name)
    {
        return this.StartCoroutine(name);
    }
}
