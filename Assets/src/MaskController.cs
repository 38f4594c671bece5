/*
 * Swaps the texture on the second material of this object's renderer to the entry of
 * helmet_mask_textures at the given index; an out-of-range index is only logged.
 */
using UnityEngine;

public class MaskController : MonoBehaviour {

    public Texture2D[] helmet_mask_textures;

    public void SwitchMask(int maskType)
    {
        if (maskType >= 0 && maskType < helmet_mask_textures.Length)
        {   
            GetComponent<Renderer>().materials[1].mainTexture = helmet_mask_textures[maskType];
        }
        else
        {
            Debug.Log("Can't switch mask to '" + maskType + "', no such mask texture in array");
        }
    }
}
