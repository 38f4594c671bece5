/*
 * Keeps one in-memory catalogue of weapons and routes purchase, delivery, install and lookup calls
 * to the Weapon and WeaponPart objects in it. SetDataBase must run first: it clears and rebuilds
 * the list from catalogue JSON, reading each weapon's parts and stages, then links upgrade chains.
 * SetDataUser then writes per-player state onto those same objects by position, so its JSON has to
 * list weapons, parts and stages in the catalogue's order. The active flag in each weapon's
 * purchasing options is set by SetDataUser and InstallWeapon and read by GetActiveWeapon and
 * UnloadUnusedWeapons.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Static, so one weapon list and one active weapon are shared by every caller.
/// </summary>
public static class Weapons
{
    /// <summary>
    /// Holds the last weapon marked active by SetDataUser or InstallWeapon; GetActiveWeapon does
    /// not read this field and scans the active flags instead.
    /// </summary>
    public static Weapon ActiveWeapon = null;
    /// <summary>
    /// Filled only by SetDataBase, in catalogue order; SetDataUser and GetNextWeaponToBuy depend on
    /// that order, and GetWeaponViaType and GetWeaponViaName return the first match in it.
    /// </summary>
    public static List<Weapon> weapons = new List<Weapon>();

    /// <summary>
    /// Frees the model of every weapon whose active flag is off, owned or not, so only active
    /// weapons keep a loaded model.
    /// </summary>
    public static void UnloadUnusedWeapons()
    {
        foreach (Weapon w in weapons)
        {
            if (!w.purchasingOptions.active)
            {
                // Passing true lets DestroyImmediate destroy the model even when it is an asset
                // rather than a scene object.
                UnityEngine.Object.DestroyImmediate(w.bundleOptions.model, true);
                // Dropping the reference leaves nothing in the list pointing at the destroyed
                // model.
                w.bundleOptions.model = null;
            }
        }
        Debug.Log("UnloadUnusedWeapons");
        // Runs after the loop so Unity can release whatever the destroyed models held that nothing
        // else still references.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Pass-through to Weapon.Buy, as are DeliveryWeapon and the stage buy and delivery methods
    /// below; only InstallWeapon and InstallStage add work of their own.
    /// </summary>
    public static void BuyWeapon(Weapon weapon)
    {
        weapon.Buy();
    }

    public static void DeliveryWeapon(Weapon weapon)
    {
        weapon.Delivery();
    }

    /// <summary>
    /// Marks active every weapon sharing the given weapon's type and inactive every other one, so
    /// with unique types exactly one weapon is active; ActiveWeapon ends as the last match in list
    /// order.
    /// </summary>
    public static void InstallWeapon(Weapon weapon)
    {
        foreach (Weapon w in weapons)
        {
            if (w.type != weapon.type)
            {
                w.purchasingOptions.active = false;
            }
            else
            {
                w.purchasingOptions.active = true;
                if (w.purchasingOptions.active) ActiveWeapon = w;
            }
        }
        // Only the given weapon's attributes are recalculated; deactivated weapons keep whatever
        // attributes they had.
        RecaculateAttributes(weapon);
    }

    //Stage
    //===============================
    public static void BuyStage(int stage, WeaponPart part)
    {
        part.BuyStage(stage);
    }

    public static void DeliveryStage(int stage, WeaponPart part)
    {
        part.DeliveryStage(stage);
    }

    public static void RecaculateAttributes(Weapon w)
    {
        w.RecaculateAttributes();
    }

    /// <summary>
    /// Installs the stage before recalculating, so the weapon's attributes take the new stage into
    /// account; the caller must pass the weapon that owns the part, which is not checked here.
    /// </summary>
    public static void InstallStage(Weapon w, int stage, WeaponPart part)
    {
        part.InstallStage(stage);
        w.RecaculateAttributes();
    }
    //===============================

    //Get
    //===============================
    public static Weapon GetActiveWeapon()
    {
        // An empty list is only logged; the loops below then fall through to the null return.
        if (weapons.Count == 0)
        {
            LogCallback.Instance.Trace("Weapons is not set. Please, start the game from first scene", string.Empty);
        }

        // Priority is the first weapon with the active flag, otherwise the first owned weapon,
        // otherwise null; the flags are read here, not the ActiveWeapon field.
        foreach (Weapon w in weapons)
        {
            if (w.purchasingOptions.active) return w;
        }

        foreach (Weapon w in weapons)
        {
            if (w.purchasingOptions.owned) return w;
        }

        LogCallback.Instance.Trace("Active weapon not found!", string.Empty);
        return null;
    }

    /// <summary>
    /// Returns the weapon after the last delivered one in list order, clamped to the last weapon in
    /// the list.
    /// </summary>
    public static Weapon GetNextWeaponToBuy()
    {
        if (weapons.Count == 0)
        {
            Debug.LogError("Weapons is not set. Please, start the game from first scene");
        }

        // j stays 0 when nothing is delivered, so the result is then weapons[1], or weapons[0] in
        // a one-weapon list.
        int j = 0;
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].purchasingOptions.delivered) j = i;
        }

        // Example with five weapons delivered at indexes 0 and 2: j = 2 and weapons[3] is
        // returned; if index 4 is delivered, j = 4 reaches the end and weapons[4] itself is
        // returned.
        return weapons[(j >= weapons.Count - 1) ? weapons.Count - 1 : j + 1];
    }
    //Weapons
    //=====================================
    public static Weapon GetWeaponViaType(int type)
    {
        // The empty-list error is logged and the lookup still runs, so an empty list also logs the
        // not-found error and returns null.
        if (weapons.Count == 0)
        {
            Debug.LogError("Weapons is not set. Please, start the game from first scene");
        }

        foreach (Weapon w in weapons)
        {
            // type is compared as a plain int; the first weapon in list order with that type wins.
            if (w.type == type) return w;
        }
        Debug.LogError("Weapon not found!");
        return null;
    }

    /// <summary>
    /// Unlike the other lookups this logs nothing and just returns null when no owned weapon has
    /// the type.
    /// </summary>
    public static Weapon GetOwnedWeaponViaType(int type)
    {
        foreach (Weapon w in weapons)
        {
            if (w.purchasingOptions.owned && w.type == type) return w;
        }
        return null;
    }

    public static Weapon GetWeaponViaName(string name)
    {
        if (weapons.Count == 0)
        {
            Debug.LogError("Weapons is not set. Please, start the game from first scene");
        }

        foreach (Weapon w in weapons)
        {
            // Exact, case-sensitive comparison; the first weapon with that name wins.
            if (w.name == name) return w;
        }
        Debug.LogError("Weapon not found!");
        return null;
    }
    //Modifications & Parts
    //==============================
    public static WeaponPart GetPart(Weapon w, WeaponPart.WeaponPartType part)
    {
        // This and the stage helpers below forward straight to the WeaponPart or Weapon and add no
        // logic of their own.
        return w.GetPart(part);
    }

    public static WeaponPartStage GetActiveStageInPart(WeaponPart p)
    {
        return p.GetActiveStageInPart();
    }

    public static WeaponPartStage GetStageInPartForInstall(WeaponPart p)
    {
        return p.GetStageInPartForInstall();
    }

    public static WeaponPartStage GetStageInPartForDelivery(WeaponPart p)
    {
        return p.GetStageInPartForDelivery();
    }

    public static WeaponPartStage GetStageInPartForBuy(WeaponPart p)
    {
        return p.GetStageInPartForBuy();
    }

    public static WeaponPartStage GetLastPurchasedStage(WeaponPart p)
    {
        return p.GetLastPurchasedStage();
    }

    public static WeaponPartStage GetLastStageInPart(WeaponPart p)
    {
        return p.GetLastStageInPart();
    }

    public static WeaponPartStage GetFirstStageInPart(WeaponPart p)
    {
        return p.GetFirstStageInPart();
    }

    public static WeaponPartStage GetStageInPart(WeaponPart p, int stage)
    {
        return p.GetStageInPart(stage);
    }

    public static WeaponPartStage GetNewStageForPurchase(WeaponPart p)
    {
        return p.GetNewStageForPurchase();
    }

    public static WeaponPartStage[] GetStagesForPart(WeaponPart p)
    {
        return p.GetStagesForPart();
    }
    //==============================
    //DataBase
    //==============================
    public static void SetDataBase(string[] jsondata)
    {
        // The catalogue may arrive split over several strings; they are joined in order before
        // parsing, so a split may fall anywhere inside the JSON.
        string totaldata = string.Empty;
        // Clearing first makes a repeated call replace the catalogue instead of appending to it;
        // Weapon objects held elsewhere, such as ActiveWeapon, are no longer in the list
        // afterwards.
        weapons.Clear();
        foreach (string s in jsondata) totaldata += s;
        // Only the local parameter is nulled; the caller's array is untouched.
        jsondata = null;

        JSONNode RootNode = JSON.Parse(totaldata);
        int count = RootNode["weapons"].Count;

        for (int i = 0; i < count; i++)
        {
            Weapon w = new Weapon();
            w.name = RootNode["weapons"][i]["nm"].Value;
            w.type = RootNode["weapons"][i]["t"].AsInt;
            w.rankpoints_required = RootNode["weapons"][i]["rr"].AsInt;
            w.cup_required = RootNode["weapons"][i]["cr"].AsInt;
            w.rankpoints_bonus = RootNode["weapons"][i]["rb"].AsInt;

            w.def_camo = RootNode["weapons"][i]["dfc"].AsInt;
            w.def_camo_battles = RootNode["weapons"][i]["dfcb"].AsInt;
            w.def_handling = RootNode["weapons"][i]["dfh"].AsInt;
            w.def_handling_battles = RootNode["weapons"][i]["dfhb"].AsInt;
            w.ir_bonus = RootNode["weapons"][i]["irb"].AsInt;
            w.stamina_bonus = RootNode["weapons"][i]["stb"].AsInt;

            // Stored one lower than the JSON value; UpgradeInject treats the result as a weapon
            // type and ignores it when it is 0 or less, so wrq 3 links to type 2 while wrq 1 links
            // nothing.
            w.weapon_required = RootNode["weapons"][i]["wrq"].AsInt - 1;
            w.mod_required = RootNode["weapons"][i]["mrq"].AsInt;
            w.dollars_mod = RootNode["weapons"][i]["dm"].AsInt;

            //bundle options
            w.bundleOptions = new WeaponBundleOptions();
            w.bundleOptions.version = RootNode["weapons"][i]["bO"]["v"].AsInt;

            //purchase options
            w.purchasingOptions = new PurchasingOptions();
            w.purchasingOptions.cost = RootNode["weapons"][i]["pO"]["c"].AsInt;
            // Enum.Parse throws if the name is not a Money.MoneyTypes member, which stops the load
            // with the weapons read so far already in the list; the stage cost type below is
            // checked first instead.
            w.purchasingOptions.costType = (Money.MoneyTypes)Enum.Parse(typeof(Money.MoneyTypes), RootNode["weapons"][i]["pO"]["ct"].Value);
            w.purchasingOptions.deliveryCost = RootNode["weapons"][i]["pO"]["dC"].AsInt;
            w.purchasingOptions.deliveryTime = RootNode["weapons"][i]["pO"]["dT"].AsInt;

            w.baseAttributes = new WeaponAttributes();
            w.baseAttributes.damage = RootNode["weapons"][i]["bA"]["de"].AsDouble;
            w.baseAttributes.speed = RootNode["weapons"][i]["bA"]["sd"].AsDouble;
            w.baseAttributes.zoom = RootNode["weapons"][i]["bA"]["zm"].AsDouble;
            w.baseAttributes.stability = RootNode["weapons"][i]["bA"]["sy"].AsDouble;
            w.baseAttributes.amount = RootNode["weapons"][i]["bA"]["at"].AsDouble;

            w.baseAttributes.zoomFovMin = RootNode["weapons"][i]["bA"]["zmi"].AsDouble;
            w.baseAttributes.zoomFovMax = RootNode["weapons"][i]["bA"]["zma"].AsDouble;
            w.baseAttributes.zoomNoiseRadiusX = RootNode["weapons"][i]["bA"]["znrx"].AsDouble;
            w.baseAttributes.zoomNoiseRadiusY = RootNode["weapons"][i]["bA"]["znry"].AsDouble;
            w.baseAttributes.zoomNoiseSpeed = RootNode["weapons"][i]["bA"]["zns"].AsDouble;
            w.baseAttributes.zoomNoiseRotateSpeed = RootNode["weapons"][i]["bA"]["znrs"].AsDouble;

            w.baseAttributes.shootStun = RootNode["weapons"][i]["bA"]["ss"].AsDouble;
            w.baseAttributes.shootStunOutSpeed = RootNode["weapons"][i]["bA"]["ssos"].AsDouble;
            w.baseAttributes.shootStunInSpeed = RootNode["weapons"][i]["bA"]["ssis"].AsDouble;
            w.baseAttributes.shootPower = RootNode["weapons"][i]["bA"]["sp"].AsDouble;
            w.baseAttributes.shootPowerOutSpeed = RootNode["weapons"][i]["bA"]["spos"].AsDouble;
            w.baseAttributes.shootPowerInSpeed = RootNode["weapons"][i]["bA"]["spis"].AsDouble;

            w.baseAttributes.bulletSpeed = RootNode["weapons"][i]["bA"]["bs"].AsDouble;
            w.baseAttributes.fireSpeed = RootNode["weapons"][i]["bA"]["fs"].AsDouble;
            w.baseAttributes.reloadSpeed = RootNode["weapons"][i]["bA"]["rs"].AsDouble;
            w.baseAttributes.zoomInSpeed = RootNode["weapons"][i]["bA"]["zis"].AsDouble;
            w.baseAttributes.armor = RootNode["weapons"][i]["bA"]["ar"].AsDouble;
            w.baseAttributes.FOVSpeed = RootNode["weapons"][i]["bA"]["fov"].AsDouble;


            //base
            w.attributes = new WeaponAttributes();
            w.attributes = w.baseAttributes;

            //modifications
            w.parts = new List<WeaponPart>();
            int modcount = RootNode["weapons"][i]["p"].Count;
            for (int j = 0; j < modcount; j++)
            {
                WeaponPart p = new WeaponPart();
                string partname = RootNode["weapons"][i]["p"][j]["part"].Value;
                // The JSON name special is mapped to the enum member smart; every other name must
                // match a WeaponPartType member exactly or Enum.Parse throws.
                p.part = (WeaponPart.WeaponPartType)Enum.Parse(typeof(WeaponPart.WeaponPartType), partname == "special" ? "smart" : partname);

                int stagecount = RootNode["weapons"][i]["p"][j]["stages"].Count;
                // Stages keep the JSON order, and SetDataUser later addresses them by that same
                // index k.
                p.stages = new WeaponPartStage[stagecount];
                for (int k = 0; k < stagecount; k++)
                {
                    //weapon stage
                    p.stages[k] = new WeaponPartStage();
                    p.stages[k].stage = RootNode["weapons"][i]["p"][j]["stages"][k]["stage"].AsInt;
                    p.stages[k].cup_required = RootNode["weapons"][i]["p"][j]["stages"][k]["cpr"].AsInt;

                    p.stages[k].attributes = new WeaponAttributes();
                    p.stages[k].attributes.damage = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["de"].AsDouble;
                    p.stages[k].attributes.speed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["sd"].AsDouble;
                    p.stages[k].attributes.zoom = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["zm"].AsDouble;
                    p.stages[k].attributes.stability = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["sy"].AsDouble;
                    p.stages[k].attributes.amount = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["at"].AsDouble;

                    p.stages[k].attributes.zoomFovMin = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["zmi"].AsDouble;
                    p.stages[k].attributes.zoomFovMax = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["zma"].AsDouble;
                    p.stages[k].attributes.zoomNoiseRadiusX = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["znrx"].AsDouble;
                    p.stages[k].attributes.zoomNoiseRadiusY = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["znry"].AsDouble;
                    p.stages[k].attributes.zoomNoiseSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["zns"].AsDouble;
                    p.stages[k].attributes.zoomNoiseRotateSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["znrs"].AsDouble;

                    p.stages[k].attributes.shootStun = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["ss"].AsDouble;
                    p.stages[k].attributes.shootStunOutSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["ssos"].AsDouble;
                    p.stages[k].attributes.shootStunInSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["ssis"].AsDouble;
                    p.stages[k].attributes.shootPower = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["sp"].AsDouble;
                    p.stages[k].attributes.shootPowerOutSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["spos"].AsDouble;
                    p.stages[k].attributes.shootPowerInSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["spis"].AsDouble;

                    p.stages[k].attributes.bulletSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["bs"].AsDouble;
                    p.stages[k].attributes.fireSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["fs"].AsDouble;
                    p.stages[k].attributes.reloadSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["rs"].AsDouble;
                    p.stages[k].attributes.zoomInSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["zis"].AsDouble;
                    p.stages[k].attributes.armor = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["ar"].AsDouble;
                    p.stages[k].attributes.FOVSpeed = RootNode["weapons"][i]["p"][j]["stages"][k]["a"]["fov"].AsDouble;

                    //purchase
                    p.stages[k].purchasingOptions = new PurchasingOptions();
                    p.stages[k].purchasingOptions.cost = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["c"].AsInt;
                    // When the cost type name is not defined, costType keeps its default value
                    // instead of throwing.
                    if (Enum.IsDefined(typeof(Money.MoneyTypes), RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["ct"].Value))
                        p.stages[k].purchasingOptions.costType = (Money.MoneyTypes)Enum.Parse(typeof(Money.MoneyTypes), RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["ct"].Value);
                    p.stages[k].purchasingOptions.deliveryCost = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["dC"].AsInt;
                    p.stages[k].purchasingOptions.deliveryTime = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["dT"].AsInt;

                    // Every stage gets the same fixed description; none is read from the JSON.
                    p.stages[k].description = "Bla bla bla";
                }
                w.parts.Add(p);
            }
            // pss is taken as given, not computed from the stage arrays.
            w.parts_stages_sum = RootNode["weapons"][i]["pss"].AsInt;
            w.CaculateMaxAttributes();

            weapons.Add(w);
        }

        //inject
        UpgradeInject();
    }

    /// <summary>
    /// Writes saved player state onto the weapons built by SetDataBase. Entries are matched by
    /// position, not name, so SetDataBase must have run and the user JSON must list weapons, parts
    /// and stages in the same order, with no more of them than the catalogue has.
    /// </summary>
    public static void SetDataUser(string[] jsondata)
    {
        string totaldata = string.Empty;
        foreach (string s in jsondata) totaldata += s;
        jsondata = null;

        JSONNode RootNode = JSON.Parse(totaldata);
        int weaponCount = RootNode["weapons"].Count;
        for (int i = 0; i < weaponCount; i++)
        {
            Weapon w = weapons[i];
            w.purchasingOptions.purchaseTimeUTC = RootNode["weapons"][i]["pO"]["pt"].AsInt;
            w.purchasingOptions.active = RootNode["weapons"][i]["pO"]["a"].AsBool;
            // With several weapons flagged active, ActiveWeapon ends as the last one.
            if (w.purchasingOptions.active) ActiveWeapon = w;
            w.purchasingOptions.owned = RootNode["weapons"][i]["pO"]["o"].AsBool;
            w.purchasingOptions.delivered = RootNode["weapons"][i]["pO"]["d"].AsBool;

            int modificationCount = RootNode["weapons"][i]["p"].Count;
            for (int j = 0; j < modificationCount; j++)
            {
                WeaponPart part = w.parts[j];
                int stageCount = RootNode["weapons"][i]["p"][j]["stages"].Count;
                for (int k = 0; k < stageCount; k++)
                {
                    part.stages[k].purchasingOptions.purchaseTimeUTC = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["pt"].AsInt;
                    part.stages[k].purchasingOptions.active = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["a"].AsBool;
                    part.stages[k].purchasingOptions.owned = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["o"].AsBool;
                    part.stages[k].purchasingOptions.delivered = RootNode["weapons"][i]["p"][j]["stages"][k]["pO"]["d"].AsBool;
                }
            }

            w.camo_type = RootNode["weapons"][i]["ct"].AsInt;
            w.camo_leftuses = RootNode["weapons"][i]["clu"].AsInt;
            w.handling_type = RootNode["weapons"][i]["ht"].AsInt;
            w.handling_leftuses = RootNode["weapons"][i]["hlu"].AsInt;
            w.smart_settings = RootNode["weapons"][i]["sr"].AsInt;
            // Runs last for each weapon, after every field of its saved state has been assigned.
            RecaculateAttributes(w);
        }
    }

    public static void SetDataForTest()
    {
    }

    /// <summary>
    /// Links each weapon to the one it upgrades from: the weapon whose type equals weapon_required
    /// gets upgradable set to this weapon's type. Example: a type-4 weapon with weapon_required 3
    /// sets upgradable = 4 on the type-3 weapon. If two weapons require the same type, the later
    /// one in the list wins.
    /// </summary>
    private static void UpgradeInject()
    {
        foreach (Weapon w in weapons)
        {
            if (w.weapon_required > 0)
            {
                Weapon w1 = GetWeaponViaType(w.weapon_required);
                // GetWeaponViaType logs an error and returns null for an unknown type, and that
                // requirement is then left unlinked.
                if (w1 != null)
                {
                    w1.upgradable = w.type;
                }
            }
        }
    }
    //==============================
}
