/*
 * Drives an upgrade screen that works either on the active weapon or on the active helmet, as
 * chosen by `item`; every handler branches on that field and leaves the other branch's state
 * untouched. OnEnable subscribes to the server's upgrade-kit events and calls Refresh, which
 * stores the active weapon or helmet, shows its current stats and asks the loaded-model components
 * to display it. Picking a part in the bottom navigator calls OnItemSelected, which resolves a
 * stage and a button for that part. Moving along the stages calls OnStageChange. Both start the
 * SetChangedStats coroutine, which rebuilds previewed attributes from the stored item, part and
 * stage and passes them to SetStats for the five stat widgets.
 */
using UnityEngine;
using System.Collections;
using static SniperArena;

public class MenuUpgrade : MonoBehaviour
{
    /// <summary>
    /// Selects weapon mode or helmet mode; only branches comparing against Items.weapon or
    /// Items.helmet do anything, so any other value leaves most handlers doing nothing.
    /// </summary>
    public Items                item;
    //---------
    public MenuArmoryButtons2   smartButtons;
    public MenuUpgradeButtons   buttons;
    public MenuUpgradeStages    stages;
    public MenuUpgradeStats     stats;
    public BottomScroll         partNavigator;
    //---------
    public GameObject           loader;
    public MenuWeaponLights     lights;
    public Transform            model;
    public LoadingBundle        loadingbundle;
    public LoadingBundle        loadingweaponcamobundle;
    public MenuHelmetsLoaded    helmetsLoaded;
    public MenuWeaponLoaded     weaponsLoaded;
    public tk2dTextMesh         description;
    public GameObject           camoblock;
    public GameObject           modelblock;
    //---------
    private Weapon              weapon;
    private WeaponPart          part;
    private WeaponPartStage     currentStage;
    //---------
    private Helmet              helmet;
    private HelmetPart          helmetpart;
    private HelmetPartStage     helmetcurrentStage;

    /// <summary>
    /// Expose the selected part and stage to other components; they return null until a part has
    /// been selected.
    /// </summary>
    public WeaponPartStage      GetCurrentStage     () { return currentStage; }
    public HelmetPartStage      GetCurrentStageForHelmet() { return helmetcurrentStage; }
    public WeaponPart           GetPart             () { return part; }
    public HelmetPart           GetPartForHelmet    () { return helmetpart; }

	/// <summary>
	/// Runs when the server reports a rifle upgrade kit installed. The dialog message key is built
	/// from the newly active weapon's name.
	/// </summary>
	void OnSmartRifleUpgradeOk ()
    {
        var dlg = DialogCamera.Instance.CreateDailog<MessageGirl03Dialog>();
        dlg.SetHeader(Localization.GetTranslationForWordIndex(string.Empty));
        dlg.SetMessage(Localization.GetTranslationForWordIndex("UPGRADE_KIT_INSTALLED_" + Weapons.GetActiveWeapon().name));
        dlg.SetOkButton("UPGRADE_KIT_INSTALLED_BTN");
        dlg.Show();

        // Turning the parent MenuElements object off and on makes Unity call OnDisable and then
        // OnEnable on this component, so Refresh runs again and shows the weapon that is now
        // active.
        var go = GetComponentInParent<MenuElements>().gameObject;
		go.SetActive(false);
		go.SetActive(true);
	}
	
	/// <summary>
	/// Helmet version of the handler above, keyed by the active helmet's name and ending with the
	/// same parent off/on toggle.
	/// </summary>
	void OnSmartHelmetUpgradeOk ()
    {
        var dlg = DialogCamera.Instance.CreateDailog<MessageGirl03Dialog>();
        dlg.SetHeader(Localization.GetTranslationForWordIndex(string.Empty));
        dlg.SetMessage(Localization.GetTranslationForWordIndex("UPGRADE_KIT_INSTALLED_" + Helmets.GetActiveHelmet().name));
        dlg.SetOkButton("UPGRADE_KIT_INSTALLED_BTN");
        dlg.Show();

        var go = GetComponentInParent<MenuElements>().gameObject;
		go.SetActive(false);
		go.SetActive(true);	
	}
	
	/// <summary>
	/// Unsubscribes from the same server events that OnEnable subscribes to, so each enable adds
	/// only one handler of each kind.
	/// </summary>
	void OnDisable ()
	{
		SocketServerLink.GetServer().OnSmartRifleUpgradeOk	-= OnSmartRifleUpgradeOk;
        SocketServerLink.GetServer().OnSmartHelmetUpgradeOk -= OnSmartHelmetUpgradeOk;
    }

	/// <summary>
	/// Refresh runs on every enable, which is also how the off/on toggle in the server handlers
	/// brings the screen up to date.
	/// </summary>
	void OnEnable ()
	{
		SocketServerLink.GetServer().OnSmartRifleUpgradeOk	+= OnSmartRifleUpgradeOk;
		SocketServerLink.GetServer().OnSmartHelmetUpgradeOk	+= OnSmartHelmetUpgradeOk;
		Refresh();
	}

    /// <summary>
    /// Loads the active item and shows its stored attributes as the permanent baseline
    /// (applyPermament true), then asks the matching model component to switch to it.
    /// </summary>
    void Refresh ()
    {
        if (item == Items.weapon)
        {
            weapon = Weapons.GetActiveWeapon();
        }

        if (item == Items.helmet)
        {
            helmet = Helmets.GetActiveHelmet();
        }

        if (smartButtons != null)
        {
            // The armory menu behind the smart buttons is told which kind of item it works with
            // before the target is chosen below.
            smartButtons.menuArmory.item	= item;

            if (item == Items.weapon)
            {
                smartButtons.gameObject.SetActive(weapon.IsUpgradable);

                if (weapon.IsUpgradable)
                {
                    // The smart buttons target the item named by the current item's upgradable
                    // type, not the current item itself.
                    smartButtons.menuArmory.weapon	= Weapons.GetWeaponViaType(weapon.upgradable);
                    smartButtons.PrepareWeapon();
                }
            }

            if (item == Items.helmet)
            {
                smartButtons.gameObject.SetActive(helmet.IsUpgradable);

                if (helmet.IsUpgradable)
                {
                    smartButtons.menuArmory.helmet	= Helmets.GetHelmetViaType(helmet.upgradable);
                    smartButtons.PrepareHelmet();
                }
            }
        }

        // Resets the bottom part selector and unlocks it; selecting a part there calls
        // OnItemSelected through the OnPoseChange handler added in Start.
        partNavigator.Init(true);
        partNavigator.UnLockScroll();

        if (item == Items.weapon)
        {
            SetStats(weapon.attributes.damage,
                    weapon.attributes.speed,
                    weapon.attributes.zoom,
                    weapon.attributes.stability,
                    weapon.attributes.amount,
                    weapon.attributesMax.damage,
                    weapon.attributesMax.speed,
                    weapon.attributesMax.zoom,
                    weapon.attributesMax.stability,
                    weapon.attributesMax.amount,
                    weapon.type,
                    weapon.handling_type,
                    true,
                    false);

            weaponsLoaded.SwitchWeapon(weapon.type, weapon.camo_type);
        }

        if (item == Items.helmet)
        {
            // Helmet attributes fill the five weapon-named stat slots in order: armor into damage,
            // seekpower into speed, camouflage into zoom, battery into stability and frequency
            // into amount. The two zeros make SetStats look up the handling tuning for type 0,
            // variant 0.
            SetStats(helmet.attributes.armor,
                    helmet.attributes.seekpower,
                    helmet.attributes.camouflage,
                    helmet.attributes.battery,
                    helmet.attributes.frequency,
                    helmet.attributesMax.armor,
                    helmet.attributesMax.seekpower,
                    helmet.attributesMax.camouflage,
                    helmet.attributesMax.battery,
                    helmet.attributesMax.frequency,
                    0,
                    0,
                    true,
                    false);

            // The helmet is shown with its upgrade level and its aero and camo variants.
            helmetsLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet), helmet.aero_type, helmet.camo_type);
        }
    }

    /// <summary>
    /// Puts the camouflage texture on the loaded weapon model. The camo entry for the weapon's
    /// camo_type gives a tuningType, the camouflage for that tuningType gives a name, and the first
    /// bundle texture whose name contains that name is used.
    /// </summary>
    void SetupWeaponCamo(GameObject wmodel)
    {
        // выбираю скин
        Texture textur = new Texture();
        var bOp = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
        var camo = Tunings.GetCamouflage(weapon.type, weapon.camo_type);
        var tu = Tunings.GetCamouflage(weapon.type, camo.tuningType);
        
        // If no texture name matches, textur stays as the new Texture created above.
        foreach(Texture2D tex2d in bOp.tex2D)
        {
            if (tex2d.name.Contains(tu.name))
            {
                textur = tex2d;
                break;
            }
        }

        // перебираю элементы
        foreach (Transform textured in wmodel.transform)
        {
            // если рендер пустой - не надо устанавливать материал
            if (textured.GetComponent<Renderer>().material != null)
            {
                // Only the model's direct children are retextured; deeper descendants are left as
                // they are.
                textured.GetComponent<Renderer>().material.SetTexture("_MainTex", textur);
            }
        }
    }
    
    /// <summary>
    /// Called when a weapon model has loaded: places it under the display root, sets the texture
    /// and lighting, corrects position and size, and only then activates it, so it first appears
    /// already placed.
    /// </summary>
    public void OnLoadedWeapon(int weaponType, GameObject w)
    {
        w.transform.parent = model.transform;
        // With a nonzero camo_type but an empty texture list, neither camo nor light setup runs.
        if (weapon.camo_type != 0)
        {
            var camos = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
            if (camos.tex2D.Count > 0)
            {
                SetupWeaponCamo(w); 
                lights.SetLightsOne();
            }
        }
        else
        {
            // No camo: the lights are chosen for the weapon type instead of the single-light setup
            // used for camo.
            lights.SetLightsForWeapon(weaponType);
        }
        model.GetComponent<MenuArmoryPosCorrection>().CorrectPosition(weaponType, w);
        model.GetComponent<MenuArmorySizeCorrection>().CorrectSize(weaponType, w);
        w.SetActive(true);
    }

    /// <summary>
    /// Ignores both arguments and rebuilds the helmet from the stored helmet field, the same call
    /// Refresh makes.
    /// </summary>
    public void OnLoadedHelmet(int helmetType, GameObject h)
    {
        helmetsLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet), helmet.aero_type, helmet.camo_type);
    }

    /// <summary>
    /// Clears Unity's asset bundle cache and reloads the screen, so the next load has to download
    /// again.
    /// </summary>
    void OnDownloadError ()
    {
        Caching.CleanCache();
        Refresh();
    }

	void Awake ()
    {
    }

    /// <summary>
    /// These subscriptions are made once for the object's lifetime, unlike the server events, which
    /// follow enable and disable.
    /// </summary>
    void Start () 
    {
        partNavigator.OnPoseChange += OnItemSelected;
        stages.OnStageChange += OnStageChange;

        if (item == Items.weapon)
        {
            // The weapon load event comes from the MenuWeaponLoaded component on the model root.
            model.GetComponent<MenuWeaponLoaded>().OnLoaded += OnLoadedWeapon;
        }

        if (item == Items.helmet)
        {
            helmetsLoaded.OnLoaded += OnLoadedHelmet;
        }

        loadingbundle.OnDownloadError += OnDownloadError;
	}

    /// <summary>
    /// Handles a move to stage stge of the selected part. It shows one button from the stage's
    /// owned, delivered and active flags: owned and delivered but not active gives install, none of
    /// the three gives upgrade, owned but not delivered or active gives delivery, and every other
    /// mix (any active stage, or delivered without owned) gives installed.
    /// </summary>
    void OnStageChange(int stge)
    {
        if (item == Items.weapon)
        {
            // Requires a part to have been chosen in OnItemSelected first.
            currentStage    = Weapons.GetStageInPart(part, stge);

            if (currentStage.purchasingOptions.owned && currentStage.purchasingOptions.delivered && !currentStage.purchasingOptions.active)
            {
                buttons.ShowButton(buttons.install);
            }
            else if (!currentStage.purchasingOptions.active && !currentStage.purchasingOptions.owned && !currentStage.purchasingOptions.delivered)
            {
                buttons.ShowButton(buttons.upgrade);
            }
            else if (!currentStage.purchasingOptions.active && currentStage.purchasingOptions.owned && !currentStage.purchasingOptions.delivered)
            {
                buttons.ShowButton(buttons.delivery);
            }
            else
            {
                buttons.ShowButton(buttons.installed);
            }

            // The description key ends with the part enum's name (the "g" format) and the stage
            // number, for example part barrel at stage 3 gives a key ending "barrel_3".
            description.text = Localization.GetTranslationForWord(Localization.GetWord("UPGRADE_TRAC300_" + part.part.ToString("g") + "_" + currentStage.stage.ToString()));
        }

        if (item == Items.helmet)
        {
            helmetcurrentStage    = Helmets.GetStageInPart(helmetpart, stge);

            if (helmetcurrentStage.purchasingOptions.owned && helmetcurrentStage.purchasingOptions.delivered && !helmetcurrentStage.purchasingOptions.active)
            {
                buttons.ShowButton(buttons.install);
            }
            else if (!helmetcurrentStage.purchasingOptions.active && !helmetcurrentStage.purchasingOptions.owned && !helmetcurrentStage.purchasingOptions.delivered)
            {
                buttons.ShowButton(buttons.upgrade);
            }
            else if (!helmetcurrentStage.purchasingOptions.active && helmetcurrentStage.purchasingOptions.owned && !helmetcurrentStage.purchasingOptions.delivered)
            {
                buttons.ShowButton(buttons.delivery);
            }
            else
            {
                buttons.ShowButton(buttons.installed);
            }

            description.text = Localization.GetTranslationForWord(Localization.GetWord("UPGRADE_HELMET_TYPE_6_" + helmetpart.part.ToString("g") + "_" + helmetcurrentStage.stage.ToString()));
        }

        // The stat preview waits one frame (see SetChangedStats); the click sound plays at once.
        StartCoroutine("SetChangedStats");
        Sounds.gameMenu.PlaySound("click_button");
    }

    /// <summary>
    /// Handles a part picked in the bottom navigator: obj is the chosen button, which carries the
    /// part type. It chooses the starting stage and button, limits how far the stage selector may
    /// go and starts a stats preview.
    /// </summary>
    void OnItemSelected(Transform obj)
    {
        if (item == Items.weapon)
        {
            // Only model children whose name, with "(Clone)" and "_1" removed, contains the
            // weapon's name stay visible; for example "Rifle_1(Clone)" becomes "Rifle".
            foreach (Transform w in model) 
            {
                if (w.name.Replace("(Clone)", string.Empty).Replace("_1", string.Empty).Contains(weapon.name))
                {
                    w.gameObject.SetActive(true);
                }
                else
                {
                    w.gameObject.SetActive(false);
                }
            }

            var menuUpdWeaponButton = obj.GetComponent<MenuUpdWeaponButton>();
            part            = Weapons.GetPart(weapon, menuUpdWeaponButton.weaponPart);

            // Lookups run in a fixed order, and the first one that returns a stage decides the
            // button: install, then delivery, then buy, and last the already active stage, which
            // gives installed.
            currentStage    = Weapons.GetStageInPartForInstall(part);

            if (currentStage == null)
            {
                currentStage    = Weapons.GetStageInPartForDelivery(part);
                if (currentStage == null)
                {
                    currentStage    = Weapons.GetStageInPartForBuy(part);

                    if (currentStage == null)
                    {
                        currentStage    = Weapons.GetActiveStageInPart(part);
                        if (currentStage == null)
                        {
                            Debug.LogError("I had to find a stage, but it never happened. DB is broken!");
                        }
                        else
                        {
                            buttons.ShowButton(buttons.installed);
                        }
                    }
                    else
                    {
                        // A buyable stage that needs a cup shows requiredCup with that cup's index
                        // when the user's cups entry at that index is 0; with cup_required 0 it
                        // shows upgrade.
                        if (currentStage.cup_required > 0 && SAUser.cups[currentStage.cup_required] == 0)
                        {
                            buttons.ShowButton(buttons.requiredCup, currentStage.cup_required);
                        }
                        else
                        {
                            buttons.ShowButton(buttons.upgrade);
                        }
                    }
                }
                else
                {
                    buttons.ShowButton(buttons.delivery);
                }
            }
            else
            {
                buttons.ShowButton(buttons.install);
            }
                    
            description.text = Localization.GetTranslationForWord(Localization.GetWord("UPGRADE_TRAC300_" + part.part.ToString("g") + "_" + currentStage.stage.ToString()));

            // Sets the highest stage the selector may reach. Only a delivered, active stage that
            // is not the part's last one allows one step further, for example active stage 2 of 4
            // gives maxStage 3; in every other case the selector stops at the current stage.
            if (currentStage.purchasingOptions.delivered)
            {
                if (currentStage.purchasingOptions.active)
                {
                    var lastStage = Weapons.GetLastStageInPart(part);
                    if (currentStage.stage != lastStage.stage)
                    {
                        stages.maxStage = currentStage.stage + 1;
                    }
                    else
                    {
                        stages.maxStage = currentStage.stage;
                    }
                }
                else
                {
                    stages.maxStage = currentStage.stage;
                }
            }
            else
            {
                stages.maxStage = currentStage.stage;
            }
            // The second argument is false; the stats preview is started separately at the end of
            // this method.
            stages.SetStage(currentStage.stage, false);
        }

        if (item == Items.helmet)
        {
            // The local refers to the same object as the field.
            var helmetsLoaded = this.helmetsLoaded;
            // When the helmet has a bundle model and the displayed helmet's name, with "(Clone)"
            // and "__1" removed, contains the helmet's name, the storage slot for this helmet type
            // is replaced with the bundle model and the helmet is switched again. The check is
            // repeated for each non-null entry of the storage, and stops if nothing is displayed.
            if (helmet.bundleOptions.model != null)
            {
                foreach (var hel in helmetsLoaded.helmetcontroller.HelmetStorage)
                {
                    if (helmetsLoaded.helmetcontroller.currentHelmet == null)
                    {
                        break;
                    }

                    if (hel == null)
                    {
                        continue;
                    }

                    if (helmetsLoaded.helmetcontroller.currentHelmet.name.Replace("(Clone)", string.Empty).Replace("__1", string.Empty).Contains(helmet.name))
                    {
                        helmetsLoaded.helmetcontroller.HelmetStorage[helmet.type] = helmet.bundleOptions.model;
                        helmetsLoaded.helmetcontroller.SwitchHelmet(helmet.type, Helmets.GetUpgradeLevel(helmet), helmet.aero_type, helmet.camo_type);
                    }
                }
            }

            var menuUpdHelmetButton = obj.GetComponent<MenuUpdHelmetButton>();
            helmetpart	= Helmets.GetPart(helmet, menuUpdHelmetButton.helmetPart);

            // Armor, battery, special and secretiveness each play their own sound; any other part
            // type plays none.
            if (menuUpdHelmetButton.helmetPart == HelmetPart.HelmetPartType.armor)
            {
                Sounds.menu.PlaySound("upgrade_helmet");
            }

            if (menuUpdHelmetButton.helmetPart == HelmetPart.HelmetPartType.battery)
            {
                Sounds.menu.PlaySound("upgrade_battery");
            }

            if (menuUpdHelmetButton.helmetPart == HelmetPart.HelmetPartType.special)
            {
                Sounds.menu.PlaySound("upgrade_vision");
            }

            if (menuUpdHelmetButton.helmetPart == HelmetPart.HelmetPartType.secretiveness)
            {
                Sounds.menu.PlaySound("upgrade_foil");
            }

            // The same lookup order and button choice as the weapon branch, using the helmet
            // tables.
            helmetcurrentStage  = Helmets.GetStageInPartForInstall(helmetpart);

            if (helmetcurrentStage == null)
            {
                helmetcurrentStage  = Helmets.GetStageInPartForDelivery(helmetpart);
                if (helmetcurrentStage == null)
                {
                    helmetcurrentStage  = Helmets.GetStageInPartForBuy(helmetpart);

                    if (helmetcurrentStage == null)
                    {
                        helmetcurrentStage  = Helmets.GetActiveStageInPart(helmetpart);
                        if (helmetcurrentStage == null)
                        {
                            Debug.LogError("I had to find a stage, but it never happened. DB is broken!");
                        }
                        else
                        {
                            buttons.ShowButton(buttons.installed);
                        }
                    }
                    else
                    {
                        if (helmetcurrentStage.cup_required > 0 && SAUser.cups[helmetcurrentStage.cup_required] == 0)
                        {
                            buttons.ShowButton(buttons.requiredCup, helmetcurrentStage.cup_required);
                        }
                        else
                        {
                            buttons.ShowButton(buttons.upgrade);
                        }
                    }
                }
                else
                {
                    buttons.ShowButton(buttons.delivery);
                }
            }
            else
            {
                buttons.ShowButton(buttons.install);
            }
                    
            description.text = Localization.GetTranslationForWord(Localization.GetWord("UPGRADE_HELMET_TYPE_6_" + helmetpart.part.ToString("g") + "_" + helmetcurrentStage.stage.ToString()));
        
            // The same maxStage rule as the weapon branch: one stage past the current one only
            // when it is delivered, active and not the last.
            if (helmetcurrentStage.purchasingOptions.delivered)
            {
                if (helmetcurrentStage.purchasingOptions.active)
                {
                    var lastStage = Helmets.GetLastStageInPart(helmetpart);
                    if (helmetcurrentStage.stage != lastStage.stage)
                    {
                        stages.maxStage = helmetcurrentStage.stage + 1;
                    }
                    else
                    {
                        stages.maxStage = helmetcurrentStage.stage;
                    }
                }
                else
                {
                    stages.maxStage = helmetcurrentStage.stage;
                }
            }
            else
            {
                stages.maxStage = helmetcurrentStage.stage;
            }
            stages.SetStage(helmetcurrentStage.stage, false);
        }
        // Runs for both kinds of item; with any other item value the coroutine does nothing and
        // stops.
        StartCoroutine("SetChangedStats");
    }

    /// <summary>
    /// Builds the previewed attributes. It starts from the base attributes and adds, for each part
    /// that has an active stage, every stage from the first up to and including the active one. It
    /// then moves the selected part's total from its active stage to the selected stage, applies
    /// any tunings with uses left, and shows the result without changing the permanent baseline.
    /// </summary>
    IEnumerator SetChangedStats()
    {
        // Yielding 0 resumes on the next frame, so the values read below are the ones the fields
        // hold one frame after the call.
        yield return 0;

        if (item == Items.weapon)
        {
            WeaponAttributes atr = new WeaponAttributes();
            atr = weapon.baseAttributes;

            // Part i is looked up by position, so the parts array must hold at least one entry per
            // part enum value. A part with no active stage adds nothing.
            for (int i = 0; i < System.Enum.GetNames(typeof(WeaponPart.WeaponPartType)).Length; ++i)
            {
                for (int j = 0; j < weapon.parts[i].stages.Length; ++j)
                {
                    if (Weapons.GetActiveStageInPart(weapon.parts[i]) == null)
                    {
                        break;
                    }

                    atr.Add(weapon.parts[i].stages[j].attributes);
                    if (weapon.parts[i].stages[j].purchasingOptions.active)
                    {
                        break;
                    }
                }
            }

            // An active selected stage is already counted above. Otherwise, with no active stage
            // only the selected stage's own attributes are added. Moving up adds stages indexed
            // from the active stage number to the selected one minus one; for example active 1 and
            // selected 3 add thisStages[1] and thisStages[2]. Moving down subtracts the entries
            // from the selected stage number to the active one minus one.
            if (!currentStage.purchasingOptions.active)
            {
                var thisActive = Weapons.GetActiveStageInPart(part);
                var thisStages = Weapons.GetStagesForPart(part);

                if (thisActive == null)
                {
                    atr.Add(currentStage.attributes);
                }
                else if (currentStage.stage > thisActive.stage)
                {
                    for (int i = thisActive.stage; i < currentStage.stage; ++i)
                    {
                        atr.Add(thisStages[i].attributes);
                    }
                }
                else
                {
                    for (int i = currentStage.stage; i < thisActive.stage; ++i)
                    {
                        atr.Sub(thisStages[i].attributes);
                    }
                }
            }

            // Camo and handling tunings count only while the item has one chosen (type not 0) and
            // uses remain.
            if (weapon.camo_type != 0 && weapon.camo_leftuses > 0)
            {
                var camo = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
                atr.ApplyTuning(camo);
            }

            if (weapon.handling_type != 0 && weapon.handling_leftuses > 0)
            {
                var camo = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon.type, weapon.handling_type);
                atr.ApplyTuning(camo);
            }

            SetStats(atr.damage,
                     atr.speed,
                     atr.zoom,
                     atr.stability,
                     atr.amount,
                     weapon.attributesMax.damage,
                     weapon.attributesMax.speed,
                     weapon.attributesMax.zoom,
                     weapon.attributesMax.stability,
                     weapon.attributesMax.amount,
                     weapon.type,
                     weapon.handling_type,
                     false,
                     false);
        }

        // Same procedure for helmets; the camo and aero tunings take the place of camo and
        // handling.
        if (item == Items.helmet)
        {
            HelmetAttributes atr = new HelmetAttributes();
            atr = helmet.baseAttributes;

            for (int i = 0; i < System.Enum.GetNames(typeof(HelmetPart.HelmetPartType)).Length; ++i)
            {
                for (int j = 0; j < helmet.parts[i].stages.Length; ++j)
                {
                    if (Helmets.GetActiveStageInPart(helmet.parts[i]) == null)
                    {
                        break;
                    }

                    atr.Add(helmet.parts[i].stages[j].attributes);
                    if (helmet.parts[i].stages[j].purchasingOptions.active)
                    {
                        break;
                    }
                }
            }

            if (!helmetcurrentStage.purchasingOptions.active)
            {
                var thisActive = Helmets.GetActiveStageInPart(helmetpart);
                var thisStages = Helmets.GetStagesForPart(helmetpart);

                if (thisActive == null)
                {
                    atr.Add(helmetcurrentStage.attributes);
                }
                else if (helmetcurrentStage.stage > thisActive.stage)
                {
                    for (int i = thisActive.stage; i < helmetcurrentStage.stage; ++i)
                    {
                        atr.Add(thisStages[i].attributes);
                    }
                }
                else
                {
                    for (int i = helmetcurrentStage.stage; i < thisActive.stage; ++i)
                    {
                        atr.Sub(thisStages[i].attributes);
                    }
                }
            }

            if (helmet.camo_type != 0 && helmet.camo_leftuses > 0)
            {
                var camo = Tunings.GetTuning(Tunings.TuningGroups.HelmetCamo, helmet.type, helmet.camo_type);
                atr.ApplyTuning(camo);
            }

            if (helmet.aero_type != 0 && helmet.aero_leftuses > 0)
            {
                var camo = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, helmet.type, helmet.aero_type);
                atr.ApplyTuning(camo);
            }

            SetStats(atr.armor,
                     atr.seekpower,
                     atr.camouflage,
                     atr.battery,
                     atr.frequency,
                     helmet.attributesMax.armor,
                     helmet.attributesMax.seekpower,
                     helmet.attributesMax.camouflage,
                     helmet.attributesMax.battery,
                     helmet.attributesMax.frequency,
                     0,
                     0,
                     false,
                     false);
        }
    }

    /// <summary>
    /// Shows the stored, not previewed, attributes and sets the apply flag on every stat widget;
    /// the permanent baseline is not reset.
    /// </summary>
    public void ApplyStats ()
    {
        if (item == Items.weapon)
        {
            SetStats(weapon.attributes.damage,
                   weapon.attributes.speed,
                   weapon.attributes.zoom,
                   weapon.attributes.stability,
                   weapon.attributes.amount,
                   weapon.attributesMax.damage,
                   weapon.attributesMax.speed,
                   weapon.attributesMax.zoom,
                   weapon.attributesMax.stability,
                   weapon.attributesMax.amount,
                   weapon.type,
                   weapon.handling_type,
                   false,
                   true);
        }
        if (item == Items.helmet)
        {
            SetStats(helmet.attributes.armor,
                     helmet.attributes.seekpower,
                     helmet.attributes.camouflage,
                     helmet.attributes.battery,
                     helmet.attributes.frequency,
                     helmet.attributesMax.armor,
                     helmet.attributesMax.seekpower,
                     helmet.attributesMax.camouflage,
                     helmet.attributesMax.battery,
                     helmet.attributesMax.frequency,
                     0,
                     0,
                     false,
                     true);
        }
    }

    /// <summary>
    /// Writes current and maximum values into the five stat widgets in a fixed order: damage,
    /// speed, zoom, stability, amount. For helmets the same slots hold the helmet's values.
    /// applyPermament then calls ApplyChangesPermanent on each widget after its values are set;
    /// applyEasy only ever sets the apply flag to true and never clears it.
    /// </summary>
    void SetStats(double damage, double speed, double zoom, double stability, double amount, double max_damage, double max_speed, double max_zoom, double max_stability, double max_amount, int weapon_type, int headshoot, bool applyPermament, bool applyEasy)
    {
        stats.damage.GetComponent<MenuUpgradeStat>().current        = (float)damage;
        stats.damage.GetComponent<MenuUpgradeStat>().max_current    = (float)max_damage;
        if (applyPermament)
        {
            stats.damage.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            stats.damage.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }

        // The damage widget's headshot value comes from the handling tuning for weapon_type and
        // variant headshoot, and is 0 when that lookup returns null.
        var handling = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon_type, headshoot);
        if (handling != null)
        {
            stats.damage.GetComponent<MenuUpgradeStat>().headshot   = handling.headshotDamagePercent;
        }
        else
        {
            stats.damage.GetComponent<MenuUpgradeStat>().headshot   = 0;
        }

        // The other four widgets follow the same order of steps as damage, without the headshot
        // value.
        stats.speed.GetComponent<MenuUpgradeStat>().current         = (float)speed;
        stats.speed.GetComponent<MenuUpgradeStat>().max_current     = (float)max_speed;
        if (applyPermament)
        {
            stats.speed.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            stats.speed.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }

        stats.zoom.GetComponent<MenuUpgradeStat>().current          = (float)zoom;
        stats.zoom.GetComponent<MenuUpgradeStat>().max_current      = (float)max_zoom;
        if (applyPermament)
        {
            stats.zoom.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            stats.zoom.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }

        stats.stability.GetComponent<MenuUpgradeStat>().current     = (float)stability;
        stats.stability.GetComponent<MenuUpgradeStat>().max_current = (float)max_stability;
        if (applyPermament)
        {
            stats.stability.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            stats.stability.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }

        stats.amount.GetComponent<MenuUpgradeStat>().current        = (float)amount;
        stats.amount.GetComponent<MenuUpgradeStat>().max_current    = (float)max_amount;        
        if (applyPermament)
        {
            stats.amount.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
        }
        if (applyEasy)
        {
            stats.amount.GetComponent<MenuUpgradeStat>().apply = applyEasy;
        }
    }
}
