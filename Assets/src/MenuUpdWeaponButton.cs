/*
 * Carries a weapon part type, set on the button in the editor.
 */
using UnityEngine;

public class MenuUpdWeaponButton : MonoBehaviour
{
    public WeaponPart.WeaponPartType weaponPart;
}
