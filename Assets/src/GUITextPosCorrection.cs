/*
 * Keeps this object beside a text mesh: to its left by default, or to its right when inverted. The
 * distance is the text's estimated width (halved if devideBy2) plus offset. Start snaps straight
 * to that spot, and LateUpdate eases toward it.
 */
using UnityEngine;

public class GUITextPosCorrection : MonoBehaviour
{

    public tk2dTextMesh moneyText;
    public float offset = 0f;
    public float smoothTime;
    public bool inverted;
    public bool devideBy2 = false;

    private Vector3 tempPos;
    private float velo;
    private float target;
    private float boundX;

    void Start ()
    {
        tempPos = moneyText.transform.localPosition;
        RecalculatePosition(false);
    }

    void LateUpdate ()
    {
        RecalculatePosition(true);
    }

    public void RecalculatePosition (bool smooth)
    {
        boundX = moneyText.GetEstimatedMeshBoundsForString(moneyText.text).size.x;
        if(devideBy2)
            boundX = boundX/2;
        if(!inverted)
        {
            // For example, text at x 100 with width 40 and offset 5 gives a target of 55, or 145
            // when inverted.
            target = moneyText.transform.localPosition.x - (boundX + offset);
        } else
        {
            target = moneyText.transform.localPosition.x + (boundX + offset);
        }

        if(!smooth)
        {
            tempPos.x = target;
        } else
        {
            // The smooth time is smoothTime multiplied by the frame time, so it shrinks at higher
            // frame rates.
            tempPos.x = Mathf.SmoothDamp(tempPos.x, target, ref velo, smoothTime * Time.deltaTime);
        }

        transform.localPosition = new Vector3(tempPos.x, transform.localPosition.y, transform.localPosition.z);
    }
}
