using System.Collections.Generic;
using UnityEngine;

// Builds a bottom scroll's buttons from the weapons or helmets in the data, one copy of the prefab each
public class BottomItemsController : MonoBehaviour
{
    public GameObject prefab;
    public SniperArena.Items item;

    public Transform[] GetElements()
    {
        List<Transform> list = new List<Transform>();
        // One button per weapon or helmet, in the data's order. Any other item type gives an empty
        // array.
        if (item == SniperArena.Items.weapon)
            foreach (Weapon w in Weapons.weapons)
                Create<MenuArmoryWeaponButton>(w.name, list).weaponType = w.type;
        if (item == SniperArena.Items.helmet)
            foreach (Helmet h in Helmets.helmets)
                Create<MenuArmoryHelmetsButton>(h.name, list).helmetType = h.type;
        // Each call makes fresh copies, and earlier copies stay under this object.
        return list.ToArray();
    }

    private T Create<T>(string name, List<Transform> list) where T : Component
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = name;
        go.tag = "BottomBtn";
        go.transform.parent = transform;
        list.Add(go.transform);
        T button = go.GetComponent<T>(); // the prefab's button (its flag), else a new one
        return button != null ? button : go.AddComponent<T>();
    }
}
