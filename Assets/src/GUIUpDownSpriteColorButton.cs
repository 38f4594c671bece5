/*
 * Tints the sprite with downColor while this object's UI item is pressed and with upColor
 * otherwise, starting with upColor at Start.
 */
using UnityEngine;

public class GUIUpDownSpriteColorButton : MonoBehaviour
{
    public tk2dBaseSprite sprite;

    public Color upColor;
    public Color downColor;
    

    void Start ()
    {
        sprite.color = upColor;
        GetComponent<tk2dUIItem>().OnDown += OnDown;
        GetComponent<tk2dUIItem>().OnUp += OnUp;
    }

   

    void OnDown ()
    {
        sprite.color = downColor;
    }

    void OnUp ()
    {
        sprite.color = upColor;
    }

}
