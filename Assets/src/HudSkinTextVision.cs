/*
 * Sets the text mesh colour to the booster palette's white every frame.
 */
using UnityEngine;

public class HudSkinTextVision : MonoBehaviour
{

    void Update()
    {
        GetComponent<tk2dTextMesh>().color = GameBooster.GetColors().white;
    }
}
