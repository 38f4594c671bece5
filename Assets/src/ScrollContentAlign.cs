/*
 * Each frame, centers short scrollable content by moving the pivot, using this object's own x
 * position. When the content is long, the pivot goes back to the origin.
 */
using UnityEngine;

public class ScrollContentAlign : MonoBehaviour 
{
    public Transform pivot;
    private tk2dUIScrollableArea area;
    public float offset = 675;

	// Use this for initialization
	void Start () {
        area=GetComponent<tk2dUIScrollableArea>();
	}
	
	// Update is called once per frame
    private void Update()
    {

        offset = -transform.localPosition.x + 50;
        // Short means under the visible length plus 300. Example: local x of 0 gives an offset of
        // 50, and a content length of 400 puts the pivot at x = -150.
        if (area.ContentLength < (area.VisibleAreaLength + 300))
            pivot.transform.localPosition = new Vector3(offset - area.ContentLength / 2, 0);
        else
        {
            pivot.transform.localPosition = new Vector3(0, 0);
        }
    }
	
}
