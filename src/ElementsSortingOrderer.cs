/*
 * Keeps an item's masked sprite layered correctly against the player. While the item is grabbed,
 * the sprite joins the player's sorting layer at PlayerController.BASE_ITEMS_LAYER order.
 * Otherwise it keeps its own order and switches between its original layer and the player's layer,
 * depending on whether the grounded player's feet are above the item.
 */
using UnityEngine;

public class ElementsSortingOrderer : MonoBehaviour
{

    IGrabbable grabbable;
    SpriteRenderer colorSpriteRenderer;

    bool IsGrabbing
    {
        get
        {
            return grabbable != null && grabbable.Grabbing;
        }
    }



    void Awake()
    {
        // Picks the child renderer whose material name contains Masked. If several match, the last
        // one wins; with no match, the first child renderer is used.
        foreach (var item in GetComponentsInChildren<SpriteRenderer>())
        {
            if (item.material.name.Contains("Masked"))
            {
                colorSpriteRenderer = item;
            }
        }

        if (colorSpriteRenderer == null)
        {
            Debug.LogError("Error: correct sprite not found! Fallback...");
            colorSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        initialSortingOrder = colorSpriteRenderer.sortingOrder;
        initialSortingLayer = colorSpriteRenderer.sortingLayerName;

        grabbable = GetComponent<IGrabbable>();
    }

    int initialSortingOrder;
    string initialSortingLayer;

    Renderer _playerRenderer;
    /// <summary>
    /// Looked up on the player on first use and cached.
    /// </summary>
    Renderer PlayerRenderer { get { return _playerRenderer ?? (_playerRenderer = PlayerController.Instance.GetComponent<Renderer>()); } }

    // Update is called once per frame
    void Update()
    {
        var player = PlayerController.Instance;

        if (IsGrabbing)
        {
            colorSpriteRenderer.sortingLayerName = PlayerRenderer.sortingLayerName;
            colorSpriteRenderer.sortingOrder = PlayerController.BASE_ITEMS_LAYER;
            return;
        }

        colorSpriteRenderer.sortingOrder = initialSortingOrder;

        // A grounded player whose feet are above the item's pivot puts the item back on its own
        // layer. A jumping player, or one below the item, shares its layer with it.
        if (player.FootPosition.y > transform.position.y && player.grounded)
        {
            colorSpriteRenderer.sortingLayerName = initialSortingLayer;
        }
        else
        {
            colorSpriteRenderer.sortingLayerName = PlayerRenderer.sortingLayerName;
        }

    }
}
