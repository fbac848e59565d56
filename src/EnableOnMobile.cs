/*
 * Deactivates its object at load depending on platform. Normally the object stays only on mobile
 * or web player; with Reverse set, it stays only on other platforms.
 */
using UnityEngine;

public class EnableOnMobile : MonoBehaviour {

    public bool Reverse;

    private void Awake()
    {
        if (Reverse)
        {
            if (Application.isMobilePlatform || Application.isWebPlayer)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (!Application.isMobilePlatform && !Application.isWebPlayer)
            {
                gameObject.SetActive(false);
            }
        }
    }

}
