/*
 * Drives the helmet camouflage menu: each time it is enabled it reads the active helmet, shows its
 * installed camo on the helmet controller and its real stats, and scrolls the bottom navigator to
 * that camo. Start subscribes OnBottomItemSelect to the navigator's OnPoseChange, so each scroll
 * stop looks up the camo tuning, fills the name label and the bonus row, picks the action button,
 * previews the camo on the model and previews stats. Stats reach the five MenuUpgradeStat widgets
 * only through SetStats, fed by CalculateStats for previews and by ApplyStats after a change.
 * activeHelmet and selectedcamo are inherited fields shared by all of these paths.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holder for Menu Helmet Camouflages logic.
/// </summary>
public class MenuHelmetCamouflages : MenuCamouflages
{
    /// <summary>
    /// Animation phase of the helmet model; in this class it is only ever set to hiding, by
    /// OnEnable when the loaded helmet differs from the active one.
    /// </summary>
    public enum AnimStatus
    {
        idle,
        hiding,
        showing
    }
    public tk2dTextMesh namecamo;
    public MenuUpgradeStats stats;
    public GameObject loader;
    public MenuWeaponLights lights;
    public Transform model;
    public Menu3DElementInputRotate inputRotate;
    public MenuHelmetsLoaded menuHelmetLoaded;
    public GameObject modelBlock;
    public GameObject camoBlock;
    public Transform infoBlock;
    public GameObject paintStatPrefab;
    public MenuHelmetCamouflages.AnimStatus animStatus;
    public float switchSpeed = 3f;
    /// <summary>
    /// Bundle options for the installed camo, refetched in OnEnable each time the menu is shown.
    /// </summary>
    private Tunings.BundleOptions selectedcamobundle;
    /// <summary>
    /// Last element passed to OnBottomItemSelect, kept so OnDownloadError can repeat that
    /// selection.
    /// </summary>
    private Transform lastselectedtransform;
    /// <summary>
    /// Built in Awake, so it already exists when OnEnable, Start and OnDisable forward their
    /// lifecycle calls to it.
    /// </summary>
    private MenuNavigatorEvents menuNavigatorEvents;

    private void Awake()
    {
        // Awake runs before OnEnable and Start, so the helper is ready before either uses it; it
        // is bound to the nearest MenuElements up the hierarchy.
        this.menuNavigatorEvents = new MenuNavigatorEvents(base.GetComponentInParent<MenuElements>());
        this.menuNavigatorEvents.OnMenuReady = delegate(MenuElements element)
        {
            // When the menu reports ready, the navigator jumps to a newly opened item if it finds
            // one.
            this.bottomNavigator.FindNewItemAndGo();
        };
        this.menuNavigatorEvents.OnMenuHided = delegate(MenuElements element)
        {
            // Hiding the menu releases tuning assets that are no longer used, so previews loaded
            // while browsing do not stay in memory.
            Tunings.UnloadUnusedTunings();
        };
    }

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
        // The subscription is made once here rather than in OnEnable, so re-enabling the menu does
        // not add a second handler.
        this.bottomNavigator.OnPoseChange += new BottomScroll.OnPoseChangeDelegate(this.OnBottomItemSelect);
        // A camo_type of 0 scrolls to element 1 instead; the same choice is repeated in OnEnable.
        if (this.activeHelmet.camo_type != 0)
        {
            this.bottomNavigator.GoToCamoElement(this.activeHelmet.camo_type);
        }
        else
        {
            this.bottomNavigator.GoToCamoElement(1);
        }
        // Helmet armor, seekpower, camouflage, battery and frequency go into SetStats' damage,
        // speed, zoom, stability and amount slots by position; applyPermament is true so the
        // widgets take these as their baseline.
        this.SetStats(this.activeHelmet.attributes.armor, this.activeHelmet.attributes.seekpower, this.activeHelmet.attributes.camouflage, this.activeHelmet.attributes.battery, this.activeHelmet.attributes.frequency, true, false);
        // Refreshes the lock icons now that the helmet and its tunings are known.
        this.LockBottomButtons();
        this.menuNavigatorEvents.OnStart();
    }

    private void OnDownloaded(List<GameObject> objects)
    {
    }

    /// <summary>
    /// Clears Unity's asset bundle cache so the next request downloads afresh, then repeats the
    /// last selection, which stops and restarts the helmet switch in OnBottomItemSelect. If nothing
    /// was selected yet, OnBottomItemSelect returns at its null check.
    /// </summary>
    private void OnDownloadError()
    {
        Caching.CleanCache();
        this.OnBottomItemSelect(this.lastselectedtransform);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Reinitialises and unlocks the navigator on every enable, because the active helmet, and
        // with it the camo list, may have changed while the menu was hidden.
        this.bottomNavigator.Init(true);
        this.bottomNavigator.UnLockScroll();
        // The active helmet is reread each time rather than cached, so later code always works on
        // the helmet currently chosen.
        this.activeHelmet = Helmets.GetActiveHelmet();
        this.selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetCamo, this.activeHelmet.type, this.activeHelmet.camo_type);
        // selectedcamo is filled only when empty, so a camo selected during an earlier visit stays
        // selected.
        if (this.selectedcamo == null)
        {
            this.selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, this.activeHelmet.type, this.activeHelmet.camo_type);
        }
        this.SetStats(this.activeHelmet.attributes.armor, this.activeHelmet.attributes.seekpower, this.activeHelmet.attributes.camouflage, this.activeHelmet.attributes.battery, this.activeHelmet.attributes.frequency, true, false);
        // Shows the model with its installed camo, not the previewed one, so re-entering the menu
        // starts from the real state.
        this.menuHelmetLoaded.helmetcontroller.SwitchHelmet(this.activeHelmet.type, Helmets.GetUpgradeLevel(this.activeHelmet), this.activeHelmet.aero_type, this.activeHelmet.camo_type);
        if (this.activeHelmet.camo_type != 0)
        {
            this.bottomNavigator.GoToCamoElement(this.activeHelmet.camo_type);
        }
        else
        {
            this.bottomNavigator.GoToCamoElement(1);
        }
        // Only when a camo is installed does the installed button get the remaining battle count,
        // formatted into the LEFT_BATTLES text.
        if (this.activeHelmet.camo_type != 0)
        {
            this.buttons.SetButtonText(this.buttons.installed, string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), this.activeHelmet.camo_leftuses));
        }
        // Starts true and becomes false only if the loaded helmet's name contains the active
        // helmet's name. The loop never compares against each entry: any non-null entry leads to
        // the same check of currentHelmet, so an empty or all-null HelmetStorage, or a null
        // currentHelmet, leaves it true.
        bool helmetChanged = true;
        foreach (GameObject current in this.menuHelmetLoaded.helmetcontroller.HelmetStorage)
        {
            if (!(current == null))
            {
                if (this.menuHelmetLoaded.helmetcontroller.currentHelmet == null)
                {
                    break;
                }
                if (this.menuHelmetLoaded.helmetcontroller.currentHelmet.name.Contains(this.activeHelmet.name))
                {
                    helmetChanged = false;
                    break;
                }
            }
        }
        // A changed helmet starts the hiding phase of the model animation.
        if (helmetChanged)
        {
            this.animStatus = MenuHelmetCamouflages.AnimStatus.hiding;
        }
        this.LockBottomButtons();
        this.menuNavigatorEvents.OnEnable();
    }

    /// <summary>
    /// Locks the bottom buttons.
    /// </summary>
    public override void LockBottomButtons()
    {
        // For each navigator element, reads the camo type from its MenuTuningBtn, finds the first
        // child named Icon, and turns that icon's first child on when the camo is locked, off
        // otherwise. A camo counts as locked when its requirements are unmet and the server grants
        // no reward for it, the same test OnBottomItemSelect uses. Every branch breaks, so only
        // one Icon child per element is touched.
        foreach (Transform current in this.bottomNavigator.elements)
        {
            int tunigType = current.GetComponent<MenuTuningBtn>().tuningType;
            foreach (Transform item in from Transform ttransform in current
            where ttransform.name == "Icon"
            select ttransform)
            {
                // The lookup uses the element's own tuning type, not the selected camo, so each
                // button reflects its own lock state.
                Tunings.Tuning tuning = Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, this.activeHelmet.type, tunigType);
                if (tuning != null)
                {
                    if (!tuning.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.HelmetCamo, tuning.tuningType) == 0)
                    {
                        item.GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    item.GetChild(0).gameObject.SetActive(false);
                    break;
                }
                else if (this.activeHelmet.type != 0)
                {
                    Debug.LogError("Camo not found");
                    break;
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        // Forwards the disable to the navigator helper; the OnPoseChange subscription from Start
        // is kept.
        this.menuNavigatorEvents.OnDisable();
    }

    /// <summary>
    /// Switches the view from the model block to the camo block while a camo download is in
    /// progress.
    /// </summary>
    private void OnStartCamoDownload()
    {
        this.modelBlock.SetActive(false);
        this.camoBlock.SetActive(true);
    }

    private void OnDownloadedCamo(List<Texture2D> objects)
    {
    }

    /// <summary>
    /// Raises the bottom item select event.
    /// </summary>
    /// <param name="t">Selected bottom element.</param>
    private void OnBottomItemSelect(Transform t)
    {
        // The navigator can report a null transform; nothing changes in that case.
        if (t == null)
        {
            return;
        }
        // Stored before the remaining checks, so a retry from OnDownloadError repeats this element
        // even if this call returns early.
        this.lastselectedtransform = t;
        if (this.loader != null)
        {
            this.loader.SetActive(false);
        }
        this.lights.SetLightsOne();
        MenuTuningBtn tuningButton = t.GetComponent<MenuTuningBtn>();
        // Elements without a MenuTuningBtn, or a menu with no active helmet yet, leave the
        // previous display in place.
        if (tuningButton == null || this.activeHelmet == null)
        {
            return;
        }
        this.selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, this.activeHelmet.type, tuningButton.tuningType);
        // If no tuning exists for this helmet and type, the label, info row and buttons keep their
        // previous content.
        if (this.selectedcamo == null)
        {
            return;
        }
        if (SniperArena.APP_DEBUGMODE)
        {
            Debug.Log("Selected camo " + this.selectedcamo.name + " helmet " + this.activeHelmet.name);
        }
        // A positive reward is a server grant of battles for this camo; it replaces max_uses in
        // the label and turns the buy button into a free one.
        int tuningReward = ServerData.GetTuningReward(this.selectedcamo.tuningGroup, this.selectedcamo.tuningType);
        this.namecamo.text = this.selectedcamo.DefaultName + " ";
        // max_uses above 10000 is treated as unlimited. Otherwise the count shown is the reward
        // when positive, else max_uses: max_uses 20 with reward 5 shows 5, with reward 0 shows 20.
        if (this.selectedcamo.max_uses > 10000)
        {
            this.namecamo.text += Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
        }
        else
        {
            this.namecamo.text += string.Format(Localization.GetTranslationForWord(Localization.GetWord("CAMO_FOR_BATTLES")), (tuningReward <= 0) ? this.selectedcamo.max_uses : tuningReward);
        }
        // The old rows are removed before new ones are built, so the bonus row only lists the
        // selected camo.
        this.ClearInfoBlock();
        this.SetupInfoBlock(this.selectedcamo);
        // Locked camos choose one button by priority: a required tuning first, then a required cup
        // the user has none of, then a max-part requirement, else the generic one. A cup
        // requirement the user already meets falls through to the later checks.
        if (!this.selectedcamo.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.HelmetCamo, this.selectedcamo.tuningType) == 0)
        {
            if (this.selectedcamo.tuning_required != 0)
            {
                this.buttons.ShowButton(this.buttons.requiredTuning, null, 0);
            }
            else if (this.selectedcamo.cup_required > 0 && SAUser.cups[this.selectedcamo.cup_required] == 0)
            {
                this.buttons.ShowButton(this.buttons.requiredCup, null, this.selectedcamo.cup_required);
            }
            else if (this.selectedcamo.maxpart_required)
            {
                this.buttons.ShowButton(this.buttons.requiredMaxPart, null, 0);
            }
            else
            {
                this.buttons.ShowButton(this.buttons.required, null, 0);
            }
        }
        else
        {
            // Unlocked camos show the upgrade button when they are not installed, labelled FREE
            // when the server grants a reward, or the installed button with the unlimited or
            // remaining-battles text when they are.
            string buttonText = null;
            if (this.activeHelmet.camo_type != this.selectedcamo.tuningType)
            {
                this.buttons.ShowButton(this.buttons.upgrade, (ServerData.GetTuningReward(Tunings.TuningGroups.HelmetCamo, this.selectedcamo.tuningType) == 0) ? null : "FREE", 0);
            }
            else
            {
                if (this.selectedcamo.max_uses > 10000)
                {
                    buttonText = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
                }
                else
                {
                    buttonText = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), this.activeHelmet.camo_leftuses);
                }
                this.buttons.ShowButton(this.buttons.installed, buttonText, 0);
            }
        }
        // Any helmet load still in progress is stopped first, so only the newest selection reaches
        // the model.
        this.menuHelmetLoaded.helmetcontroller.StopDownload();
        // Previews the selected camo on the model; the helmet's own camo_type is not changed here.
        this.menuHelmetLoaded.helmetcontroller.SwitchHelmet(this.activeHelmet.type, Helmets.GetUpgradeLevel(this.activeHelmet), this.activeHelmet.aero_type, this.selectedcamo.tuningType);
        // Attributes are recomputed before CalculateStats, which reads attributes and
        // attributesWithoutCamo.
        this.activeHelmet.RecaculateAttributes();
        this.CalculateStats();
        // The new-item label is cleared only while the navigator helper reports the menu active.
        if (this.menuNavigatorEvents.isActive)
        {
            NewOpenItemLabel newLabel = tuningButton.GetComponentInChildren<NewOpenItemLabel>();
            if (newLabel)
            {
                newLabel.CheckAndGo();
            }
        }
    }

    /// <summary>
    /// Installed camo: shows the helmet's real attributes as the baseline. Any other camo: starts
    /// from attributesWithoutCamo, adds each camo percentage, then scales all five by
    /// maxParamPercent when positive. Example: armor 200, camo armor 10 and maxParamPercent 5 gives
    /// 200 + 20 = 220, then 220 × 1.05 = 231.
    /// </summary>
    private void CalculateStats()
    {
        if (this.activeHelmet.camo_type == this.selectedcamo.tuningType)
        {
            this.SetStats(this.activeHelmet.attributes.armor, this.activeHelmet.attributes.seekpower, this.activeHelmet.attributes.camouflage, this.activeHelmet.attributes.battery, this.activeHelmet.attributes.frequency, true, false);
            return;
        }
        HelmetAttributes helmetAttributes = new HelmetAttributes();
        helmetAttributes = this.activeHelmet.attributesWithoutCamo;
        helmetAttributes.armor += helmetAttributes.armor * (double)this.selectedcamo.armor / 100.0;
        helmetAttributes.seekpower += helmetAttributes.seekpower * (double)this.selectedcamo.seekpower / 100.0;
        helmetAttributes.camouflage += helmetAttributes.camouflage * (double)this.selectedcamo.camouflage / 100.0;
        helmetAttributes.battery += helmetAttributes.battery * (double)this.selectedcamo.battery / 100.0;
        helmetAttributes.frequency += helmetAttributes.frequency * (double)this.selectedcamo.frequency / 100.0;
        // Only a positive maxParamPercent is applied to the preview, while SetupInfoBlock lists
        // any non-zero value.
        if (this.selectedcamo.maxParamPercent > 0)
        {
            helmetAttributes.armor *= 1.0 + (double)this.selectedcamo.maxParamPercent / 100.0;
            helmetAttributes.seekpower *= 1.0 + (double)this.selectedcamo.maxParamPercent / 100.0;
            helmetAttributes.battery *= 1.0 + (double)this.selectedcamo.maxParamPercent / 100.0;
            helmetAttributes.camouflage *= 1.0 + (double)this.selectedcamo.maxParamPercent / 100.0;
            helmetAttributes.frequency *= 1.0 + (double)this.selectedcamo.maxParamPercent / 100.0;
        }
        // applyPermament is false, so the widgets show these values as a preview against the
        // baseline set earlier.
        this.SetStats(helmetAttributes.armor, helmetAttributes.seekpower, helmetAttributes.camouflage, helmetAttributes.battery, helmetAttributes.frequency, false, false);
    }

    /// <summary>
    /// Called after a camo change is applied; recomputes the helmet's attributes and passes
    /// applyEasy, which sets each widget's apply flag instead of resetting its baseline.
    /// </summary>
    public override void ApplyStats()
    {
        Helmets.RecaculateAttributes(this.activeHelmet);
        this.SetStats(this.activeHelmet.attributes.armor, this.activeHelmet.attributes.seekpower, this.activeHelmet.attributes.camouflage, this.activeHelmet.attributes.battery, this.activeHelmet.attributes.frequency, false, true);
    }

    /// <summary>
    /// Unity's Destroy runs at the end of the frame, so the old rows are still children during a
    /// SetupInfoBlock call in the same frame.
    /// </summary>
    private void ClearInfoBlock()
    {
        foreach (Transform transform in this.infoBlock)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Builds one row per non-zero bonus of the camo, left to right in a fixed order, then centres
    /// the row. Each row adds icon width + 40.54 + text width + 35 to offsetX, so the next row
    /// starts after it. Positive values use the first colour prefix, which ends in a plus sign;
    /// others use the second. Of the helmet stats only armor, camouflage and battery are listed,
    /// always with a percent sign.
    /// </summary>
    private void SetupInfoBlock(Tunings.Tuning camo)
    {
        float statSpacing = 35f;
        float iconSpacing = 40.54193f;
        float offsetX = 0f;
        if (camo.dollars != 0)
        {
            GameObject dollarsObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            dollarsObject.transform.parent = this.infoBlock.transform;
            dollarsObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat dollarsStat = dollarsObject.GetComponent<MenuPaintStat>();
            dollarsStat.icon.SetSprite("MenuCash");
            string dollarsColor = (camo.dollars > 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            dollarsStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("DOLLARS")) + " " + dollarsColor + camo.dollars.ToString() + ((!camo.dollarsPercent) ? string.Empty : "%");
            // maxChars is set to the text length before Commit so the mesh has room for the whole
            // string.
            dollarsStat.textMesh.maxChars = dollarsStat.textMesh.text.Length;
            dollarsStat.textMesh.Commit();
            offsetX += dollarsStat.icon.GetBounds().size.x + iconSpacing + dollarsStat.textMesh.GetEstimatedMeshBoundsForString(dollarsStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.crystals != 0)
        {
            GameObject crystalsObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            crystalsObject.transform.parent = this.infoBlock.transform;
            crystalsObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat crystalsStat = crystalsObject.GetComponent<MenuPaintStat>();
            crystalsStat.icon.SetSprite("MenuDiamond");
            string crystalsColor = (camo.crystals > 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            crystalsStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("CRYSTALS")) + " " + crystalsColor + camo.crystals.ToString() + ((!camo.crystalsPercent) ? string.Empty : "%");
            crystalsStat.textMesh.maxChars = crystalsStat.textMesh.text.Length;
            crystalsStat.textMesh.Commit();
            offsetX += crystalsStat.icon.GetBounds().size.x + iconSpacing + crystalsStat.textMesh.GetEstimatedMeshBoundsForString(crystalsStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.rankpoints != 0)
        {
            GameObject rankpointsObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            rankpointsObject.transform.parent = this.infoBlock.transform;
            rankpointsObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat rankpointsStat = rankpointsObject.GetComponent<MenuPaintStat>();
            rankpointsStat.icon.SetSprite("rankpoints_icon2");
            rankpointsStat.icon.color = new Color(1f, 0.7019f, 0f, 1f);
            string rankpointsColor = (camo.rankpoints > 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            rankpointsStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("RANKPOINTS_LABEL")) + " " + rankpointsColor + camo.rankpoints.ToString() + ((!camo.rankpointsPercent) ? string.Empty : "%");
            rankpointsStat.textMesh.maxChars = rankpointsStat.textMesh.text.Length;
            rankpointsStat.textMesh.Commit();
            offsetX += rankpointsStat.icon.GetBounds().size.x + iconSpacing + rankpointsStat.textMesh.GetEstimatedMeshBoundsForString(rankpointsStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.experience != 0)
        {
            GameObject experienceObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            experienceObject.transform.parent = this.infoBlock.transform;
            experienceObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat experienceStat = experienceObject.GetComponent<MenuPaintStat>();
            experienceStat.icon.SetSprite("xp_icon");
            experienceStat.icon.color = new Color(1f, 0.7019f, 0f, 1f);
            string experienceColor = (camo.experience > 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            experienceStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("XP_LABEL")) + " " + experienceColor + camo.experience.ToString() + ((!camo.experiencePercent) ? string.Empty : "%");
            experienceStat.textMesh.maxChars = experienceStat.textMesh.text.Length;
            experienceStat.textMesh.Commit();
            offsetX += experienceStat.icon.GetBounds().size.x + iconSpacing + experienceStat.textMesh.GetEstimatedMeshBoundsForString(experienceStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.stamina != 0)
        {
            GameObject staminaObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            staminaObject.transform.parent = this.infoBlock.transform;
            staminaObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat staminaStat = staminaObject.GetComponent<MenuPaintStat>();
            staminaStat.icon.SetSprite("staminaicon");
            staminaStat.icon.color = new Color(1f, 0.7019f, 0f, 1f);
            string staminaColor = (camo.stamina > 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            // Stamina has no percent flag, so its value is shown without a percent sign.
            staminaStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("MENU_STAMINA_LABEL")) + " " + staminaColor + camo.stamina.ToString();
            staminaStat.textMesh.maxChars = staminaStat.textMesh.text.Length;
            staminaStat.textMesh.Commit();
            offsetX += staminaStat.icon.GetBounds().size.x + iconSpacing + staminaStat.textMesh.GetEstimatedMeshBoundsForString(staminaStat.textMesh.text).size.x + statSpacing;
        }
        // The respawn row hides its icon but still adds the icon's bounds to offsetX like the
        // others.
        if (camo.special == "RESPAWN")
        {
            GameObject respawnObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            respawnObject.transform.parent = this.infoBlock.transform;
            respawnObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat respawnStat = respawnObject.GetComponent<MenuPaintStat>();
            respawnStat.icon.gameObject.SetActive(false);
            respawnStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("MASK_PAINT_4"));
            respawnStat.textMesh.maxChars = respawnStat.textMesh.text.Length;
            respawnStat.textMesh.Commit();
            offsetX += respawnStat.icon.GetBounds().size.x + iconSpacing + respawnStat.textMesh.GetEstimatedMeshBoundsForString(respawnStat.textMesh.text).size.x + statSpacing;
        }
        // The colour test is >= 0, but this block only runs for non-zero values, so zero never
        // reaches it.
        if (camo.maxParamPercent != 0)
        {
            GameObject allParamsObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            allParamsObject.transform.parent = this.infoBlock.transform;
            allParamsObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat allParamsStat = allParamsObject.GetComponent<MenuPaintStat>();
            allParamsStat.icon.gameObject.SetActive(false);
            string allParamsColor = (camo.maxParamPercent >= 0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            allParamsStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("ALL_PARAMETERS_LABEL")) + " " + allParamsColor + camo.maxParamPercent + "%";
            allParamsStat.textMesh.maxChars = allParamsStat.textMesh.text.Length;
            allParamsStat.textMesh.Commit();
            offsetX += allParamsStat.icon.GetBounds().size.x + iconSpacing + allParamsStat.textMesh.GetEstimatedMeshBoundsForString(allParamsStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.damage != 0.0)
        {
            GameObject damageObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            damageObject.transform.parent = this.infoBlock.transform;
            damageObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat damageStat = damageObject.GetComponent<MenuPaintStat>();
            damageStat.icon.SetSprite("IconSpread");
            string damageColor = (camo.damage > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            damageStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_DAMAGE")) + " " + damageColor + camo.damage.ToString() + ((!camo.damagePercent) ? string.Empty : "%");
            damageStat.textMesh.maxChars = damageStat.textMesh.text.Length;
            damageStat.textMesh.Commit();
            offsetX += damageStat.icon.GetBounds().size.x + iconSpacing + damageStat.textMesh.GetEstimatedMeshBoundsForString(damageStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.speed != 0.0)
        {
            GameObject speedObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            speedObject.transform.parent = this.infoBlock.transform;
            speedObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat speedStat = speedObject.GetComponent<MenuPaintStat>();
            speedStat.icon.SetSprite("IconSpeed");
            string speedColor = (camo.speed > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            speedStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_SPEED")) + " " + speedColor + camo.speed.ToString() + ((!camo.speedPercent) ? string.Empty : "%");
            speedStat.textMesh.maxChars = speedStat.textMesh.text.Length;
            speedStat.textMesh.Commit();
            offsetX += speedStat.icon.GetBounds().size.x + iconSpacing + speedStat.textMesh.GetEstimatedMeshBoundsForString(speedStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.zoom != 0.0)
        {
            GameObject zoomObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            zoomObject.transform.parent = this.infoBlock.transform;
            zoomObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat zoomStat = zoomObject.GetComponent<MenuPaintStat>();
            zoomStat.icon.SetSprite("IconZoom");
            string zoomColor = (camo.zoom > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            zoomStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_ZOOM")) + " " + zoomColor + camo.zoom.ToString() + ((!camo.zoomPercent) ? string.Empty : "%");
            zoomStat.textMesh.maxChars = zoomStat.textMesh.text.Length;
            zoomStat.textMesh.Commit();
            offsetX += zoomStat.icon.GetBounds().size.x + iconSpacing + zoomStat.textMesh.GetEstimatedMeshBoundsForString(zoomStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.stability != 0.0)
        {
            GameObject stabilityObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            stabilityObject.transform.parent = this.infoBlock.transform;
            stabilityObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat stabilityStat = stabilityObject.GetComponent<MenuPaintStat>();
            stabilityStat.icon.SetSprite("IconStability");
            string stabilityColor = (camo.stability > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            stabilityStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_STABILITY")) + " " + stabilityColor + camo.stability.ToString() + ((!camo.stabilityPercent) ? string.Empty : "%");
            stabilityStat.textMesh.maxChars = stabilityStat.textMesh.text.Length;
            stabilityStat.textMesh.Commit();
            offsetX += stabilityStat.icon.GetBounds().size.x + iconSpacing + stabilityStat.textMesh.GetEstimatedMeshBoundsForString(stabilityStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.amount != 0.0)
        {
            GameObject amountObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            amountObject.transform.parent = this.infoBlock.transform;
            amountObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat amountStat = amountObject.GetComponent<MenuPaintStat>();
            amountStat.icon.SetSprite("IconAmount");
            string amountColor = (camo.amount > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            amountStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_AMOUNT")) + " " + amountColor + camo.amount.ToString() + ((!camo.amountPercent) ? string.Empty : "%");
            amountStat.textMesh.maxChars = amountStat.textMesh.text.Length;
            amountStat.textMesh.Commit();
            offsetX += amountStat.icon.GetBounds().size.x + iconSpacing + amountStat.textMesh.GetEstimatedMeshBoundsForString(amountStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.armor != 0.0)
        {
            GameObject armorObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            armorObject.transform.parent = this.infoBlock.transform;
            armorObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat armorStat = armorObject.GetComponent<MenuPaintStat>();
            armorStat.icon.SetSprite("armor");
            string armorColor = (camo.armor > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            armorStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("HELMET_ARMOR")) + " " + armorColor + camo.armor.ToString() + "%";
            armorStat.textMesh.maxChars = armorStat.textMesh.text.Length;
            armorStat.textMesh.Commit();
            offsetX += armorStat.icon.GetBounds().size.x + iconSpacing + armorStat.textMesh.GetEstimatedMeshBoundsForString(armorStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.camouflage != 0.0)
        {
            GameObject camouflageObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            camouflageObject.transform.parent = this.infoBlock.transform;
            camouflageObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat camouflageStat = camouflageObject.GetComponent<MenuPaintStat>();
            camouflageStat.icon.SetSprite("camo");
            string camouflageColor = (camo.camouflage > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            camouflageStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("HELMET_CAMOUFLAGE")) + " " + camouflageColor + camo.camouflage.ToString() + "%";
            camouflageStat.textMesh.maxChars = camouflageStat.textMesh.text.Length;
            camouflageStat.textMesh.Commit();
            offsetX += camouflageStat.icon.GetBounds().size.x + iconSpacing + camouflageStat.textMesh.GetEstimatedMeshBoundsForString(camouflageStat.textMesh.text).size.x + statSpacing;
        }
        if (camo.battery != 0.0)
        {
            GameObject batteryObject = UnityEngine.Object.Instantiate(this.paintStatPrefab) as GameObject;
            batteryObject.transform.parent = this.infoBlock.transform;
            batteryObject.transform.localPosition = new Vector3(offsetX, 0f, 0f);
            MenuPaintStat batteryStat = batteryObject.GetComponent<MenuPaintStat>();
            batteryStat.icon.SetSprite("battery");
            string batteryColor = (camo.battery > 0.0) ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            batteryStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("HELMET_BATTERY")) + " " + batteryColor + camo.battery.ToString() + "%";
            batteryStat.textMesh.maxChars = batteryStat.textMesh.text.Length;
            batteryStat.textMesh.Commit();
            offsetX += batteryStat.icon.GetBounds().size.x + iconSpacing + batteryStat.textMesh.GetEstimatedMeshBoundsForString(batteryStat.textMesh.text).size.x + statSpacing;
        }
        // Centres the row and shifts it right by 33: offsetX 600 gives -267. maxWidth is twice the
        // buttons' x minus 380; with buttons at 700 it is 640, so 600 is not shifted further.
        float blockX = offsetX / 2f * -1f + 33f;
        float maxWidth = (this.buttons.transform.localPosition.x - 380f) * 2f;
        // A row wider than maxWidth moves left by half the excess plus 30: offsetX 800 gives -367,
        // then -367 - (80 + 30) = -477.
        if (offsetX > maxWidth)
        {
            blockX -= (offsetX - maxWidth) / 2f + 30f;
        }
        // The left edge is clamped to 50 past the mirrored button position: buttons at 700 cap it
        // at -750.
        if (blockX < -(this.buttons.transform.localPosition.x + 50f))
        {
            blockX = -(this.buttons.transform.localPosition.x + 50f);
        }
        this.infoBlock.localPosition = new Vector3(blockX, this.infoBlock.localPosition.y, this.infoBlock.localPosition.z);
    }

    /// <summary>
    /// Unity calls Update every frame, so the screen name is passed to GA.LogScreen on every frame
    /// the menu is active.
    /// </summary>
    private void Update()
    {
        GA.LogScreen("Helmet Camouflage");
    }

    /// <summary>
    /// The parameter names come from weapon stats, but callers pass helmet armor, seekpower,
    /// camouflage, battery and frequency in that order, so stats.damage shows armor and so on. For
    /// each widget current is set first; applyPermament then makes it the baseline, and applyEasy
    /// only ever sets apply to true, never clearing it.
    /// </summary>
    private void SetStats(double damage, double speed, double zoom, double stability, double amount, bool applyPermament, bool applyEasy)
    {
        this.stats.damage.GetComponent<MenuUpgradeStat>().current = (float)damage;
        if (applyPermament)
        {
            this.stats.damage.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            this.stats.damage.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
        this.stats.speed.GetComponent<MenuUpgradeStat>().current = (float)speed;
        if (applyPermament)
        {
            this.stats.speed.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            this.stats.speed.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
        this.stats.zoom.GetComponent<MenuUpgradeStat>().current = (float)zoom;
        if (applyPermament)
        {
            this.stats.zoom.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            this.stats.zoom.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
        this.stats.stability.GetComponent<MenuUpgradeStat>().current = (float)stability;
        if (applyPermament)
        {
            this.stats.stability.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            this.stats.stability.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
        this.stats.amount.GetComponent<MenuUpgradeStat>().current = (float)amount;
        if (applyPermament)
        {
            this.stats.amount.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            this.stats.amount.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
    }
}
