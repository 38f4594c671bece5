/*
 * Shows the whole-number part of Stamina.Value as lit bars, up to ten; e.g. 3.7 lights the first
 * three.
 */
using UnityEngine;

public class StaminaBar : MonoBehaviour
{
    public Transform[] fillBars = new Transform[10];
    int oldValue = 0;

    void Start ()
    {
        oldValue = (int)System.Math.Floor(Stamina.Value);
        SetBars();
	}

	void Update ()
    {
        // Redraws whenever Stamina.Value differs from the last floored value.
        if (oldValue != Stamina.Value)
            SetBars();

        oldValue = (int)System.Math.Floor(Stamina.Value);

    }

    public void SetBars()
    {
         for (int i = 0; i < 10; i++)
        {
            // Unassigned bar slots are skipped.
            if(fillBars[i])
            {
                if (i < System.Math.Floor(Stamina.Value))
                    fillBars[i].GetComponent<Renderer>().enabled = true;
                else
                    fillBars[i].GetComponent<Renderer>().enabled = false;
                    
            }                
        }
    }
}
