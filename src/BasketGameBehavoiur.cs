/*
 * A trigger zone that offers the player a throw action while they hold an item, and throws that
 * item when the action runs. The enter, stay and exit callbacks set or unset a CurrentAction on
 * the PlayerController singleton. itemInHand records whether the action is offered, so the stay
 * callback changes it only when a held item appears or disappears. Do drops the held item, pushes
 * it with BallForce and counts the throw. A coroutine then keeps the interpreter in its event
 * state until the item's body sleeps, and from the third throw on it evaluates OperationOnFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BasketGameBehavoiur : MonoBehaviour, IActionSubject
{
    private bool itemInHand;    
    /// <summary>
    /// Never reset, so every throw from the third onward evaluates OperationOnFinish once the item
    /// comes to rest.
    /// </summary>
    private int ThrowCount = 0;

    public string OperationOnFinish;
    
    public Vector2 BallForce;    

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {            
            if (GetGameObject() != null)
            {
                itemInHand = true;
                PlayerController.Instance.SetAction(GenerateAction());
            }     
        }       
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (GetGameObject() != null && !itemInHand)
            {                
                PlayerController.Instance.SetAction(GenerateAction());
                itemInHand = true;
            }
            else if (GetGameObject() == null && itemInHand)
            {
                PlayerController.Instance.UnsetAction(typeof(CurrentAction));
                itemInHand = false;
            }
        }

    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {            
            PlayerController.Instance.UnsetAction(typeof(CurrentAction));
            itemInHand = false;
        }
    }

    public void Do()
    {
        // Throws only while the player faces left; otherwise the call has no effect.
        if (PlayerController.Instance.FacingLeft)
        {
            GameObject ball = GetGameObject();
            ball.SendMessage("Drop");
            PlayerController.Instance.UnsetGrabAction();
            ball.GetComponent<Rigidbody2D>().AddForce(BallForce);
            PlayerController.Instance.UnsetAction(typeof(CurrentAction));
            itemInHand = false;
            ThrowCount++;

            StartCoroutine(WaitToFall(ball));
        }
    }

    IEnumerator WaitToFall(GameObject Object)
    {
        Interpreter.Instance.State = Interpreter.STATE.EVENT;
        while (!Object.GetComponent<Rigidbody2D>().IsSleeping())
        {
            yield return 0;
        }

        if (ThrowCount >= 3)
            Evaluator.EvalOperation(OperationOnFinish, 0);

        Interpreter.Instance.State = Interpreter.STATE.NONE;
    }

    public GameObject GetGameObject()
    {
        return PlayerController.Instance.GrabbingItem();
    }

    private PlayerAction GenerateAction()
    {
        return new CurrentAction(PlayerController.Instance, this)
        {
            Message = "talk",
        };
    }

}
