/*
 * Holds three static level counters shared across the game; the component has no behaviour.
 */
using UnityEngine;

public class AmmoLevel : MonoBehaviour
{
    public static int AMMOLEVEL;
    public static int WEAPONLEVEL;
    public static int HELMETLEVEL;
} 
