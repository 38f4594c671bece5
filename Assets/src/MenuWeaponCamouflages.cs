/*
 * Drives the weapon camouflage screen: the bottom navigator lists camo buttons for the active
 * weapon, and picking one previews it on the model, fills the name label, builds a row of bonus
 * entries under infoBlock and shows the matching action button. Stat bars are fed through SetStats
 * with either the installed attributes or a preview built from the weapon's camo-free attributes
 * plus the selected camo's bonuses. selectedcamo, activeWeapon and lastselectedtransform carry the
 * current choice between the selection handler, the stat code and the download-error retry.
 * Lifecycle hooks forward to a MenuNavigatorEvents created in Awake, which Unity runs before
 * OnEnable, Start and OnDisable.
 */
using UnityEngine;

public class MenuWeaponCamouflages : MenuCamouflages 
{
	static class Item { public const SniperArena.Items Weapon = SniperArena.Items.weapon; } // the name the checks below use
    public enum AnimStatus
    {
        idle,
        hiding,
        showing
    }
	/// <summary>
	/// Multiplied by Time.deltaTime to give the SmoothDamp smooth time in Update, so a larger value
	/// makes the model slide more slowly.
	/// </summary>
	public float switchSpeed = 3f;
	
	public tk2dTextMesh namecamo;
	public MenuUpgradeStats stats;
    public LoadingBundle weaponLoadingBundle;
    public LoadingBundle camoweaponLoadingBundle;
    public GameObject loader;
    public MenuWeaponLights lights;
	public Transform model;
	public Menu3DElementInputRotate inputRotate;
    public MenuWeaponLoaded menuWeaponLoaded;

	public GameObject modelBlock;
	public GameObject camoBlock;
	public Transform infoBlock;
    public GameObject paintStatPrefab;

	/// <summary>
	/// Read every frame by Update: hiding slides the model right, showing slides it back to centre,
	/// idle leaves it still; hiding moves itself on to showing and showing to idle.
	/// </summary>
	public AnimStatus animStatus;
	/// <summary>
	/// One-slot array passed by ref to Mathf.SmoothDamp as the current velocity; both slide phases
	/// share it, so speed left over from hiding carries into showing.
	/// </summary>
	private float[] velo = new float[1];

	/// <summary>
	/// Last button passed to OnBottomItemSelect, kept so OnDownloadError can replay the same
	/// selection.
	/// </summary>
	private Transform lastselectedtransform;

	private MenuNavigatorEvents	menuNavigatorEvents;


	void Awake()
	{
		// The events helper is tied to the parent MenuElements; on ready it lets the navigator
		// jump to a newly opened item, and on hide it unloads tunings no longer in use.
		menuNavigatorEvents = new MenuNavigatorEvents(GetComponentInParent<MenuElements>());
		menuNavigatorEvents.OnMenuReady = delegate(MenuElements element)
		{
			bottomNavigator.FindNewItemAndGo();
		};
		menuNavigatorEvents.OnMenuHided = delegate(MenuElements element)
		{
			Tunings.UnloadUnusedTunings();
		};
	}

	void Start()
	{
		// Navigator pose changes are the only route into OnBottomItemSelect in this class, so camo
		// selection depends on this subscription.
		bottomNavigator.OnPoseChange += OnBottomItemSelect;

		// The navigator starts on the installed camo, or on element 1 when camo_type is 0.
		if (item == Item.Weapon)
		{
			if (activeWeapon.camo_type != 0)
			{
				bottomNavigator.GoToCamoElement(activeWeapon.camo_type);
			}
			else
			{
				bottomNavigator.GoToCamoElement(1);
			}
		}

		if (item == Item.Weapon)
		{
			// Installed attributes are shown and committed straight away (applyPermament true,
			// applyEasy false).
			SetStats(activeWeapon.attributes.damage, activeWeapon.attributes.speed, activeWeapon.attributes.zoom, activeWeapon.attributes.stability, activeWeapon.attributes.amount, activeWeapon.type, activeWeapon.handling_type, true, false);
		}

        // Only the weapon bundle's download error is handled; it clears the cache and retries the
        // last selection.
        weaponLoadingBundle.OnDownloadError += OnDownloadError;

		menuNavigatorEvents.OnStart();
	}

    void OnDownloadError()
    {
        // Unity's Caching.CleanCache empties the asset bundle cache so the retry downloads again
        // rather than reading cached data.
        Caching.CleanCache();
        // If no button has been selected yet, lastselectedtransform is null and OnBottomItemSelect
        // returns at once.
        OnBottomItemSelect(lastselectedtransform);
    }

	void OnEnable()
	{
		// Each time the screen is shown the navigator is reinitialised and scrolling unlocked
		// before any element is selected.
		bottomNavigator.Init(true);
		bottomNavigator.UnLockScroll();
		if (item == Item.Weapon)
		{
			// The active weapon is fetched again and its attributes recalculated, so stats reflect
			// changes made on other screens.
			activeWeapon = Weapons.GetActiveWeapon();
			activeWeapon.RecaculateAttributes();

		if (item == Item.Weapon)
			{
                SetStats(activeWeapon.attributes.damage, activeWeapon.attributes.speed, activeWeapon.attributes.zoom, activeWeapon.attributes.stability, activeWeapon.attributes.amount, activeWeapon.type, activeWeapon.handling_type, true, false);
			}

			// The preview model is switched to the installed camo before the navigator moves, so
			// the model matches the weapon even if no pose change fires.
			menuWeaponLoaded.SwitchWeapon(activeWeapon.type, activeWeapon.camo_type);

			if (activeWeapon.camo_type != 0)
			{
				bottomNavigator.GoToCamoElement(activeWeapon.camo_type);
			}
			else
			{
				bottomNavigator.GoToCamoElement(1);
			}

			// Lock overlays are refreshed after activeWeapon is reassigned, since
			// LockBottomButtons looks tunings up by activeWeapon.type.
			LockBottomButtons();

			// With a camo installed, the installed button text shows the remaining battles from
			// camo_leftuses through the localised LEFT_BATTLES format.
			if (activeWeapon.camo_type != 0)
			{
				string text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), activeWeapon.camo_leftuses);
				buttons.SetButtonText(buttons.installed, text);
			}
		}

		menuNavigatorEvents.OnEnable();
	}

	/// <summary>
	/// Shows or hides the lock overlay on each navigator button: every element must carry a
	/// MenuTuningBtn, and its child named Icon must have a first child, which acts as the overlay.
	/// </summary>
	public override void LockBottomButtons()
	{
		foreach (Transform child in bottomNavigator.elements)
		{
			int targetType = child.GetComponent<MenuTuningBtn>().tuningType;
			foreach (Transform subChild in child)
			{
				// Only the first child named Icon is handled; the break below stops the search
				// once it is found, whether or not a tuning exists.
				if (subChild.name == "Icon")
				{
					Tunings.Tuning tn = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, activeWeapon.type, targetType);
					if (tn != null)
					{
						// A camo counts as locked when its requirements are not met and the server
						// grants no reward for it; a non-zero reward unlocks it regardless of
						// requirements.
						if (!tn.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.WeaponCamo, tn.tuningType) == 0)
						{
							subChild.GetChild(0).gameObject.SetActive(true);
						}
						else
						{
							subChild.GetChild(0).gameObject.SetActive(false);
						}
					}
					else
					{
						Debug.LogError("Camo not found");
					}
					break;
				}
			}
		}
	}

	void OnDisable()
	{
		menuNavigatorEvents.OnDisable();
	}

	/// <summary>
	/// Handles a navigator selection: resolves the camo from the button's tuningType, fills the
	/// name and info row, picks the action button, switches the preview model and recomputes the
	/// stat preview; it stops early on a null transform, missing button, missing weapon or unknown
	/// camo.
	/// </summary>
	void OnBottomItemSelect(Transform t)
	{
		if (t == null)
		{
			return;
		}

		// Stored before the checks below so a download-error retry replays this exact button even
		// if the selection bailed out.
		lastselectedtransform = t;
        
		if (item == Item.Weapon)
		{
            lights.SetLightsOne();

			MenuTuningBtn btn = t.GetComponent<MenuTuningBtn>();
			if (btn == null || activeWeapon == null)
			{
				return;
			}

			// selectedcamo is shared with CalculateStats, which runs only after this non-null
			// check.
			selectedcamo = Tunings.GetCamouflage(activeWeapon.type, btn.tuningType);
			if (selectedcamo == null)
			{
				return;
			}

            if (SniperArena.APP_DEBUGMODE)
			    Debug.Log("Selected camo " + selectedcamo.name + " weapon " + activeWeapon.name);
			
			// A positive server reward replaces max_uses in the battle count; for example reward 3
			// and max_uses 20 show 3, reward 0 shows 20.
			int reward = ServerData.GetTuningReward(selectedcamo.tuningGroup, selectedcamo.tuningType);

			namecamo.text = selectedcamo.DefaultName + " ";
			// Values above 10000 are shown as the unlimited text instead of a battle count.
			if (selectedcamo.max_uses > 10000)
			{
				namecamo.text += Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
			}
			else
			{
				namecamo.text += string.Format(Localization.GetTranslationForWord(Localization.GetWord("CAMO_FOR_BATTLES")), (reward > 0 ? reward : selectedcamo.max_uses));
			}
            
            // Old entries are removed before new ones are added, so entries from the previous camo
            // never sit beside the new ones in infoBlock.
            ClearInfoBlock();
            SetupInfoBlock(selectedcamo);

			// Same lock rule as LockBottomButtons, so the overlay and the button shown always
			// agree.
			if (!selectedcamo.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.WeaponCamo, selectedcamo.tuningType) == 0)
			{
				// Only one requirement button is shown, checked in order: a required tuning, then
				// an unowned cup, then a maxed part, otherwise the generic required button.
				if (selectedcamo.tuning_required != 0)
				{
					buttons.ShowButton(buttons.requiredTuning, null);
				}
				else if (selectedcamo.cup_required > 0 && SAUser.cups[selectedcamo.cup_required] == 0)
				{
					buttons.ShowButton(buttons.requiredCup, null, selectedcamo.cup_required);
				}
				else if (selectedcamo.maxpart_required)
				{
					buttons.ShowButton(buttons.requiredMaxPart, null);
				}
				else
				{
					buttons.ShowButton(buttons.required, null);
				}
			}
			else if (activeWeapon.camo_type != selectedcamo.tuningType)
			{
				// An unlocked camo other than the installed one gets the upgrade button, labelled
				// FREE when the server grants a reward for it.
				buttons.ShowButton(buttons.upgrade, ServerData.GetTuningReward(Tunings.TuningGroups.WeaponCamo, selectedcamo.tuningType) == 0 ? null : "FREE", 0);
			}
			else
			{
				// The selected camo is the installed one, so the installed button shows the
				// unlimited text or the remaining battles.
				string installedText;
				if (selectedcamo.max_uses > 10000)
				{
					installedText = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
				}
				else
				{
					installedText = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), activeWeapon.camo_leftuses);
				}
				buttons.ShowButton(buttons.installed, installedText);
			}

            // Any download in progress is stopped before the new one starts, so a slow earlier
            // bundle cannot replace the newer selection.
            menuWeaponLoaded.StopDownload();
            menuWeaponLoaded.SwitchWeapon(activeWeapon.type, selectedcamo.tuningType);

			activeWeapon.RecaculateAttributes();
			// The attributes are recalculated first so CalculateStats can read the installed
			// values when the selected camo is the installed one.
			CalculateStats();

			if (menuNavigatorEvents.isActive)
			{
				// The new-item label is checked only while the menu is active, which keeps
				// selections made during setup from marking items as seen.
				NewOpenItemLabel label = btn.GetComponentInChildren<NewOpenItemLabel>();
				if (label)
				{
					label.CheckAndGo();
				}
			}
		}
	}

	/// <summary>
	/// Builds the stat bar preview: the installed camo shows the weapon's current attributes
	/// committed, any other camo shows values computed from attributesWithoutCamo without
	/// committing them.
	/// </summary>
	private void CalculateStats()
	{
        if (item == Item.Weapon)
		{
			if (activeWeapon.camo_type == selectedcamo.tuningType)
			{
                SetStats(activeWeapon.attributes.damage, activeWeapon.attributes.speed, activeWeapon.attributes.zoom, activeWeapon.attributes.stability, activeWeapon.attributes.amount, activeWeapon.type, activeWeapon.handling_type, true, false);
            }
			else
			{
                WeaponAttributes curAttributes = new WeaponAttributes();
				// Only the copy from attributesWithoutCamo is used; the newly created
				// WeaponAttributes is replaced on this line.
				curAttributes = activeWeapon.attributesWithoutCamo;
                
				// Each bonus is either a percent of the base value or a flat amount; with damage
				// 100, a percent bonus of 10 gives 110 and a flat bonus of 10 also gives 110.
				curAttributes.damage += ((selectedcamo.damagePercent) ? (curAttributes.damage * selectedcamo.damage / 100) : selectedcamo.damage);
				curAttributes.speed += ((selectedcamo.speedPercent) ? (curAttributes.speed * selectedcamo.speed / 100) : selectedcamo.speed);
				curAttributes.zoom += ((selectedcamo.zoomPercent) ? (curAttributes.zoom * selectedcamo.zoom / 100) : selectedcamo.zoom);
				curAttributes.stability += ((selectedcamo.stabilityPercent) ? (curAttributes.stability * selectedcamo.stability / 100) : selectedcamo.stability);
				curAttributes.amount += ((selectedcamo.amountPercent) ? (curAttributes.amount * selectedcamo.amount / 100) : selectedcamo.amount);

                // maxParamPercent then scales the five displayed stats together; with 5, damage
                // 110 becomes 110 × 1.05 = 115.5.
                if (selectedcamo.maxParamPercent > 0)
                {
                    curAttributes.damage *= 1 + selectedcamo.maxParamPercent / 100.0;
                    curAttributes.speed *= 1 + selectedcamo.maxParamPercent / 100.0;
                    curAttributes.stability *= 1 + selectedcamo.maxParamPercent / 100.0;
                    curAttributes.zoom *= 1 + selectedcamo.maxParamPercent / 100.0;
                    curAttributes.amount *= 1 + selectedcamo.maxParamPercent / 100.0;

					// fireSpeed and reloadSpeed are scaled by 1 minus the percent (0.95 for 5),
					// bulletSpeed by 1 plus it; these three are not passed to SetStats here.
					curAttributes.fireSpeed *= 1 - selectedcamo.maxParamPercent / 100.0;
					curAttributes.reloadSpeed *= 1 - selectedcamo.maxParamPercent / 100.0;
					curAttributes.bulletSpeed *= 1 + selectedcamo.maxParamPercent / 100.0;
                }

                // Both apply flags are false, so the bars show the preview without committing it.
                SetStats(curAttributes.damage, curAttributes.speed, curAttributes.zoom, curAttributes.stability, curAttributes.amount, activeWeapon.type, activeWeapon.handling_type, false, false);
			}
		}
	}

	/// <summary>
	/// Recalculates the current weapon through Weapons and pushes its attributes with applyEasy
	/// true, setting each bar's apply flag instead of committing permanently.
	/// </summary>
	public override void ApplyStats()
	{
		if (item == Item.Weapon)
		{
            Weapons.RecaculateAttributes(GetCurrentWeapon());
            SetStats(activeWeapon.attributes.damage, activeWeapon.attributes.speed, activeWeapon.attributes.zoom, activeWeapon.attributes.stability, activeWeapon.attributes.amount, activeWeapon.type, activeWeapon.handling_type, false, true);
		}
	}

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so removed entries remain children
    /// until then.
    /// </summary>
    private void ClearInfoBlock()
    {
        foreach (Transform child in infoBlock)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Lays the camo's non-zero bonuses out left to right under infoBlock, then shifts the block to
    /// centre the row within the space left of the buttons, and finally adds a FIRE or ICE label
    /// above the row.
    /// </summary>
    private void SetupInfoBlock(Tunings.Tuning camo)
    {
        float marginText = 35;
        float paint_width = 40.54193f;
        float offsetX = 0;
		float offsetY = 0;

		// FIRE and ICE camos move the row down 28 units to leave room for the special label placed
		// at y 30.
		if (camo.special == "FIRE" || camo.special == "ICE")
		{
			offsetY = -28f;
		}

		// Every entry below follows one pattern: create a prefab under infoBlock at the running
		// offsetX, set icon and text, then advance offsetX by its width.
		if (camo.dollars != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);

			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("MenuCash");
			// One colour prefix is used for positive values and a different one for negative
			// values; zero never reaches here because the entry is skipped.
			string begin = camo.dollars > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("DOLLARS")) + " " + begin + camo.dollars + (camo.dollarsPercent ? "%" : string.Empty); 
			// maxChars is set to the text length before Commit so the mesh can hold the whole
			// string.
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();

			// The advance is icon width + paint_width + estimated text width + marginText; a 30
			// wide icon and 100 wide text move offsetX by 30 + 40.54 + 100 + 35 ≈ 205.5.
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.crystals != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
            paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
            
            MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
            stat.icon.SetSprite("MenuDiamond");
			string begin = camo.crystals > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("CRYSTALS")) + " " + begin + camo.crystals + (camo.crystalsPercent ? "%" : string.Empty); 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();

            offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.rankpoints != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("rankpoints_icon2");
			// The rank points, XP and stamina icons are tinted with the same colour.
			stat.icon.color = new Color(1.0f, 0.7019f, 0.0f, 1.0f);
			string begin = camo.rankpoints > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("RANKPOINTS_LABEL")) + " " + begin + camo.rankpoints + (camo.rankpointsPercent ? "%" : string.Empty); 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.experience != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("xp_icon");
			stat.icon.color = new Color(1.0f, 0.7019f, 0.0f, 1.0f);
			string begin = camo.experience > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("XP_LABEL")) + " " + begin + camo.experience + (camo.experiencePercent ? "%" : string.Empty); 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.stamina != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("staminaicon");
			stat.icon.color = new Color(1.0f, 0.7019f, 0.0f, 1.0f);
			string begin = camo.stamina > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			// Stamina always shows a plain number, with no percent sign.
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("MENU_STAMINA_LABEL")) + " " + begin + camo.stamina; 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.headshotDamagePercent != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			// The headshot entry hides its icon and shows only the label, without a value.
			stat.icon.gameObject.SetActive(false);
			string begin = camo.headshotDamagePercent >= 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_1SHOTKILL"));
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

        if (camo.maxParamPercent != 0)
        {
            GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
            paintStat.transform.parent = infoBlock.transform;
            paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
            
            MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
            stat.icon.gameObject.SetActive(false);
            // A >= test here and > elsewhere give the same result, since only non-zero values
            // reach these branches.
            string begin = camo.maxParamPercent >= 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
            stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("ALL_PARAMETERS_LABEL")) + " " + begin + camo.maxParamPercent + "%";
            stat.textMesh.maxChars = stat.textMesh.text.Length;
            stat.textMesh.Commit();
            
            offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
        }

		if (camo.damage != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("IconSpread");
			string begin = camo.damage > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_DAMAGE")) + " " + begin + camo.damage + (camo.damagePercent ? "%" : string.Empty); 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.speed != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("IconSpeed");
			string begin = camo.speed > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_SPEED")) + " " + begin + camo.speed + (camo.speedPercent ? "%" : string.Empty); 
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.zoom != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("IconZoom");
			string begin = camo.zoom > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_ZOOM")) + " " + begin + camo.zoom + (camo.zoomPercent ? "%" : string.Empty);
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.stability != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("IconStability");
			string begin = camo.stability > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_STABILITY")) + " " + begin + camo.stability + (camo.stabilityPercent ? "%" : string.Empty);
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		if (camo.amount != 0)
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
			paintStat.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.SetSprite("IconAmount");
			string begin = camo.amount > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_AMOUNT")) + " " + begin + camo.amount + (camo.amountPercent ? "%" : string.Empty);
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
			
			offsetX += stat.icon.GetBounds().size.x + paint_width + stat.textMesh.GetEstimatedMeshBoundsForString(stat.textMesh.text).size.x + marginText;
		}

		// Half the row width is moved left, plus 33; a 600 wide row gives begin_x = -300 + 33 =
		// -267.
		float begin_x = offsetX / 2.0f * -1.0f + 33.0f;

		// size is twice the gap between the buttons' x and 380; a row wider than that is moved
		// further left. With buttons at x 600, size is 440, and a 600 wide row shifts by 160/2 +
		// 30 = 110, to -377.
		float size = (buttons.transform.localPosition.x - 380.0f) * 2.0f;
		if (offsetX > size)
		{
			begin_x -= ((offsetX - size) / 2.0f + 30.0f);
		}

		// begin_x is never less than -(buttons x + 50); with buttons at 600 that floor is -650, so
		// -377 stays.
		if (begin_x < -(buttons.transform.localPosition.x + 50.0f))
		{
			begin_x = -(buttons.transform.localPosition.x + 50.0f);
		}

		infoBlock.localPosition = new Vector3(begin_x, infoBlock.localPosition.y, infoBlock.localPosition.z);

		if (camo.special == "FIRE")
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
            // With a negative begin_x, placing the label at its absolute value cancels the block's
            // shift along x, and MiddleCenter centres the text there.
            float posX = Mathf.Abs(begin_x);
			paintStat.transform.localPosition = new Vector3(posX, 30f, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.gameObject.SetActive(false);
			stat.textMesh.anchor = TextAnchor.MiddleCenter;
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_FIRE"));
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
        }
		else if (camo.special == "ICE")
		{
			GameObject paintStat = Instantiate(paintStatPrefab) as GameObject;
			paintStat.transform.parent = infoBlock.transform;
            float posX = Mathf.Abs(begin_x);
			paintStat.transform.localPosition = new Vector3(posX, 30f, 0f);
			
			MenuPaintStat stat = paintStat.GetComponent<MenuPaintStat>();
			stat.icon.gameObject.SetActive(false);
			stat.textMesh.anchor = TextAnchor.MiddleCenter;
			stat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_ICE"));
			stat.textMesh.maxChars = stat.textMesh.text.Length;
			stat.textMesh.Commit();
		}
    }

	/// <summary>
	/// Runs the model swap animation: hiding slides the model right to about 150, teleports it to
	/// -150, keeps only children matching the active weapon active, then showing slides it back to
	/// 0.
	/// </summary>
	void Update()
	{
		GA.LogScreen("Weapon Camouflage");

		if (animStatus == AnimStatus.hiding)
		{
			model.transform.localPosition = 
				new Vector3(Mathf.SmoothDamp(model.transform.localPosition.x, 150.0f, ref velo[0], switchSpeed * Time.deltaTime), model.transform.localPosition.y,
				            model.transform.localPosition.z);

			// SmoothDamp only approaches 150, so the phase ends at 149 and the position is
			// snapped.
			if (model.transform.localPosition.x >= 149.0f)
			{
				model.transform.localPosition = new Vector3(-150, model.transform.localPosition.y, model.transform.localPosition.z);

				if (item == Item.Weapon)
				{
					string name = activeWeapon.name;
					foreach (Transform go in model)
					{
						// A child stays active when its name, with the Unity (Clone) suffix
						// stripped, contains the weapon name; all others are turned off.
						if (!go.name.Replace("(Clone)", string.Empty).Contains(name))
						{
							go.gameObject.SetActive(false);
						}
						else
						{
							go.gameObject.SetActive(true);
						}
					}
				}
				animStatus = AnimStatus.showing;
			}
		}
		// Not an else-if, so the showing phase starts moving in the same frame the hiding phase
		// ends.
		if (animStatus == AnimStatus.showing)
		{
			model.transform.localPosition = new Vector3(Mathf.SmoothDamp(model.transform.localPosition.x, 0.0f, ref velo[0], switchSpeed * Time.deltaTime), model.transform.localPosition.y,
			                                                    model.transform.localPosition.z);
			// The slide ends once x reaches -1 and is snapped to exactly 0.
			if (model.transform.localPosition.x >= -1.0f)
			{
				model.transform.localPosition = new Vector3(0.0f, model.transform.localPosition.y, model.transform.localPosition.z);
				animStatus = AnimStatus.idle;
			}
		}
	}

	/// <summary>
	/// Writes the five stat bar values; applyPermament commits each value through
	/// ApplyChangesPermanent, applyEasy only sets each bar's apply flag, and damage also receives
	/// the headshot percent.
	/// </summary>
	private void SetStats(double damage, double speed, double zoom, double stability, double amount, int weapon_type, int headshoot, bool applyPermament, bool applyEasy)
	{
		stats.damage.GetComponent<MenuUpgradeStat>().current = (float)damage;
		if (applyPermament) stats.damage.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		if (applyEasy) stats.damage.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		// The headshot percent comes from the WeaponHandling tuning for this weapon type and
		// handling type, and falls back to 0 when no such tuning exists.
		Tunings.Tuning tn = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon_type, headshoot);
		if (tn != null)
		{
			stats.damage.GetComponent<MenuUpgradeStat>().headshot = tn.headshotDamagePercent;
		}
		else 
		{
			stats.damage.GetComponent<MenuUpgradeStat>().headshot = 0;
		}
		stats.speed.GetComponent<MenuUpgradeStat>().current = (float)speed;
		if (applyPermament) stats.speed.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		if (applyEasy) stats.speed.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		stats.zoom.GetComponent<MenuUpgradeStat>().current = (float)zoom;
		if (applyPermament) stats.zoom.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		if (applyEasy) stats.zoom.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		stats.stability.GetComponent<MenuUpgradeStat>().current = (float)stability;
		if (applyPermament) stats.stability.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		if (applyEasy) stats.stability.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		stats.amount.GetComponent<MenuUpgradeStat>().current = (float)amount;
		if (applyPermament) stats.amount.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		if (applyEasy) stats.amount.GetComponent<MenuUpgradeStat>().apply = applyEasy;
	}
}
