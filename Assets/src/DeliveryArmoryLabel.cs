/*
 * Shows this label when the armory's current item category has a delivery part the player has not
 * seen. A part and stage count as unseen when the PlayerPrefs value under ICON_KEY plus the item's
 * key is not 1. The active weapon is skipped before it is checked, while the helmet test makes the
 * same exclusion inside the callback. Only ShowLabel(true) is called here.
 */
using UnityEngine;

public class DeliveryArmoryLabel : DeliveryLabel
{
    protected override void CheckWeapon()
    {
        if (SniperArena.currentItem == SniperArena.Items.weapon)
        {
            foreach (var item in Weapons.weapons)
            {
                // The item is copied into a local so each callback captures this iteration's
                // weapon.
                var weaponType = item;
                if (Weapons.GetActiveWeapon().DefaultName != weaponType.DefaultName)
                {
                    item.CheckMainMenuDelivery((part, stage) =>
                    {
                        var newIconKey = ICON_KEY + weaponType.GetKey(part.part, stage.stage);
                        if (PlayerPrefs.GetInt(newIconKey, 0) != 1)
                        {
                            ShowLabel(true);
                        }
                    });
                }
            }
        }
    }

    protected override void CheckHelmet()
    {
        if (SniperArena.currentItem == SniperArena.Items.helmet)
        {
            foreach (var item in Helmets.helmets)
            {
                var helmetType = item;
                item.CheckMainMenuDelivery((part, stage) =>
                {
                    var newIconKey = ICON_KEY + helmetType.GetKey(part.part, stage.stage);
                    if (PlayerPrefs.GetInt(newIconKey, 0) != 1 && Helmets.GetActiveHelmet().DefaultName != helmetType.DefaultName)
                    {
                        ShowLabel(true);
                    }
                });
            }
        }
    }

}
