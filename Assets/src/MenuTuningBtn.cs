/*
 * Holds the tuning type that a bottom scroll button stands for; screens such as MenuWeaponService
 * read it to look up the tuning.
 */
using UnityEngine;

public class MenuTuningBtn : MonoBehaviour
{
	public int tuningType;
}
