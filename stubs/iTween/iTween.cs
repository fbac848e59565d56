// Stands in for the iTween script package, which can't be had here: a small working replacement
// with the members that the game calls. Each call adds an iTween component to the target, which
// moves, turns or shakes it over the time (1 second unless told) with its ease and removes
// itself at the end.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad }

    private enum Kind { Move, Rotate, Shake }

    private Kind kind;
    private float time = 1f;
    private float elapsed;
    private EaseType easeType = EaseType.linear;
    private bool running = true;

    private Vector3[] points;   // Move: the start, then each point to go through
    private Vector3 from;       // Rotate: the start angles; Shake: the start position
    private Vector3 to;         // Rotate: the end angles; Shake: the amount

    /// <summary>
    /// Pairs the arguments (name, value, name, value...) into a table whose names ignore case.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>
    /// Moves the target to "position", or through the points of "path" in order.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Move, args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f);
        object ease = args["easetype"];
        if (ease is string)
            tween.easeType = (EaseType)System.Enum.Parse(typeof(EaseType), (string)ease, true);
        else if (ease != null)
            tween.easeType = (EaseType)ease;
        Vector3[] path = args.Contains("path") ? (Vector3[])args["path"] : new Vector3[] { (Vector3)args["position"] };
        tween.points = new Vector3[path.Length + 1];
        tween.points[0] = target.transform.position;
        path.CopyTo(tween.points, 1);
    }

    public static void RotateTo(GameObject target, Vector3 eulerAngles, float time)
    {
        iTween tween = Launch(target, Kind.Rotate, time);
        tween.from = target.transform.rotation.eulerAngles;
        tween.to = eulerAngles;
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        iTween tween = Launch(target, Kind.Shake, time);
        tween.from = target.transform.position;
        tween.to = amount;
    }

    /// <summary>
    /// The number of tweens still running on the target.
    /// </summary>
    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.running)
                count++;
        }
        return count;
    }

    private static iTween Launch(GameObject target, Kind kind, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.time = time;
        return tween;
    }

    void Update()
    {
        if (!running)
            return;
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        float eased = t;
        if (easeType == EaseType.easeInOutQuad)
            eased = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);

        switch (kind)
        {
            case Kind.Move:
                transform.position = PointOnPath(eased);
                break;
            case Kind.Rotate:
                transform.rotation = Quaternion.Euler(Angle(from.x, to.x, eased), Angle(from.y, to.y, eased), Angle(from.z, to.z, eased));
                break;
            case Kind.Shake:
                transform.position = t < 1f ? from + Vector3.Scale(UnityEngine.Random.insideUnitSphere, to) * (1f - t) : from;
                break;
        }

        if (t >= 1f)
        {
            running = false;
            Destroy(this);
        }
    }

    /// <summary>
    /// The point at the given share of the path's length.
    /// </summary>
    private Vector3 PointOnPath(float t)
    {
        float length = 0f;
        for (int i = 1; i < points.Length; i++)
            length += (points[i] - points[i - 1]).magnitude;
        float distance = t * length;
        for (int i = 1; i < points.Length; i++)
        {
            float segment = (points[i] - points[i - 1]).magnitude;
            if (segment > 0f && distance <= segment)
                return Vector3.Lerp(points[i - 1], points[i], distance / segment);
            distance -= segment;
        }
        return points[points.Length - 1];
    }

    /// <summary>
    /// Turns from one angle towards another the short way round.
    /// </summary>
    private static float Angle(float from, float to, float t)
    {
        float delta = ((to - from) % 360f + 540f) % 360f - 180f;
        return from + delta * t;
    }
}
