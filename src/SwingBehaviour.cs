/*
 * Draws a swing's rope with the LineRenderer from this object to the joint's connected anchor,
 * refreshing it every physics step; it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SwingBehaviour : MonoBehaviour
{
	
    LineRenderer lineRenderer;
    DistanceJoint2D joint;

    public string SortingLayerName;
    public int SortingOrder;   

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        joint = GetComponent<DistanceJoint2D>();
        // Puts the rope in the configured sorting layer and order, so it draws in the right place
        // among sprites.
        lineRenderer.sortingLayerName = SortingLayerName;
        lineRenderer.sortingOrder = SortingOrder;        
    }

    private void FixedUpdate()
    {
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, joint.connectedAnchor);
    }
	
}
