/*
 * Starts the named track when the scene starts, unless Condition is non-empty and evaluates to
 * false.
 */
using UnityEngine;


public class AudioAutoplay : MonoBehaviour
{
    public string TrackName;
    public string Condition = string.Empty;

    void Start()
    {
        if(Condition == string.Empty || Evaluator.EvalConditions(Condition, 0))
            MusicManager.Instance.PlayMusic(TrackName);
    }
}
