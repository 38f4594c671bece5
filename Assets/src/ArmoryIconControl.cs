/*
 * Keeps an armory sprite in step with SniperArena.currentItem by polling it each frame and
 * changing the sprite only when the value changes.
 */
using UnityEngine;

public class ArmoryIconControl : MonoBehaviour
{
    tk2dSprite sprt;
    SniperArena.Items oldItem;

    void Start()
    {
        sprt = GetComponent<tk2dSprite>();
        // Seeded before the first UpdateIcon, so Update does not redraw on its first frame.
        oldItem = SniperArena.currentItem;
        UpdateIcon();
    }

    void Update()
    {
        if (SniperArena.currentItem != oldItem)
        {
            UpdateIcon();
            oldItem = SniperArena.currentItem;
        }
    }

    void UpdateIcon()
    {
        switch (SniperArena.currentItem)
        {
            case SniperArena.Items.weapon:
                sprt.SetSprite("ArmoryWeapon");
                break;

            case SniperArena.Items.helmet:
                sprt.SetSprite("ArmoryHelmet");
                break;

            // Any other item leaves the previous sprite in place.
            default:
                break;
        }
    }
}
