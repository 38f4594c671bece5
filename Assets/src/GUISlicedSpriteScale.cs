/*
 * At start, sets this sliced sprite's width to the GUI camera's visible width minus 96, times
 * Multiplier, and fits any box collider to the new size.
 */
using UnityEngine;

public class GUISlicedSpriteScale : MonoBehaviour
{
    public bool          RecenterCollider;

    public float delta;
    public bool deltaBool;

    public float Multiplier = 1f;


    // Use this for initialization
    void Start ()
    {

        var cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();

        var mySlicedSprite = GetComponent<tk2dSlicedSprite>();

        Vector2 oldSize = mySlicedSprite.dimensions;
        // The visible width is taken as twice xMax; xMax 960 with Multiplier 1 gives 1824.
        mySlicedSprite.dimensions = new Vector2( (cam.ScreenExtents.xMax * 2f - 96f) * Multiplier, mySlicedSprite.dimensions.y );

        if(deltaBool)
        {
            // delta is scaled by that width over 1900; for example, width 1824 and delta 100 give
            // x 96.
            this.transform.localPosition = new Vector3(delta * (cam.ScreenExtents.xMax * 2f - 96f) / 1900f, transform.localPosition.y, transform.localPosition.z);
        }

        var boxCollider = this.GetComponent<BoxCollider>();

        if (boxCollider)
        {
            boxCollider.size = mySlicedSprite.dimensions;
            if(RecenterCollider)
                boxCollider.center = boxCollider.center + (Vector3)(mySlicedSprite.dimensions - oldSize) / 2f;
        }
    }
}
