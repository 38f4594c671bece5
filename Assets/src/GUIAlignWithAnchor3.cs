using UnityEngine;

// Places a HUD element at an x offset inside its anchor (the scoreboard's nickname beside the avatar or not).
public class GUIAlignWithAnchor3 : MonoBehaviour
{
    public void setX(float x)
    {
        // Only x changes; y and z are copied from the current local position.
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }
}
