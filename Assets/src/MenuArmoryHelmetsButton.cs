/*
 * Holds the helmet type and flag id of an armory button.
 */
using UnityEngine;

public class MenuArmoryHelmetsButton : MonoBehaviour
{
    public int helmetType;
    public int flagId;
}
