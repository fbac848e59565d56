/*
 * Each frame, copies either the active or the inactive sorting order and layer name onto the
 * assigned renderer. The choice follows the Active flag of the IPlayerActivable on the same
 * object. The attribute lists the two layer-name fields by name.
 */
using UnityEngine;
using CnControls;

[HasSortingLayerName("InactiveSortingLayerName", "ActiveSortingLayerName")]
[RequireComponent(typeof(IPlayerActivable))]
public class ChangeLayerOnActive : MonoBehaviour
{

    public int InactiveSortingOrder;
    public string InactiveSortingLayerName;

    public int ActiveSortingOrder;
    public string ActiveSortingLayerName;

    public Renderer subject;

    private bool Active
    {
        get { return _activable.Active; }
    }

    private IPlayerActivable _activable;

    void Start()
    {
        _activable = GetComponent<IPlayerActivable>();
        // Without a subject, Update would dereference null every frame, so the component logs and
        // switches itself off.
        if (subject == null)
        {
            Debug.LogError("Please set a subject for ChangeLayerOnActive in " + gameObject.name);
            enabled = false;
        }
    }

    void Update()
    {
        // The values are applied every frame rather than on change, so the renderer follows the
        // flag immediately.
        if (Active)
        {
            subject.sortingOrder = ActiveSortingOrder;
            subject.sortingLayerName = ActiveSortingLayerName;
        }
        else
        {
            subject.sortingOrder = InactiveSortingOrder;
            subject.sortingLayerName = InactiveSortingLayerName;
        }
    }
}
