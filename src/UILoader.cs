/*
 * Keeps one root object named UI that holds instances of the Messages, Menu and Icons prefabs.
 * Awake builds it when no UI object exists and keeps it across scene loads. In the editor, gizmo
 * drawing creates or destroys it to follow ShowInEditMode.
 */
using UnityEngine;

public class UILoader : MonoBehaviour
{
    public GameObject Messages, Menu, Icons;

    public bool ShowInEditMode;
    private void OnDrawGizmos()
    {
        // Edit mode only, so the runtime UI is never created or destroyed here.
        if (Application.isPlaying) return;

        var coso = GameObject.Find("UI");
        if (coso == null && ShowInEditMode)
        {
            InstantiateObjects();
        }
        else
        if (coso != null && !ShowInEditMode)
        {
            DestroyImmediate(coso);
        }
    }

    void Awake()
    {
        if (GameObject.Find("UI") == null)
            InstantiateObjects();
    }

    void InstantiateObjects()
    {
        var parent = new GameObject("UI");

        CreateGameObject(Messages, parent.transform);
        CreateGameObject(Menu, parent.transform);
        CreateGameObject(Icons, parent.transform);

        if (Application.isPlaying)
            DontDestroyOnLoad(parent);
    }

    GameObject CreateGameObject(GameObject prefab, Transform parent)
    {
        GameObject go = Instantiate(prefab);
        // Cuts the name at its first parenthesis, removing the (Clone) suffix so the instance
        // keeps its prefab name.
        go.name = go.name.Substring(0, go.name.IndexOf("("));
        go.transform.parent = parent;
        return go;
    }
}
