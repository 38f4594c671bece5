/*
 * Names the cell after the emblem id, shows its sprite from Shop.emblems, and shows a lock when
 * the emblem is not owned.
 */
using UnityEngine;

public class EmblemElement : MonoBehaviour {
    public tk2dSprite icon;
    public GameObject locked;

    public void Init(int id, bool owned)
    {
        name = id.ToString();
        icon.SetSprite(Shop.emblems[id].name);
        locked.SetActive(!owned);
    }
}
