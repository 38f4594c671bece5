/*
 * Label on a single armory button. It shows when an unseen delivery part exists for the weapon or
 * helmet type that the parent button stands for, leaving out the active item. The parent's
 * MenuArmoryWeaponButton or MenuArmoryHelmetsButton is looked up in Init, before base.Init() runs.
 */
using UnityEngine;

public class DeliveryInArmoryLabel : DeliveryLabel
{
    /// <summary>
    /// These are null when the parent lacks that component, which makes the matching check do
    /// nothing.
    /// </summary>
    MenuArmoryWeaponButton m_WeaponButton;
    MenuArmoryHelmetsButton m_HelmetButton;

    protected override void Init()
    {
        m_WeaponButton = transform.parent.GetComponent<MenuArmoryWeaponButton>();
        m_HelmetButton = transform.parent.GetComponent<MenuArmoryHelmetsButton>();
        base.Init();
    }

    protected override void UnSubscribe()
    {
        base.UnSubscribe();
    }

    protected override void CheckWeapon()
    {
        if (m_WeaponButton != null)
        {
            foreach (var item in Weapons.weapons)
            {
                var weaponType = item;
                if (Weapons.GetActiveWeapon().DefaultName != weaponType.DefaultName)
                {
                    item.CheckMainMenuDelivery((part, stage) =>
                    {
                        var newIconKey = ICON_KEY + weaponType.GetKey(part.part, stage.stage);
                        if (PlayerPrefs.GetInt(newIconKey, 0) != 1)
                        {
                            // Only an unseen part whose weapon type matches this button shows the
                            // label. For example, unseen parts of another type leave it unchanged.
                            if (m_WeaponButton.weaponType == weaponType.type)
                            {
                                ShowLabel(true);
                            }
                        }
                    });
                }
            }
        }
    }

    protected override void CheckHelmet()
    {
        if (m_HelmetButton != null)
        {
            foreach (var item in Helmets.helmets)
            {
                var helmetType = item;
                if (Helmets.GetActiveHelmet().DefaultName != helmetType.DefaultName)
                {
                    item.CheckMainMenuDelivery((part, stage) =>
                    {
                        var newIconKey = ICON_KEY + helmetType.GetKey(part.part, stage.stage);
                        if (PlayerPrefs.GetInt(newIconKey, 0) != 1)
                        {
                           // As with weapons, a helmet's unseen part counts only when its type
                           // equals the button's helmetType.
                           if (m_HelmetButton.helmetType == helmetType.type)
                           {
                               ShowLabel(true);
                           }

                        }
                    });
                }
            }
        }
    }
}
