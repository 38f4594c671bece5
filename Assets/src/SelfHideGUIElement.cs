/*
 * Shows the mesh only on screens whose height-to-width ratio is at least 0.74, checked once at
 * start.
 */
using UnityEngine;

public class SelfHideGUIElement : MonoBehaviour 
{
    private MeshRenderer renderer;
    public SelfHideGUIElement()
    {
        
    }
	// Use this for initialization
	void Start ()
	{
	    renderer = GetComponent<MeshRenderer>();

        // Example: 768 tall by 1024 wide gives 0.75, so it is shown; 1080 by 1920 gives 0.5625, so
        // it is hidden.
        if ((float) Screen.height/(float)Screen.width >= 0.74)
        {
            renderer.enabled = true;
        }
        else
        {
            renderer.enabled = false;
        }
    }
}
