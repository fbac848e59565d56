/*
 * Input gate over Unity mouse input and CnInputManager. Each query returns false or zero when its
 * MouseEnabled or KeyboardEnabled switch is off, so callers can mute a whole input family at once.
 * Mouse input starts disabled and keyboard input enabled.
 */
using UnityEngine;
using CnControls;

public static class IControl
{
    public static bool MouseEnabled;
    public static bool KeyboardEnabled = true;

    /// <summary>
    /// The position is passed through regardless of MouseEnabled.
    /// </summary>
    public static Vector3 mousePosition
    {
        get { return Input.mousePosition; }
    }

    public static bool GetMouseButton(int button)
    {
        return MouseEnabled && Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return MouseEnabled && Input.GetMouseButtonUp(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        return MouseEnabled && Input.GetMouseButtonDown(button);
    }

    public static bool GetButton(string button)
    {
        return KeyboardEnabled && CnInputManager.GetButton(button);
    }

    public static bool GetButtonUp(string button)
    {
        return KeyboardEnabled && CnInputManager.GetButtonUp(button);
    }

    public static bool GetButtonDown(string button)
    {
        return KeyboardEnabled && CnInputManager.GetButtonDown(button);
    }

    public static float GetAxis(string button)
    {
        return !KeyboardEnabled ? 0.0f : CnInputManager.GetAxis(button);
    }

    /// <summary>
    /// Returns the axis value only on the frame the button goes down, and 0 while it is held. The
    /// press check ignores KeyboardEnabled, but GetAxis still yields 0 when that switch is off.
    /// </summary>
    public static float GetAxisDown(string button){
        return  CnInputManager.GetButtonDown(button)? GetAxis(button) : 0.0f;
    }

    /// <summary>
    /// Same pattern for the release frame.
    /// </summary>
    public static float GetAxisUp(string button){
        return CnInputManager.GetButtonUp(button)? GetAxis(button) : 0.0f;
    }

    public static float GetAxisRaw(string button)
    {
        return KeyboardEnabled ? CnInputManager.GetAxisRaw(button) : 0f;
    }

    /// <summary>
    /// Same press-frame pattern, built on the raw axis.
    /// </summary>
    public static float GetAxisRawDown(string button){
        return  CnInputManager.GetButtonDown(button)? GetAxisRaw(button) : 0.0f;
    }

    public static float GetAxisRawUp(string button){
        return CnInputManager.GetButtonUp(button)? GetAxisRaw(button) : 0.0f;
    }
}
