/*
 * A script-callable seesaw launch clears the player's current action, turns the player left and
 * tilts the parent seesaw down if needed. It drops the grabbed Gnome and moves it kinematically
 * along the Dwarf Throw path. It then tilts the seesaw the other way and pushes the player up and
 * to the left. The gnome becomes dynamic again 0.2 seconds after that tilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeeterTotterBehaviour : MonoBehaviour, ICallable
{
    #region ICallable

    public bool HasCoroutine(string name)
    {
        return (name == "Jump");
    }

    private IEnumerator Jump()
    {
        PlayerController.Instance.UnsetAction(typeof(CurrentAction));
        var player = PlayerController.Instance;
        if (!player.FacingLeft)
            player.Flip();
        // eulerAngles reports z in 0..360, so -15 reads as 345 and skips this step; a value such
        // as 15 is below 300 and is first rotated to -15.
        if (transform.parent.rotation.eulerAngles.z < 300)
        {
            var angles = new Vector3(0f, 0f, -15f);
            iTween.RotateTo(transform.parent.gameObject, angles, 1);
            yield return new WaitForSeconds(1f);
        }

        var path = iTweenPath.GetPath("Dwarf Throw");
        var gnome = GameObject.Find("Gnome");
        gnome.SendMessage("Drop");
        PlayerController.Instance.UnsetGrabAction();
        gnome.GetComponent<Rigidbody2D>().isKinematic = true;
        iTween.MoveTo(gnome, iTween.Hash("path", path, "time", 1, "easeType", "linear"));
        yield return new WaitForSeconds(0.8f);

        var onAngles = new Vector3(0f, 0f, 15f);
        iTween.RotateTo(transform.parent.gameObject, onAngles, 1);
        player.GetComponent<Rigidbody2D>().AddForce(new Vector2(-200, 550));

        yield return new WaitForSeconds(0.2f);
        gnome.GetComponent<Rigidbody2D>().isKinematic = false;
        yield return new WaitForSeconds(1.5f);
    }
    
    Coroutine ICallable.StartCoroutine(string name)
    {
        return base.StartCoroutine(name);
    }
    #endregion
}
