/*
 * Leaves a trail of Mask copies as the object moves. Each frame it compares the local position
 * with the last spawn point. When the object has moved more than one unit from there, or its scale
 * has changed, it instantiates a mask one unit ahead in the direction of that frame's movement.
 * The previous position and scale are refreshed at the end of every Update, so each check sees
 * only one frame's change.
 */
using UnityEngine;

public class SpawnMask : MonoBehaviour {

    public GameObject Parent;
    public GameObject Mask;

    private Vector3 lastSpawn;    
    private Vector3 previousPosition;
    private Vector3 previousScale;

    void Start () {
        lastSpawn = transform.localPosition;   
        previousPosition = transform.localPosition;
        previousScale = transform.localScale;
    }
	
	void Update () {
        Vector3 deltaSpawn = transform.localPosition - lastSpawn;      

        // sqrMagnitude above 1 means more than one unit; for example, a move of (0.8, 0.7) gives
        // 1.13 and spawns a mask.
        if (deltaSpawn.sqrMagnitude > 1 || previousScale != transform.localScale)
        {
            Vector3 spawnPosition = CalcolateSpawnPosition(transform.localPosition - previousPosition);

            CreateMask(spawnPosition);
            lastSpawn = transform.localPosition;
        }

        previousScale = transform.localScale;
        previousPosition = transform.localPosition;
    }

    private Vector3 CalcolateSpawnPosition(Vector3 deltaMovement)
    {
        var result = transform.localPosition;

        // Each axis steps by one unit in the sign of its movement, or stays put when that axis did
        // not move.
        if (deltaMovement.x > 0)
            result += Vector3.right;
        else if (deltaMovement.x < 0)
            result -= Vector3.right;

        if (deltaMovement.y > 0)
            result += Vector3.up;
        else if (deltaMovement.y < 0)
            result -= Vector3.up;

        return result;
    }

    private void CreateMask(Vector3 spawnPosition)
    {
        GameObject mask = Instantiate(Mask, spawnPosition, Quaternion.identity) as GameObject;
        if (Parent != null)
            mask.transform.SetParent(Parent.transform);
    }
}
