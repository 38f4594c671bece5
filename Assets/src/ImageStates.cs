/*
 * Implements the normal and disabled states by switching this object's tk2dSprite to the sprite
 * named in the matching field.
 */
using UnityEngine;

public class ImageStates : UIStates
{
    public string normal;
    public string disabled;

    private void SetState(string st)
    {
        GetComponent<tk2dSprite>().SetSprite(st);
    }

    public override void SetNormal()
    {
        SetState(normal);
    }

    public override void SetDisabled()
    {
        SetState(disabled);
    }
}
