/*
 * Holds the weapon type and flag id of an armory button.
 */
using UnityEngine;

public class MenuArmoryWeaponButton : MonoBehaviour
{
    public int weaponType;
    public int flagId;
}
