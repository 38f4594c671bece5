/*
 * Sizes the attached tk2dUILayout once in Start to cover the whole visible area of guiCamera,
 * using its screen extents as the layout's min and max corners.
 */
using UnityEngine;

public class GuilayoutBounds : MonoBehaviour
{
    public tk2dCamera guiCamera;
    private tk2dUILayout windowLayout;

    void Start()
    {
        windowLayout = GetComponent<tk2dUILayout>();
        var min = new Vector3(guiCamera.ScreenExtents.xMin, guiCamera.ScreenExtents.yMin, 0f);
        var max = new Vector3(guiCamera.ScreenExtents.xMax, guiCamera.ScreenExtents.yMax, 0f);
        windowLayout.SetBounds(min, max);

    }

    void Update()
    {
    }
}
