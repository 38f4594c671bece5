/*
 * Fills in and lays out a reward popup built on DialogBasic: Awake hides most reward sections, and
 * the Set* methods switch on and fill only the ones a caller needs. The money and booster rows,
 * avatar, flag, tuning, weapon or helmet, cup and "smart" sections are each shown by their own
 * setter, and SetReward fans a battle reward out to the value and booster setters. Show must come
 * after the setters, because it stacks only the active sections top to bottom and grows the dialog
 * border to fit them. SetShowed plays reward sounds once, based on which money rows ended up
 * visible.
 */
using UnityEngine;

public class BonusDialog : DialogBasic
{
    /// <summary>
    /// Picks which counter row SetBonusValue fills; unlike the Money.MoneyTypes overload, all four
    /// values here have a row.
    /// </summary>
    public enum BonusValueType
    {
        Dollars,
        Crystals,
        Rankpoints,
        Experience
    }

    public GameObject smart;
    public tk2dSprite smartIcon;
    public tk2dTextMesh smartText;

    public GameObject hw;
    public tk2dSprite hwIcon;
    public tk2dTextMesh hwText;

    public GameObject tuning;
    public RemoteSpriteRender tuningIcon;
    public tk2dTextMesh tuningText;
    public tk2dTextMesh tuningValue;
    public GameObject tuningMask;

    public GameObject avatar;
    public tk2dSprite avatarIcon;
    public LocalizationTextMesh avatarText;

    public GameObject flag;
    public tk2dSprite flagIcon;
    public LocalizationTextMesh flagText;
    
    public GameObject dollars;
    public tk2dTextMesh dollarsValue;

    public GameObject crystals;
    public tk2dTextMesh crystalsValue;

    public GameObject rankPoints;
    public tk2dTextMesh rankPointsValue;

    public GameObject experience;
    public tk2dTextMesh experienceValue;

    public GameObject Boosters;
    public tk2dTextMesh BoosterBullet;
    public tk2dTextMesh BoosterHealth;
    public tk2dTextMesh BoosterLocation;

    public GameObject cup;
    public tk2dSprite cupIcon;
    public tk2dTextMesh cupText;
    public tk2dTextMesh cupValue;
    public tk2dTextMesh header;
    public tk2dTextMesh subheader;
    public tk2dUIItem getButton;
    public tk2dTextMesh getButtonLabel;

    public tk2dUIItem facebookButton;
    public tk2dTextMesh facebookButtonLabel;

    /// <summary>
    /// Guards SetShowed so the reward sounds play only the first time, even if the base show
    /// callback fires again.
    /// </summary>
    bool setShowed = false;

    /// <summary>
    /// Sections start hidden so that Show's layout pass, which skips inactive objects, only makes
    /// room for what a setter turned on.
    /// </summary>
    void Awake()
    {
        dollars.SetActive(false);
        crystals.SetActive(false);
        rankPoints.SetActive(false);
        experience.SetActive(false);
        Boosters.SetActive(false);

        hw.SetActive(false);

        smart.SetActive(false);

        avatar.SetActive(false);
        tuning.SetActive(false);
        cup.SetActive(false);
    }

    public void SetHeader(string text)
    {
        // maxChars is raised to the string length so the mesh has room for every character, and
        // Commit rebuilds it with the new text.
        header.maxChars = text.Length;
        header.text = text;
        header.Commit();
    }

    public void SetSubHeader(string text)
    {
        subheader.maxChars = text.Length;
        subheader.text = text;
        subheader.Commit();
    }

    public void SetGetButtonText(string text)
    {
        getButtonLabel.maxChars = text.Length;
        getButtonLabel.text = text;
        getButtonLabel.Commit();
    }

    public void SetFacebookButtonText(string text)
    {
        facebookButtonLabel.maxChars = text.Length;
        facebookButtonLabel.text = text;
        facebookButtonLabel.Commit();
    }

    public void SetTuning(Tunings.TuningGroups tuningGroup, int tuningType, int amount)
    {
        this.tuning.SetActive(true);
        // The mask object is shown only for the two camo groups and hidden for every other tuning
        // group.
        tuningMask.SetActive(tuningGroup==(Tunings.TuningGroups.HelmetCamo)||tuningGroup==(Tunings.TuningGroups.WeaponCamo));

        Tunings.Tuning tuning = Tunings.GetTuning(tuningGroup, tuningType);

        // Both the sprite path under "tunings/" and the image file name come from the tuning's
        // nameSquare.
        tuningIcon.SetSprite("tunings/"+tuning.nameSquare, tuning.nameSquare+".png");
        tuningValue.text = "x "+amount;
        tuningText.text = tuning.DefaultName;

        // Camo tunings get the translated part name in brackets after their default name, so
        // helmet and weapon camo of the same kind read differently.
        if (tuningGroup==Tunings.TuningGroups.HelmetCamo)
        {
            tuningText.text += " ("+Localization.GetTranslationForWordIndex("HELMET_HEADER")+")";
        }

        if (tuningGroup==Tunings.TuningGroups.WeaponCamo)
        {
            tuningText.text += " ("+Localization.GetTranslationForWordIndex("WEAPON_HEADER")+")";
        }
    }

    public void SetWeapon(int id)
    {
        Weapon weapon = Weapons.GetWeaponViaType(id);

        hw.SetActive(true);
        hwText.text = weapon.DefaultName;
        hwIcon.gameObject.SetActive(true);

        // The sprite is looked up by the weapon's name in lower case, not by its display name.
        string name = weapon.name;

        // SPECIAL GUN HACK O_o
        if (name=="TRAC3002") name = "TRAC300";
        // These weapon names are replaced by a shorter name before the lookup, so several names
        // share one sprite; other names pass through unchanged.
        if (name=="DSR502") name = "DSR50";
        if (name=="ORSIS2") name = "ORSIS";
        if (name=="PGM2") name = "PGM";
        if (name=="PGM3") name = "PGM";
        if (name=="Barrett2") name = "Barrett";
        if (name=="Vyhlop2") name = "Vyhlop";
        // EOF SPECIAL GUN HACK

        hwIcon.color = new Color32(255,180,0,255);
        // If the collection has no sprite under this name, the spriteId comes from whatever
        // GetSpriteIdByName returns for a missing name.
        hwIcon.spriteId = hwIcon.GetSpriteIdByName(name.ToLower());
    }

    public void SetSmartWeapon(int id)
    {
        Weapon weapon = Weapons.GetWeaponViaType(id);

        smart.SetActive(true);
        // The translated line and the weapon's default name go on separate lines of the same text
        // mesh.
        smartText.text = Localization.GetTranslationForWordIndex("UPGRADE_TRAC300_smart_1")+"\n"+weapon.DefaultName;
        smartIcon.gameObject.SetActive(true);
        smartIcon.color = new Color32(255,180,0,255);
        smartIcon.spriteId = hwIcon.GetSpriteIdByName("S_RifleIcon");
    }

    public void SetHelmet(int id)
    {
        Helmet helmet = Helmets.GetHelmetViaType(id);
        hw.SetActive(true);
        hwText.text = helmet.DefaultName;
        hwIcon.gameObject.SetActive(true);

        // Ids 1 to 15 map to fixed sprite names, and some ids share a sprite (13 and 10 both give
        // "helmet4"); any other id keeps "helmet0".
        string helmetIcon = "helmet0";
        switch (id)
        {
            case 1:
                helmetIcon = "Helmet_07";
                break;
            case 2:
                helmetIcon = "Helmet_08";
                break;
            case 3:
                helmetIcon = "Helmet_09";
                break;
            case 4:
                helmetIcon = "helmet2";
                break;
            case 5:
                helmetIcon = "helmet1";
                break;
            case 6:
                helmetIcon = "Helmet_12";
                break;
            case 7:
                helmetIcon = "Helmet_10";
                break;
            case 8:
                helmetIcon = "Helmet_11";
                break;
            case 9:
                helmetIcon = "helmet3";
                break;
            case 10:
                helmetIcon = "helmet4";
                break;
            case 11:
                helmetIcon = "helmet5";
                break;
            case 12:
                helmetIcon = "Helmet_06";
                break;
            case 13:
                helmetIcon = "helmet4";
                break;
            case 14:
                helmetIcon = "helmet5";
                break;
            case 15:
                helmetIcon = "Helmet";
                break;
        }

        hwIcon.spriteId = hwIcon.GetSpriteIdByName(helmetIcon);
    }

    public void SetSmartHelmet(int id)
    {
        Helmet helmet = Helmets.GetHelmetViaType(id);

        smart.SetActive(true);
        smartText.text = Localization.GetTranslationForWordIndex("UPGRADE_HELMET_TYPE_6_smart_1")+"\n"+helmet.DefaultName;
        smartIcon.gameObject.SetActive(true);
        smartIcon.spriteId = hwIcon.GetSpriteIdByName("S_HelmetIcon");
    }

    public void SetCup(int c, int amount)
    {
        cup.SetActive(true);
        // The sprite name is "Cup_" plus the cup index, so cup 3 uses "Cup_3"; c must also be a
        // valid index into ProfileStatisticMenu.CupName.
        string cupIcon_ = "Cup_" + c;
        cupText.text = Localization.GetTranslationForWordIndex(ProfileStatisticMenu.CupName[c]);

        cupIcon.gameObject.SetActive(true);
        cupIcon.spriteId = cupIcon.GetSpriteIdByName(cupIcon_);
        // The count is hidden for an amount of 1 or less, though its text is still set, so a
        // single cup shows only the icon.
        cupValue.gameObject.SetActive(amount>1);
        cupValue.text = "x "+amount;
    }

    public void SetGift(int sender_avatar, int sender_flag, string sender_squad_name, string sender_name)
    {
        // Builds the header from the translated gift heading and the sender's full name from
        // Util.GetFullName.
        header.text = Localization.GetTranslationForWordIndex("INAPP_RECEIVED_GIFT_HEADER")+" "+Util.GetFullName(sender_name, sender_squad_name, false, 0, 0, false);

    }

    public void SetFlag(int id)
    {
        flag.SetActive(true);
        // id indexes both Shop.flags and ServerData.flagInfo, so it must be in range for both.
        string flagIcon_ = Shop.flags[id];
        flagText.wordIndex = ServerData.flagInfo[id].name;
        flagIcon.gameObject.SetActive(true);
        flagIcon.spriteId = avatarIcon.GetSpriteIdByName(flagIcon_);
    }

    public void SetAvatar(int id)
    {
        avatar.SetActive(true);
        // The avatar's name gives both the sprite name and the localization key, which is
        // "AVATAR_NAME_" followed by that name.
        string avatarIcon_ = Shop.avatars[id].name;
        avatarText.wordIndex = "AVATAR_NAME_"+avatarIcon_;
        avatarIcon.gameObject.SetActive(true);
        avatarIcon.spriteId = avatarIcon.GetSpriteIdByName(avatarIcon_);
    }

    public void SetReward(BattleResults.Reward reward)
    {
        // Each reward amount is shown only when above zero; these calls pass BonusValueType, so
        // they go to the four-value overload.
        if (reward.dollars > 0)
        {
            SetBonusValue(BonusValueType.Dollars, reward.dollars);
        }

        if (reward.crystals > 0)
        {
            SetBonusValue(BonusValueType.Crystals, reward.crystals);
        }

        if (reward.experience > 0)
        {
            SetBonusValue(BonusValueType.Experience, reward.experience);
        }

        if (reward.rankpoints > 0)
        {
            SetBonusValue(BonusValueType.Rankpoints, reward.rankpoints);
        }

        // One booster row covers all three booster counts and is shown if any of them is positive.
        if (reward.booster_1 > 0 || reward.booster_2 > 0 || reward.booster_3 > 0)
        {
            SetBoosterValue(reward.booster_1, reward.booster_2, reward.booster_3);
        }
    }

    /// <summary>
    /// Handles only Crystals and Dollars; any other money type leaves the dialog unchanged.
    /// </summary>
    public void SetBonusValue(Money.MoneyTypes type, int value)
    {
        if (type == Money.MoneyTypes.Crystals)
        {
            crystals.SetActive(true);
            // Formats with the "n" pattern and Util.GetNumberFormat, so large amounts get group
            // separators from that format.
            crystalsValue.text = value.ToString("n", Util.GetNumberFormat());
        }

        if (type == Money.MoneyTypes.Dollars)
        {
            dollars.SetActive(true);
            dollarsValue.text = value.ToString("n", Util.GetNumberFormat());
        }
    }

    /// <summary>
    /// b1 fills the health label, b2 the bullet label and b3 the location label; a count of zero or
    /// less hides its label.
    /// </summary>
    public void SetBoosterValue(int b1, int b2, int b3)
    {
        Boosters.SetActive(true);
        BoosterHealth.gameObject.SetActive(b1 > 0);
        BoosterBullet.gameObject.SetActive(b2 > 0);
        BoosterLocation.gameObject.SetActive(b3 > 0);

        // With all three counts positive the labels keep their prefab positions.
        if (b1 > 0 && b2 > 0 && b3 > 0)
        {
            // do nothing
        }
        else
        if (b1 > 0 && b2 > 0)
        {
            // Two visible labels go to x 90 and x 320; a single one goes to x 205, the midpoint of
            // those two.
            BoosterHealth.transform.localPosition = new Vector3(90f, 5f, -3f);
            BoosterBullet.transform.localPosition = new Vector3(320f, 5f, -3f);
        }
        else
        if (b2 > 0 && b3 > 0)
        {
            BoosterBullet.transform.localPosition = new Vector3(90f, 5f, -3f);
            BoosterLocation.transform.localPosition = new Vector3(320f, 5f, -3f);
        }
        else
        if (b1 > 0 && b3 > 0)
        {
            BoosterHealth.transform.localPosition = new Vector3(90f, 5f, -3f);
            BoosterLocation.transform.localPosition = new Vector3(320f, 5f, -3f);
        }
        else
        if (b1 > 0)
        {
            BoosterHealth.transform.localPosition = new Vector3(205f, 5f, -3f);
        }
        else
        if (b2 > 0)
        {
            BoosterBullet.transform.localPosition = new Vector3(205f, 5f, -3f);
        }
        else
        if (b3 > 0)
        {
            BoosterLocation.transform.localPosition = new Vector3(205f, 5f, -3f);
        }

        // All three texts are set even for labels that were just hidden.
        BoosterHealth.text = b1.ToString();
        BoosterBullet.text = b2.ToString();
        BoosterLocation.text = b3.ToString();
    }

    /// <summary>
    /// Lets callers pass amounts without checking them; zero and negative values leave the row
    /// hidden.
    /// </summary>
    public void SetBonusValueNoZero(BonusValueType type, int value)
    {
        if (value > 0) SetBonusValue(type, value);
    }

    public void SetBonusValue(BonusValueType type, int value)
    {
        if (type == BonusValueType.Crystals)
        {
            crystals.SetActive(true);
            crystalsValue.text = value.ToString("n", Util.GetNumberFormat());
        }

        if (type == BonusValueType.Dollars)
        {
            dollars.SetActive(true);
            dollarsValue.text = value.ToString("n", Util.GetNumberFormat());
        }

        if (type == BonusValueType.Rankpoints)
        {
            rankPoints.SetActive(true);
            rankPointsValue.text = value.ToString("n", Util.GetNumberFormat());
        }

        if (type == BonusValueType.Experience)
        {
            experience.SetActive(true);
            experienceValue.text = value.ToString("n", Util.GetNumberFormat());
        }
    }

    public override void SetShowed()
    {
        base.SetShowed();

        // Sound choice reads the activeSelf state set by the setters, so it reflects whatever
        // sections were filled before showing.
        if (!setShowed)
        {
            // Sounds
            if (dollars.activeSelf)
                Sounds.gameMenu.PlaySound("get_level");

            if (crystals.activeSelf)
                Sounds.gameMenu.PlaySound("get_new_rank");

            setShowed = true;
            // EOF Sounds
        }
    }

    /// <summary>
    /// Stacks the item below the running offset: it is placed at y = -(offset + h) and the offset
    /// grows by h, while inactive items take no space.
    /// </summary>
    private void RePos(GameObject item, ref float offset, float h)
    {
        if (item.activeSelf)
        {
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, -(offset+h), item.transform.localPosition.z);
            offset += h;
        }
    }

    public override void Show()
    {
        // Worked example: from -130, an active dollars row goes to y 30 and the offset becomes
        // -30, then an active crystals row goes to y -70 and the offset becomes 70.
        float offset = -130;
        RePos(dollars, ref offset, 100);
        RePos(crystals, ref offset, 100);
        RePos(rankPoints, ref offset, 100);
        RePos(experience, ref offset, 100);
        RePos(Boosters, ref offset, 100);
        RePos(avatar, ref offset, 260);
        RePos(flag, ref offset, 260);
        RePos(tuning, ref offset, 260);
        RePos(hw, ref offset, 260);
        RePos(cup, ref offset, 260);
        // The order of these calls fixes the vertical order of the sections, and each height is
        // the space one section takes.
        RePos(smart, ref offset, 300);

        Bounds bounds = subheader.GetEstimatedMeshBoundsForString(subheader.text);

        // The border grows by the final offset plus the subheader's estimated height minus 48;
        // with only dollars and crystals (offset 70) and a 40-unit subheader, it grows by 62.
        dialogBorder.dimensions += new Vector2(0f, offset+bounds.size.y-48);

        // The base Show runs after the border is resized, so the dialog is shown at its final
        // size.
        base.Show();
    }
}
