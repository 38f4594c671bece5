/*
 * At start, sets the scrollable area's visible length to the camera's screen width and shifts long
 * content 345 units left.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIScrollableArea))]
public class ScrollVisibleArea : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
	    var scrollableArea = GetComponent<tk2dUIScrollableArea>();
        scrollableArea.VisibleAreaLength=tk2dCamera.Instance.ScreenExtents.width;
	    // Long means more than 300 units past the visible width.
	    if (scrollableArea.ContentLength > scrollableArea.VisibleAreaLength + 300f)
	    {
            scrollableArea.contentContainer.transform.localPosition += new Vector3(-345, 0);
	    }
	}
}
