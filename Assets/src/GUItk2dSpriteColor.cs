/*
 * Sets the required sprite's colour to the color field at Awake and again every frame, so the
 * field replaces any colour set elsewhere.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class GUItk2dSpriteColor : MonoBehaviour
{
    private tk2dSprite sprt;
    public Color color;

    void Awake ()
    {
        sprt = GetComponent<tk2dSprite>();
        sprt.color = color;
    }

    // Update is called once per frame
    void Update ()
    {
        sprt.color = color;
    }
}
