// Stands in for the path component of the iTween script package, which can't be had here: a small
// working replacement. The enabled paths are kept in a list, and GetPath gives the nodes of the
// one of that name.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    private static List<iTweenPath> paths = new List<iTweenPath>();

    void OnEnable()
    {
        paths.Add(this);
    }

    void OnDisable()
    {
        paths.Remove(this);
    }

    /// <summary>
    /// The nodes of the enabled path of that name, or null where there is none.
    /// </summary>
    public static Vector3[] GetPath(string name)
    {
        foreach (iTweenPath path in paths)
        {
            if (path != null && path.pathName == name)
                return path.nodes.ToArray();
        }
        return null;
    }
}
