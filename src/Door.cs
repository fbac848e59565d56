/*
 * Base for doors that toggle a named EnterExitBuilding. Do enters when the building is not enabled
 * and exits otherwise. Each step flips Enabled, mirrors it in interpreter switch 1 (1 inside, 0
 * outside) and forces a refresh. IsInside reads that same switch.
 */
using UnityEngine;

public abstract class Door : MonoBehaviour, IActionSubject
{
    public string BuildingName;

    EnterExitBuilding _currentBuilding;
    /// <summary>
    /// Resolved by BuildingName on first use and cached. If no building is registered under that
    /// name, it stays null, logs a warning and is looked up again on the next access.
    /// </summary>
    protected EnterExitBuilding CurrentBuilding
    {
        get
        {
            if (_currentBuilding == null)
            {
                _currentBuilding = EnterExitBuilding.ByName(BuildingName);

                if (_currentBuilding == null)
                {
                    Debug.LogWarningFormat("There is no door with name {0}!", BuildingName);
                }
            }
            return _currentBuilding;
        }
    }

    public virtual void Do()
    {
        // Requests are ignored while the building's cover fade is running.
        if (CurrentBuilding.Busy) return;

        if (CurrentBuilding.Enabled)
        {
            Exit();
        }
        else
        {
            Enter();
        }

    }

    protected virtual void Enter()
    {
        CurrentBuilding.Enabled = true;

       
        Interpreter.Instance.SetSwitch(1, 1);
        Interpreter.Instance.ForceRefresh();

    }

    protected virtual void Exit()
    {
        CurrentBuilding.Enabled = false;

       
        Interpreter.Instance.SetSwitch(1, 0);
        Interpreter.Instance.ForceRefresh();

    }
    #region IActionSubject
    public GameObject GetGameObject()
    {
        return gameObject;
    }
    #endregion

    protected static bool IsInside()
    {
        return Interpreter.Instance.GetSwitch(1) > 0;
    }
}
