/*
 * Pins this object to the mouse cursor's world position on the z = 0 plane, once at creation and
 * then every frame.
 */
using UnityEngine;

public class MouseFollow : MonoBehaviour
{

    void Awake()
    {
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;

        transform.position = mousePos;
    }


    // Update is called once per frame
    void Update()
    {
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;

        transform.position = mousePos;
    }
}
