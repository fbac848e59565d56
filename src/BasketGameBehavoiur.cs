using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BasketGameBehavoiur : MonoBehaviour, IActionSubject
{
    private bool itemInHand;    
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
                SingletonBehaviour<PlayerController>.Instance.SetAction(GenerateAction());
            }     
        }       
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (GetGameObject() != null && !itemInHand)
            {                
                SingletonBehaviour<PlayerController>.Instance.SetAction(GenerateAction());
                itemInHand = true;
            }
            else if (GetGameObject() == null && itemInHand)
            {
                SingletonBehaviour<PlayerController>.Instance.UnsetAction(typeof(CurrentAction));
                itemInHand = false;
            }
        }

    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {            
            SingletonBehaviour<PlayerController>.Instance.UnsetAction(typeof(CurrentAction));
            itemInHand = false;
        }
    }

    public void Do()
    {
        if (SingletonBehaviour<PlayerController>.Instance.FacingLeft)
        {
            GameObject ball = GetGameObject();
            ball.SendMessage("Drop");
            SingletonBehaviour<PlayerController>.Instance.UnsetGrabAction();
            ball.GetComponent<Rigidbody2D>().AddForce(BallForce);
            SingletonBehaviour<PlayerController>.Instance.UnsetAction(typeof(CurrentAction));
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
        return SingletonBehaviour<PlayerController>.Instance.GrabbingItem();
    }

    private PlayerAction GenerateAction()
    {
        return new CurrentAction(SingletonBehaviour<PlayerController>.Instance, this)
        {
            Message = "talk",
        };
    }

}
