using UnityEngine;

/// <summary>
/// Adds a render depth texture to the camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	    Set();
	}
	
    private void Set()
    {
        if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
