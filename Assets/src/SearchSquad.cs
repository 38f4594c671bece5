/*
 * Attaches a click handler to the tk2dUIItem on this object at start.
 */
using UnityEngine;

public class SearchSquad : MonoBehaviour
{
    private tk2dUIItem button;

    private void Start ()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
    }

    private void HandleOnClick()
    {
    
    }
}
