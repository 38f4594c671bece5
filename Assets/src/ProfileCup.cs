/*
 * Inspector links to one cup entry's icon, localized label and value text.
 */
using UnityEngine;

public class ProfileCup : MonoBehaviour
{
    public tk2dSprite icon;
    public LocalizationTextMesh text;
    public tk2dTextMesh value;
}
