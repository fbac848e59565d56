/*
 * Registers each building by its GameObject name in a static table and shows or hides its
 * interior. Setting Enabled activates or deactivates every child, then fades all sprites under
 * Cover over half a second: to transparent when entering, to opaque white when leaving. Busy stays
 * true during that fade so doors can ignore input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EnterExitBuilding : MonoBehaviour
{
    public GameObject Cover;

    static public Dictionary<string, EnterExitBuilding> BuildingList = new Dictionary<string, EnterExitBuilding>();

    static public EnterExitBuilding ByName(string name)
    {
        // Unity's object truth test makes a destroyed building return null instead of a dead
        // reference.
        if (BuildingList.ContainsKey(name) && BuildingList[name])
        {
            return BuildingList[name];
        }
        return null;
    }

    bool InsideBuilding;
    public bool Enabled
    {
        get { return InsideBuilding; }
        set
        {
            InsideBuilding = value;

            FixItems();
        }
    }

    public bool Busy { get; private set; }

    void FixItems()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(InsideBuilding);
        }

        Busy = true;
        Cover.SetActive(true);
        // Busy is cleared only by OpenCloseCover after the full fade time has passed.
        StartCoroutine(OpenCloseCover(Cover, 0.5f, InsideBuilding));
    }

    IEnumerator OpenCloseCover(GameObject cover, float time, bool enable)
    {
        SpriteRenderer[] sprites = cover.GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer spr in sprites)
        {
            Debug.Log(spr);
            StartCoroutine(InternalFadeInOut(spr, time, enable ? new Color(1, 1, 1, 0) : Color.white));
        }
        yield return new WaitForSeconds(time);

        Busy = false;
    }

    IEnumerator InternalFadeInOut(SpriteRenderer sprite, float time, Color destination)
    {
        float currentTime = 0;
        // The fade starts from the material's current color, so a fade interrupted midway
        // continues from where it stopped.
        Color origin = sprite.material.color;
        while (currentTime < time)
        {
            currentTime += Time.deltaTime;
            // For example, with time 0.5 and 0.25 s elapsed, the color is halfway to the
            // destination.
            sprite.material.color = Color.Lerp(origin, destination, currentTime / time);
            yield return 0;
        }

        sprite.material.color = destination;
    }

    // Use this for initialization
    void Start()
    {
        // A later building with the same name replaces the earlier entry. FixItems then hides the
        // children, since InsideBuilding starts false.
        BuildingList[gameObject.name] = this;

        FixItems();
    }
}
