/*
 * Keeps per-item flags in PlayerPrefs under ITEM_OPEN_ plus the item's name or key, and shows an
 * unlock dialog when rising rank points cross an item's requirement. The static NewXOpen methods
 * set the NEW bit. The XBeigeShow methods report whether the badge should show, and the XBeigeHide
 * methods set BEIGE_SHOWED. While the component is alive, it compares each item's
 * rankpoints_required with the rank points seen before each rise.
 */
using System;
using UnityEngine;

public class ItemOpenedNotificator : MonoBehaviour
{
    private const string ITEM_OPEN_KEY = "ITEM_OPEN_";

    /// <summary>
    /// The bits combine in one stored int. For example, NEW together with BEIGE_SHOWED is stored as
    /// 5.
    /// </summary>
    [Flags]
    public enum OPEN_NEW_ITEM
    {
        UNDEFINED = 0,
        NEW = 1 << 0,
        SHOWED_ALERT = 1 << 1,
        BEIGE_SHOWED = 1 << 2,
    }

    /// <summary>
    /// Rank points seen at the last check. An item counts as newly unlocked only if its requirement
    /// is above this value and at or below the current one.
    /// </summary>
    private long m_oldRankPointValue;

    /// <summary>
    /// True when some flag is set but BEIGE_SHOWED is not, so a stored 1 or 2 shows the badge while
    /// 0 or 5 does not. The alert check sets SHOWED_ALERT on its own, so an item unlocked by rank
    /// points also shows the badge.
    /// </summary>
    public static bool WeaponBeigeShow(Weapon weapon)
    {
        var key = ITEM_OPEN_KEY + weapon.DefaultName;
        var value = (OPEN_NEW_ITEM) PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        return value > OPEN_NEW_ITEM.UNDEFINED && !value.HasFlag(OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    /// <summary>
    /// ORs BEIGE_SHOWED into the stored value and keeps the other bits.
    /// </summary>
    public static void WeaponBeigeHide(Weapon weapon)
    {
        var key = ITEM_OPEN_KEY + weapon.DefaultName;
        var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        PlayerPrefs.SetInt(key, (int) value | (int) OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    public static bool HelmetBeigeShow(Helmet helmet)
    {
        var key = ITEM_OPEN_KEY + helmet.DefaultName;
        var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        return value > OPEN_NEW_ITEM.UNDEFINED && !value.HasFlag(OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    public static void HelmetBeigeHide(Helmet helmet)
    {
        var key = ITEM_OPEN_KEY + helmet.DefaultName;
        var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        PlayerPrefs.SetInt(key, (int)value | (int)OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    public static bool TuningBeigeShow(Tunings.Tuning tuning)
    {
        var key = ITEM_OPEN_KEY + tuning.Key;
        var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        return value > OPEN_NEW_ITEM.UNDEFINED && !value.HasFlag(OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    public static void TuningBeigeHide(Tunings.Tuning tuning)
    {
        var key = ITEM_OPEN_KEY + tuning.Key;
        var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
        PlayerPrefs.SetInt(key, (int)value | (int)OPEN_NEW_ITEM.BEIGE_SHOWED);
    }

    /// <summary>
    /// Overwrites the stored value with NEW alone, which clears any earlier SHOWED_ALERT or
    /// BEIGE_SHOWED, so the badge shows again.
    /// </summary>
    public static void NewWeaponOpen(Weapon weapon)
    {
        var key = ITEM_OPEN_KEY + weapon.DefaultName;
        PlayerPrefs.SetInt(key, (int)OPEN_NEW_ITEM.NEW);
    }

    public static void NewHelmetOpen(Helmet helmet)
    {
        var key = ITEM_OPEN_KEY + helmet.DefaultName;
        PlayerPrefs.SetInt(key, (int)OPEN_NEW_ITEM.NEW);
    }

    public static void NewTuningOpen(Tunings.Tuning tuning)
    {
        var key = ITEM_OPEN_KEY + tuning.Key;
        PlayerPrefs.SetInt(key, (int)OPEN_NEW_ITEM.NEW);
    }

    private void Start()
    {
        m_oldRankPointValue = Rankpoints.Value;
        SocketServerLink.GetServer().OnRankpointsUp += OnRankpointsUp;
    }

    private void OnDestroy()
    {
        SocketServerLink.GetServer().OnRankpointsUp -= OnRankpointsUp;
        m_oldRankPointValue = Rankpoints.Value;
    }

    /// <summary>
    /// The baseline is updated only after all three checks, because they read the old value to find
    /// crossed thresholds.
    /// </summary>
    private void OnRankpointsUp(BattleResults.Reward reward)
    {
        CheckWeapons();
        CheckHelmets();
        CheckCamo();
        m_oldRankPointValue = Rankpoints.Value;
    }

    /// <summary>
    /// True only when every bit of value is also set in variable.
    /// </summary>
    private bool HasFlag(OPEN_NEW_ITEM variable, OPEN_NEW_ITEM value)
    {
        return (variable & value) == value;
    }

    private void CheckWeapons()
    {
        foreach (var item in Weapons.weapons)
        {
            // For example, with a baseline of 100 and a current value of 250, an item needing 200
            // qualifies, while items needing 100 or 300 do not.
            if(item != null && item.rankpoints_required <= Rankpoints.Value && item.rankpoints_required > m_oldRankPointValue)
            {
                var key = ITEM_OPEN_KEY + item.DefaultName;
                var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
                // SHOWED_ALERT is stored before the dialog opens, so each item's alert appears at
                // most once across rises and sessions.
                if(!this.HasFlag(value, OPEN_NEW_ITEM.SHOWED_ALERT))
                {
                    PlayerPrefs.SetInt(key, (int) value | (int) OPEN_NEW_ITEM.SHOWED_ALERT);
                    var obj = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                    obj.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("NEW_ITEM_UNLOCKED_HEADER")));
                    obj.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("NEW_WEAPON_UNLOCKED")));
                    obj.Show();
                }
            }
        }
    }

    private void CheckHelmets()
    {
        foreach (var item in Helmets.helmets)
        {
            if (item != null && item.rankpoints_required <= Rankpoints.Value && item.rankpoints_required > m_oldRankPointValue)
            {
                var key = ITEM_OPEN_KEY + item.DefaultName;
                var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
                if (!this.HasFlag(value, OPEN_NEW_ITEM.SHOWED_ALERT))
                {
                    PlayerPrefs.SetInt(key, (int)value | (int)OPEN_NEW_ITEM.SHOWED_ALERT);
                    var obj = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                    obj.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("NEW_ITEM_UNLOCKED_HEADER")));
                    obj.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("NEW_HELMET_UNLOCKED")));
                    obj.Show();
                }
            }
        }
    }

    private void CheckCamo()
    {
        foreach (var item in Tunings.tunings)
        {
			var tuning = ((Tunings.Tuning)item);
            if (tuning != null && ((Tunings.Tuning)item).rankpoints_required <= Rankpoints.Value && tuning.rankpoints_required > m_oldRankPointValue)
            {
                var key = ITEM_OPEN_KEY + tuning.tuningType;
                var value = (OPEN_NEW_ITEM)PlayerPrefs.GetInt(key, (int)OPEN_NEW_ITEM.UNDEFINED);
                if (!this.HasFlag(value, OPEN_NEW_ITEM.SHOWED_ALERT))
                {
                    PlayerPrefs.SetInt(key, (int)value | (int)OPEN_NEW_ITEM.SHOWED_ALERT);
                    var obj = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                    obj.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("NEW_ITEM_UNLOCKED_HEADER")));
                    obj.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("NEW_HELMET_UNLOCKED")));
                    obj.Show();
                }
            }
        }
    }
}
