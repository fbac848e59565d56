/*
 * Turns a held direction into menu index steps with key repeat. The first frame of a press moves
 * once, holding moves again every menu_delay frames, and releasing resets the counter. A positive
 * axis (up or right) steps to the previous index and a negative axis to the next, wrapping within
 * 0 to max-1.
 */
using UnityEngine;

public class MultipleSelectable : MonoBehaviour
{
    protected int GetScrollingInput(int actual, int max)
    {
        float axis = Axis();
        if (axis > 0)
        { 
            // energy counts held frames and its sign gives the direction, so reversing direction
            // restarts the count.
            if(energy <= 0){
                 energy = 0;
            }
            energy ++;
            if(energy == 1){
                return nfmod((actual - 1) , max);
            }
            // Resetting to 1 spaces repeats menu_delay-1 frames apart; with 20, steps land on
            // frames 1, 20, 39 and so on.
            if(energy >= menu_delay){
                energy = 1;
                return nfmod((actual - 1) , max);
            }
        }
        else if (axis < 0)
        {
            if(energy >= 0){
                 energy = 0;
            }
            energy --;
            if(energy == -1){
                return nfmod((actual + 1) , max);
            }
            if(energy <= -menu_delay){
                energy = -1;
                return nfmod((actual + 1) , max);
            }
            
        } else {
            energy = 0;
        }
        return actual;
    }
    
    private int energy;
    public bool analogic, horizontal;
    
    private float Axis(){
        if(horizontal)
        {
            if(analogic)
            {
                return IControl.GetAxis("Horizontal");
            } else {
                // Digital mode reads the arrow keys directly, bypassing IControl's KeyboardEnabled
                // switch.
                return (Input.GetKey("left") ? -1 : (Input.GetKey("right") ? 1 : 0));
            }
        }
        else
        {
            if(analogic)
            {
                return IControl.GetAxis("Vertical");
            } else {
                return (Input.GetKey("down") ? -1 : (Input.GetKey("up") ? 1 : 0));
            }
        }
    }
    
    /// <summary>
    /// Floored modulo that stays non-negative for negative a: nfmod(-1, 5) gives 4, where -1 % 5
    /// gives -1.
    /// </summary>
    private int nfmod(float a,float b)
    {
        return (int)(a - b * Mathf.Floor(a / b));
    }
    
    public int menu_delay = 20;
}
