/*
 * Reads and packs the smart rifle's settings and checks whether a weapon's smart part has reached
 * a needed stage; Settings decodes the weapon's flag bits and Get packs them back under
 * "sr_settings".
 */
using UnityEngine;
using Sfs2X.Entities.Data;

// The smart rifle's settings (weapon.smart_settings bits), usable from its smart part's stage.
public class SmartWeapon : MonoBehaviour
{
    public class Settings
    {
        public static int SW_AUTO_SHOT = 1;

        public bool auto_shot = false;

        public Settings(Weapon weapon)
        {
            auto_shot = weapon.smart_settings.HasFlag(SW_AUTO_SHOT);
        }

        public ISFSObject Get()
        {
            ISFSObject res = new SFSObject();
            // Starts from 0 and sets the auto-shot bit only when enabled, so the value is 1 or 0.
            res.PutInt("sr_settings", 0.SetFlag(auto_shot, SW_AUTO_SHOT));
            return res;
        }
    }

    public static Settings settings
    {
        get
        {
            // A new Settings is built on every read from the active weapon, so fields set on one
            // result are not seen by the next read.
            return new Settings(Weapons.GetActiveWeapon());
        }
    }

    public static bool CanUse(Weapon weapon, int stage)
    {
        WeaponPartStage level = weapon.GetActiveStage(WeaponPart.WeaponPartType.smart);

        return level != null && level.stage >= stage;
    }
}
