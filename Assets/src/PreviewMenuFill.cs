/*
 * PreviewMenuElements looks for this component to disable a panel's fill renderer.
 */
using UnityEngine;

public class PreviewMenuFill : MonoBehaviour
{
    void Start ()
    {
    
    }
    
    void Update ()
    {
    
    }

}
