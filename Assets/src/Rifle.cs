/*
 * Plain data holder for a rifle's name, firing mode, three delays and ammo count.
 */
using UnityEngine;

public class Rifle
{
    public string name;
    public Rifle.Type type;
    public float shootDelay;
    public float reloadDelay;
    public float zoomDelay;
    public int ammoCount;

    public enum Type
    {
        manual,
        auto
    }
}
