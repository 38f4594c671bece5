/*
 * Stretches this object's BoxCollider over the whole GUI view, disabling it for mouse input, and
 * sets the shoot button's x position and the scope button's scale according to the screen aspect
 * ratio.
 */
using UnityEngine;

public class GameLookingGUIButton : MonoBehaviour
{

    public GameObject shootButton;
    public GameObject scopeButton;

    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        tk2dCamera guicamera  = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        // Twice the maximum extent covers the full width and height when the extents are centred
        // on zero.
        collider.size = new Vector3(guicamera.ScreenExtents.xMax * 2, guicamera.ScreenExtents.yMax * 2, collider.size.z);
        if (SniperArena.inputType == SniperArena.InputType.mouse)
        {
            collider.enabled = false;
        }

        int posX      = -425;
        float scale   = 0.75f;

        // A height-to-width ratio of 0.74 or more picks the alternate layout. For example,
        // 1024×768 gives 0.75 and takes it, while 1920×1080 gives 0.5625 and does not.
        if (((float)Screen.height / (float)Screen.width) >= 0.74f)
        {
            posX   = -248;
            scale  = 0.6676f;
        }

        shootButton.transform.localPosition = new Vector3(posX,
        shootButton.transform.localPosition.y,
        shootButton.transform.localPosition.z);
        scopeButton.transform.localScale = new Vector3(scale,
        scale,
        scopeButton.transform.localScale.z);
    }
}
