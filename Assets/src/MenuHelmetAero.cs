/*
 * Drives a menu page for choosing a helmet's aero tuning. Each time it is enabled it reads the
 * active helmet, looks up the tuning for the installed aero type, pushes the helmet's attributes
 * into the stat rows, scrolls the bottom navigator to that type and shows the matching helmet
 * model. When the navigator lands on an item, OnBottomItemSelect looks up that item's tuning and
 * stores it in selectedcamo. It then rebuilds the name label, the row of bonus entries and the
 * action button, and previews the attributes the helmet would have with it. LockBottomButtons and
 * OnBottomItemSelect use the same lock test, so the lock badges and the buttons agree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuHelmetAero : MenuCamouflages
{
	/// <summary>
	/// Animation state of the page. Idle is the default, and OnEnable sets hiding; no other value
	/// is assigned in this class.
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

	public float switchSpeed = 3;

	/// <summary>
	/// Set to hiding by OnEnable when the shown helmet model does not match the active helmet.
	/// </summary>
	public AnimStatus animStatus = AnimStatus.idle;

	/// <summary>
	/// Bundle options for the installed aero type, looked up again on every OnEnable.
	/// </summary>
	private Tunings.BundleOptions selectedcamobundle;

	/// <summary>
	/// Last navigator item passed to OnBottomItemSelect, kept so OnDownloadError can run the
	/// selection again.
	/// </summary>
	private Transform lastselectedtransform;

	/// <summary>
	/// Built in Awake and forwarded the OnStart, OnEnable and OnDisable calls; its isActive flag
	/// decides whether new-item labels are processed.
	/// </summary>
	private MenuNavigatorEvents menuNavigatorEvents;

	private static MenuNavigator.OnMenuDgt ben;

	/// <summary>
	/// Wires the navigator events to the parent MenuElements. When the menu becomes ready, the
	/// bottom navigator jumps to a new item. When the menu is hidden, tunings that are no longer
	/// used are unloaded.
	/// </summary>
	private void Awake()
	{
		menuNavigatorEvents = new MenuNavigatorEvents(GetComponentInParent<MenuElements>());
		menuNavigatorEvents.OnMenuReady = delegate
		{
			bottomNavigator.FindNewItemAndGo();
		};
		menuNavigatorEvents.OnMenuHided = delegate
		{
			Tunings.UnloadUnusedTunings();
		};
	}

	/// <summary>
	/// Unity calls OnEnable before Start on the first activation, so the selection made in OnEnable
	/// happens before OnPoseChange is subscribed here. Start then repeats the navigation and stat
	/// setup after subscribing. An aero_type of 0 means nothing is installed, and the navigator
	/// goes to element 1 instead.
	/// </summary>
	private void Start()
	{
		bottomNavigator.OnPoseChange += OnBottomItemSelect;
		if (activeHelmet.aero_type != 0)
		{
			bottomNavigator.GoToCamoElement(activeHelmet.aero_type);
		}
		else
		{
			bottomNavigator.GoToCamoElement(1);
		}
		SetStats(activeHelmet.attributes.armor, activeHelmet.attributes.seekpower, activeHelmet.attributes.camouflage, activeHelmet.attributes.battery, activeHelmet.attributes.frequency, true, false);
		menuNavigatorEvents.OnStart();
		LockBottomButtons();
	}

	private void OnDownloaded(List<GameObject> objects)
	{
	}

	/// <summary>
	/// Clears Unity's asset cache and then runs the selection for the last chosen item again, so
	/// the helmet switch and its download are requested once more. Before any item is chosen,
	/// lastselectedtransform is null and OnBottomItemSelect returns at once.
	/// </summary>
	private void OnDownloadError()
	{
		Caching.CleanCache();
		OnBottomItemSelect(lastselectedtransform);
	}

	/// <summary>
	/// Refreshes everything from Helmets.GetActiveHelmet each time the page opens, because the
	/// active helmet may have changed while the page was hidden. selectedcamo is looked up only
	/// when it is still null, so a selection made earlier survives reopening. The stat rows are
	/// applied permanently here, which makes the installed values the baseline for later previews.
	/// </summary>
	private void OnEnable()
	{
		bottomNavigator.Init(true);
		bottomNavigator.UnLockScroll();
		activeHelmet = Helmets.GetActiveHelmet();
		selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetAero, activeHelmet.type, activeHelmet.aero_type);
		if (selectedcamo == null)
		{
			selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, activeHelmet.type, activeHelmet.aero_type);
		}
		SetStats(activeHelmet.attributes.armor, activeHelmet.attributes.seekpower, activeHelmet.attributes.camouflage, activeHelmet.attributes.battery, activeHelmet.attributes.frequency, true, false);
		// Same rule as in Start: an aero_type of 0 has no navigator element of its own, so element
		// 1 is used.
		if (activeHelmet.aero_type != 0)
		{
			bottomNavigator.GoToCamoElement(activeHelmet.aero_type);
		}
		else
		{
			bottomNavigator.GoToCamoElement(1);
		}
		// Shows the installed aero and camo on the model, at the helmet's current upgrade level.
		menuHelmetLoaded.helmetcontroller.SwitchHelmet(activeHelmet.type, Helmets.GetUpgradeLevel(activeHelmet), activeHelmet.aero_type, activeHelmet.camo_type);
		// Only an installed aero has remaining battles. The localized format receives
		// aero_leftuses as argument 0.
		if (activeHelmet.aero_type != 0)
		{
			buttons.SetButtonText(buttons.installed, string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), activeHelmet.aero_leftuses));
		}
		// The flag stays true unless the current model's name contains the active helmet's name.
		// Null storage entries are skipped. If currentHelmet is null the loop stops with the flag
		// still true, and an empty or all-null storage also leaves it true. The loop variable is
		// used only for the null check, so the test always reads currentHelmet.
		var flag = true;
		foreach (var helmetGameObject in menuHelmetLoaded.helmetcontroller.HelmetStorage)
		{
			if (helmetGameObject == null)
			{
				continue;
			}
			if (menuHelmetLoaded.helmetcontroller.currentHelmet == null)
			{
				break;
			}
			if (menuHelmetLoaded.helmetcontroller.currentHelmet.name.Contains(activeHelmet.name))
			{
				flag = false;
				break;
			}
		}
		if (flag)
		{
			animStatus = AnimStatus.hiding;
		}
		LockBottomButtons();
		menuNavigatorEvents.OnEnable();
	}

	/// <summary>
	/// Shows or hides a lock badge on each bottom button. The badge is the first child of the
	/// button's child named "Icon". A button is locked when its tuning's requirements are unmet and
	/// the server offers no reward for it, which is the same test OnBottomItemSelect uses to show a
	/// requirement button. Only the first "Icon" child is handled; the break leaves the rest of the
	/// children alone.
	/// </summary>
	public override void LockBottomButtons()
	{
		foreach (var transform in bottomNavigator.elements)
		{
			var camoType = transform.GetComponent<MenuTuningBtn>().tuningType;
			foreach (Transform transf in transform)
			{
				if (transf.name == "Icon")
				{
					// The tuning is looked up for the active helmet type, so the same button can
					// be locked for one helmet and open for another.
					var tuning = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, activeHelmet.type, camoType);
					if (tuning != null)
					{
						// A nonzero server reward unlocks the button even when requirements are
						// unmet.
						if (!tuning.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.HelmetAero, tuning.tuningType) == 0)
						{
							transf.GetChild(0).gameObject.SetActive(true);
						}
						else
						{
							transf.GetChild(0).gameObject.SetActive(false);
						}
					}
					else if(activeHelmet.type != 0)
					{
						Debug.LogWarning("Camo not found");
					}
					break;
				}
			}
		}
	}

	private void OnDisable()
	{
		menuNavigatorEvents.OnDisable();
	}

	/// <summary>
	/// Swaps the model view for the camo view while a download runs.
	/// </summary>
	private void OnStartCamoDownload()
	{
		modelBlock.SetActive(false);
		camoBlock.SetActive(true);
	}

	private void OnDownloadedCamo(List<Texture2D> objects)
	{
	}

	/// <summary>
	/// Handler for the navigator's OnPoseChange, also called again by OnDownloadError. It returns
	/// early without changes for a null item, an item without a MenuTuningBtn, a null active helmet
	/// or a missing tuning. The loader is hidden and the lights are reset before those checks, so
	/// they change even on an early return. After a successful lookup, selectedcamo holds the
	/// tuning that CalculateStats previews.
	/// </summary>
	private void OnBottomItemSelect(Transform t)
	{
		if (t == null)
		{
			return;
		}
		lastselectedtransform = t;
		if (loader != null)
		{
			loader.SetActive(false);
		}
		lights.SetLightsOne();
		var component = t.GetComponent<MenuTuningBtn>();
		if (component == null || activeHelmet == null)
		{
			return;
		}

        selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, activeHelmet.type, component.tuningType);
		if (selectedcamo == null)
		{
			return;
		}
		
		if (SniperArena.APP_DEBUGMODE == true)
		{
			Debug.Log("Selected aero " + selectedcamo.name + " helmet " + activeHelmet.name);
		}

		// When this reward is above 0 it takes the place of max_uses in the label. For example,
		// reward 3 with max_uses 20 shows 3 battles.
		var reward = ServerData.GetTuningReward(selectedcamo.tuningGroup, selectedcamo.tuningType);
		namecamo.text = selectedcamo.DefaultName + " ";
		// A max_uses above 10000 is treated as unlimited, both here and for the installed button
		// text below.
		if (selectedcamo.max_uses > 10000)
		{
			namecamo.text += Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
		}
		else
		{
			namecamo.text += string.Format(Localization.GetTranslationForWord(Localization.GetWord("CAMO_FOR_BATTLES")), reward > 0 ? reward : selectedcamo.max_uses);
		}
		// Old rows are destroyed before the new ones are built. Unity's Destroy takes effect at
		// the end of the frame, so for the rest of this frame the old rows still sit under
		// infoBlock next to the new ones.
		ClearInfoBlock();
		SetupInfoBlock(selectedcamo);
		// Locked case. Reasons are checked in a fixed order and only the first match picks the
		// button: a required tuning, then a maxed part, then a cup the user has not won, then a
		// generic requirement. SAUser.cups is indexed by cup_required, so that index must exist.
		if (!selectedcamo.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.HelmetAero, selectedcamo.tuningType) == 0)
		{
			if(selectedcamo.tuning_required != 0)
			{
				buttons.ShowButton(buttons.requiredTuning, null, 0);
			}
			else if(selectedcamo.maxpart_required)
			{
				buttons.ShowButton(buttons.requiredMaxPart, null, 0);
			}
			else if(selectedcamo.cup_required > 0 && SAUser.cups[selectedcamo.cup_required] == 0)
			{
				buttons.ShowButton(buttons.requiredCup, null, selectedcamo.cup_required);
			}
			else
			{
				buttons.ShowButton(buttons.required, null, 0);
			}
		}
		else if (activeHelmet.aero_type != selectedcamo.tuningType)
		{
			buttons.ShowButton(buttons.upgrade, ServerData.GetTuningReward(Tunings.TuningGroups.HelmetAero, selectedcamo.tuningType) == 0 ? null : "FREE", 0);
		}
		else
		{
			// The selected aero is the installed one, so the installed button shows the remaining
			// battles or the unlimited text.
			string a;
			if (selectedcamo.max_uses > 10000)
			{
				a = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
			}
			else
			{
				a = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), activeHelmet.aero_leftuses);
			}
			buttons.ShowButton(buttons.installed, a, 0);
		}
		// Any download in progress on the helmet controller is stopped before the model switches
		// to the selected aero type. The installed camo_type is kept.
		menuHelmetLoaded.helmetcontroller.StopDownload();
		menuHelmetLoaded.helmetcontroller.SwitchHelmet(activeHelmet.type, Helmets.GetUpgradeLevel(activeHelmet), selectedcamo.tuningType, activeHelmet.camo_type);
		// Attributes are recalculated before CalculateStats, which reads activeHelmet.attributes
		// when the selection is the installed aero.
		activeHelmet.RecaculateAttributes();
		CalculateStats();
		// New-item labels are processed only while the menu's events report it as active.
		if (menuNavigatorEvents.isActive)
		{
			NewOpenItemLabel component2;
			if ((component2 = t.GetComponentInChildren<NewOpenItemLabel>()))
			{
				component2.CheckAndGo();
			}
		}
	}

	/// <summary>
	/// Previews the helmet's attributes with selectedcamo installed. When selectedcamo is the
	/// installed aero, the current attributes are shown and applied permanently. Otherwise the
	/// preview starts from attributesWithoutAero, adds each tuning value as a percent of the
	/// matching attribute and then applies maxParamPercent. Preview values are not applied
	/// permanently.
	/// </summary>
	private void CalculateStats()
	{
		if (activeHelmet.aero_type == selectedcamo.tuningType)
		{
			SetStats(activeHelmet.attributes.armor, activeHelmet.attributes.seekpower, activeHelmet.attributes.camouflage, activeHelmet.attributes.battery, activeHelmet.attributes.frequency, true, false);
			return;
		}

        HelmetAttributes helmetAttributes;
		helmetAttributes = new HelmetAttributes();
		// The new HelmetAttributes is replaced right away; the values used come from
		// attributesWithoutAero.
		helmetAttributes = activeHelmet.attributesWithoutAero;
		// For example, armor 200 with a tuning armor of 10 gives 200 + 200 * 10 / 100.0 = 220. A
		// tuning value of 0 leaves the attribute unchanged.
		helmetAttributes.armor = helmetAttributes.armor + helmetAttributes.armor * selectedcamo.armor / 100.0;
		helmetAttributes.seekpower = helmetAttributes.seekpower + helmetAttributes.seekpower * selectedcamo.seekpower / 100.0;
		helmetAttributes.camouflage = helmetAttributes.camouflage + helmetAttributes.camouflage * selectedcamo.camouflage / 100.0;
		helmetAttributes.battery = helmetAttributes.battery + helmetAttributes.battery * selectedcamo.battery / 100.0;
		helmetAttributes.frequency = helmetAttributes.frequency + helmetAttributes.frequency * selectedcamo.frequency / 100.0;
		// Only a positive maxParamPercent scales the attributes, and it multiplies the values
		// already raised above. For example, 220 armor with 5 percent becomes 220 * 1.05 = 231.
		if (selectedcamo.maxParamPercent > 0)
		{
			helmetAttributes.armor *= 1.0 + selectedcamo.maxParamPercent / 100.0;
			helmetAttributes.seekpower *= 1.0 + selectedcamo.maxParamPercent / 100.0;
			helmetAttributes.battery *= 1.0 + selectedcamo.maxParamPercent / 100.0;
			helmetAttributes.camouflage *= 1.0 + selectedcamo.maxParamPercent / 100.0;
			helmetAttributes.frequency *= 1.0 + selectedcamo.maxParamPercent / 100.0;
		}
		SetStats(helmetAttributes.armor, helmetAttributes.seekpower, helmetAttributes.camouflage, helmetAttributes.battery, helmetAttributes.frequency, false, false);
	}

	/// <summary>
	/// Recalculates the active helmet through Helmets and pushes the result with applyEasy set and
	/// without a permanent apply.
	/// </summary>
	public override void ApplyStats()
	{
		Helmets.RecaculateAttributes(activeHelmet);
		SetStats(activeHelmet.attributes.armor, activeHelmet.attributes.seekpower, activeHelmet.attributes.camouflage, activeHelmet.attributes.battery, activeHelmet.attributes.frequency, false, true);
	}

	/// <summary>
	/// Destroys every child of infoBlock.
	/// </summary>
	private void ClearInfoBlock()
	{
		foreach (Transform obj in infoBlock)
		{
			Destroy(obj.gameObject);
		}
	}

	/// <summary>
	/// Builds one row per nonzero bonus of the tuning from paintStatPrefab, laid out left to right
	/// under infoBlock. num3 is the running x offset. Each row is placed at num3, and num3 then
	/// grows by the icon width plus num2, the text width and num. Afterwards the whole block is
	/// shifted by the final width so the row is centred, and it is pushed further left when it
	/// would run past the buttons.
	/// </summary>
	private void SetupInfoBlock(Tunings.Tuning camo)
	{
		var num = 35f;
		var num2 = 40.54193f;
		var num3 = 0f;
		// Each numeric row gets a sign prefix picked by whether the value is positive. The suffix
		// "%" is added only when the matching Percent flag is set.
		if (camo.dollars != 0)
		{
			var obj = Instantiate(paintStatPrefab);
			obj.transform.parent = infoBlock.transform;
			obj.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat = obj.GetComponent<MenuPaintStat>();
			menuPaintStat.icon.SetSprite("MenuCash");
			var text = camo.dollars > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("DOLLARS")) + " " + text + camo.dollars + (camo.dollarsPercent ? "%" : string.Empty);
			// maxChars is set to the full text length before Commit, so the tk2d mesh has room for
			// every character of the localized string.
			menuPaintStat.textMesh.maxChars = menuPaintStat.textMesh.text.Length;
			menuPaintStat.textMesh.Commit();
			// The measured widths of this row's icon and text are added, so the next row starts
			// after it.
			num3 += menuPaintStat.icon.GetBounds().size.x + num2 + menuPaintStat.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat.textMesh.text).size.x + num;
		}
		if (camo.crystals != 0)
		{
			var obj2 = Instantiate(paintStatPrefab);
			obj2.transform.parent = infoBlock.transform;
			obj2.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat2 = obj2.GetComponent<MenuPaintStat>();
			menuPaintStat2.icon.SetSprite("MenuDiamond");
			var text2 = camo.crystals > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat2.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("CRYSTALS")) + " " + text2 + camo.crystals + (camo.crystalsPercent ? "%" : string.Empty);
			menuPaintStat2.textMesh.maxChars = menuPaintStat2.textMesh.text.Length;
			menuPaintStat2.textMesh.Commit();
			num3 += menuPaintStat2.icon.GetBounds().size.x + num2 + menuPaintStat2.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat2.textMesh.text).size.x + num;
		}
		if (camo.rankpoints != 0)
		{
			var obj3 = Instantiate(paintStatPrefab);
			obj3.transform.parent = infoBlock.transform;
			obj3.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat3 = obj3.GetComponent<MenuPaintStat>();
			menuPaintStat3.icon.SetSprite("rankpoints_icon2");
			menuPaintStat3.icon.color = new Color(1f, 0.7019f, 0f, 1f);
			var text3 = camo.rankpoints > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat3.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("RANKPOINTS_LABEL")) + " " + text3 + camo.rankpoints + (camo.rankpointsPercent ? "%" : string.Empty);
			menuPaintStat3.textMesh.maxChars = menuPaintStat3.textMesh.text.Length;
			menuPaintStat3.textMesh.Commit();
			num3 += menuPaintStat3.icon.GetBounds().size.x + num2 + menuPaintStat3.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat3.textMesh.text).size.x + num;
		}
		if (camo.experience != 0)
		{
			var obj4 = Instantiate(paintStatPrefab);
			obj4.transform.parent = infoBlock.transform;
			obj4.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat4 = obj4.GetComponent<MenuPaintStat>();
			menuPaintStat4.icon.SetSprite("xp_icon");
			menuPaintStat4.icon.color = new Color(1f, 0.7019f, 0f, 1f);
			var text4 = camo.experience > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat4.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("XP_LABEL")) + " " + text4 + camo.experience + (camo.experiencePercent ? "%" : string.Empty);
			menuPaintStat4.textMesh.maxChars = menuPaintStat4.textMesh.text.Length;
			menuPaintStat4.textMesh.Commit();
			num3 += menuPaintStat4.icon.GetBounds().size.x + num2 + menuPaintStat4.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat4.textMesh.text).size.x + num;
		}
		if (camo.stamina != 0)
		{
			var obj5 = Instantiate(paintStatPrefab);
			obj5.transform.parent = infoBlock.transform;
			obj5.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat5 = obj5.GetComponent<MenuPaintStat>();
			menuPaintStat5.icon.SetSprite("staminaicon");
			menuPaintStat5.icon.color = new Color(1f, 0.7019f, 0f, 1f);
			var text5 = camo.stamina > 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat5.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("MENU_STAMINA_LABEL")) + " " + text5 + camo.stamina;
			menuPaintStat5.textMesh.maxChars = menuPaintStat5.textMesh.text.Length;
			menuPaintStat5.textMesh.Commit();
			num3 += menuPaintStat5.icon.GetBounds().size.x + num2 + menuPaintStat5.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat5.textMesh.text).size.x + num;
		}
		// Special tunings show a text-only row with the icon hidden. Because special is a single
		// string, at most one of these special rows can match.
		if (camo.special == "BOT_INVIS")
		{
			var obj6 = Instantiate(paintStatPrefab);
			obj6.transform.parent = infoBlock.transform;
			obj6.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat6 = obj6.GetComponent<MenuPaintStat>();
			menuPaintStat6.icon.gameObject.SetActive(false);
			menuPaintStat6.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_BOT_INVIS"));
			menuPaintStat6.textMesh.maxChars = menuPaintStat6.textMesh.text.Length;
			menuPaintStat6.textMesh.Commit();
			num3 += menuPaintStat6.icon.GetBounds().size.x + num2 + menuPaintStat6.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat6.textMesh.text).size.x + num;
		}
		if (camo.special == "HP_REGEN")
		{
			var obj7 = Instantiate(paintStatPrefab);
			obj7.transform.parent = infoBlock.transform;
			obj7.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat7 = obj7.GetComponent<MenuPaintStat>();
			menuPaintStat7.icon.gameObject.SetActive(false);
			// The format receives the server's regen value as argument 0.
			menuPaintStat7.textMesh.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("TUNING_HP_REGEN")), ServerData.MASK_HP_REGEN);
			menuPaintStat7.textMesh.maxChars = menuPaintStat7.textMesh.text.Length;
			menuPaintStat7.textMesh.Commit();
			num3 += menuPaintStat7.icon.GetBounds().size.x + num2 + menuPaintStat7.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat7.textMesh.text).size.x + num;
		}
		if (camo.special == "NEW_GAME")
		{
			var obj8 = Instantiate(paintStatPrefab);
			obj8.transform.parent = infoBlock.transform;
			obj8.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat8 = obj8.GetComponent<MenuPaintStat>();
			menuPaintStat8.icon.gameObject.SetActive(false);
			menuPaintStat8.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_NEW_GAME"));
			menuPaintStat8.textMesh.maxChars = menuPaintStat8.textMesh.text.Length;
			menuPaintStat8.textMesh.Commit();
			num3 += menuPaintStat8.icon.GetBounds().size.x + num2 + menuPaintStat8.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat8.textMesh.text).size.x + num;
		}
		if (camo.special == "RADIOACTIVE")
		{
			var obj9 = Instantiate(paintStatPrefab);
			obj9.transform.parent = infoBlock.transform;
			obj9.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat9 = obj9.GetComponent<MenuPaintStat>();
			menuPaintStat9.icon.gameObject.SetActive(false);
			// The format receives the damage-over-time percent and time as arguments 0 and 1.
			menuPaintStat9.textMesh.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("TUNING_RADIOACTIVE")), ServerData.MASK_DOT_PERCENT, ServerData.MASK_DOT_TIME);
			menuPaintStat9.textMesh.maxChars = menuPaintStat9.textMesh.text.Length;
			menuPaintStat9.textMesh.Commit();
			num3 += menuPaintStat9.icon.GetBounds().size.x + num2 + menuPaintStat9.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat9.textMesh.text).size.x + num;
		}
		if (camo.special == "RESPAWN")
		{
			var obj10 = Instantiate(paintStatPrefab);
			obj10.transform.parent = infoBlock.transform;
			obj10.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat10 = obj10.GetComponent<MenuPaintStat>();
			menuPaintStat10.icon.gameObject.SetActive(false);
			menuPaintStat10.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_INSTANTRESPAWN"));
			menuPaintStat10.textMesh.maxChars = menuPaintStat10.textMesh.text.Length;
			menuPaintStat10.textMesh.Commit();
			num3 += menuPaintStat10.icon.GetBounds().size.x + num2 + menuPaintStat10.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat10.textMesh.text).size.x + num;
		}
		if (camo.special == "ALL_IN_ONE")
		{
			var obj11 = Instantiate(paintStatPrefab);
			obj11.transform.parent = infoBlock.transform;
			obj11.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat11 = obj11.GetComponent<MenuPaintStat>();
			menuPaintStat11.icon.gameObject.SetActive(false);
			menuPaintStat11.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_ALL_IN_ONE"));
			menuPaintStat11.textMesh.maxChars = menuPaintStat11.textMesh.text.Length;
			menuPaintStat11.textMesh.Commit();
			num3 += menuPaintStat11.icon.GetBounds().size.x + num2 + menuPaintStat11.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat11.textMesh.text).size.x + num;
		}
		if (camo.special == "JOKER")
		{
			var obj12 = Instantiate(paintStatPrefab);
			obj12.transform.parent = infoBlock.transform;
			obj12.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat12 = obj12.GetComponent<MenuPaintStat>();
			menuPaintStat12.icon.gameObject.SetActive(false);
			menuPaintStat12.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_JOKER"));
			menuPaintStat12.textMesh.maxChars = menuPaintStat12.textMesh.text.Length;
			menuPaintStat12.textMesh.Commit();
			num3 += menuPaintStat12.icon.GetBounds().size.x + num2 + menuPaintStat12.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat12.textMesh.text).size.x + num;
		}
		if (camo.special == "XPOWER")
		{
			var obj13 = Instantiate(paintStatPrefab);
			obj13.transform.parent = infoBlock.transform;
			obj13.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat13 = obj13.GetComponent<MenuPaintStat>();
			menuPaintStat13.icon.gameObject.SetActive(false);
			menuPaintStat13.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_XPOWER"));
			menuPaintStat13.textMesh.maxChars = menuPaintStat13.textMesh.text.Length;
			menuPaintStat13.textMesh.Commit();
			num3 += menuPaintStat13.icon.GetBounds().size.x + num2 + menuPaintStat13.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat13.textMesh.text).size.x + num;
		}
		if (camo.special == "HEAD_DEF")
		{
			var obj14 = Instantiate(paintStatPrefab);
			obj14.transform.parent = infoBlock.transform;
			obj14.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat14 = obj14.GetComponent<MenuPaintStat>();
			menuPaintStat14.icon.gameObject.SetActive(false);
			menuPaintStat14.textMesh.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("TUNING_HEAD_DEF")), ServerData.MASK_HEAD_DEF);
			menuPaintStat14.textMesh.maxChars = menuPaintStat14.textMesh.text.Length;
			menuPaintStat14.textMesh.Commit();
			num3 += menuPaintStat14.icon.GetBounds().size.x + num2 + menuPaintStat14.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat14.textMesh.text).size.x + num;
		}
		if (camo.special == "QUEST")
		{
			var obj15 = Instantiate(paintStatPrefab);
			obj15.transform.parent = infoBlock.transform;
			obj15.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat15 = obj15.GetComponent<MenuPaintStat>();
			menuPaintStat15.icon.gameObject.SetActive(false);
			menuPaintStat15.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_QUEST"));
			menuPaintStat15.textMesh.maxChars = menuPaintStat15.textMesh.text.Length;
			menuPaintStat15.textMesh.Commit();
			num3 += menuPaintStat15.icon.GetBounds().size.x + num2 + menuPaintStat15.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat15.textMesh.text).size.x + num;
		}
		if (camo.special == "SERIES")
		{
			var obj16 = Instantiate(paintStatPrefab);
			obj16.transform.parent = infoBlock.transform;
			obj16.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat16 = obj16.GetComponent<MenuPaintStat>();
			menuPaintStat16.icon.gameObject.SetActive(false);
			menuPaintStat16.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TUNING_SERIES"));
			menuPaintStat16.textMesh.maxChars = menuPaintStat16.textMesh.text.Length;
			menuPaintStat16.textMesh.Commit();
			num3 += menuPaintStat16.icon.GetBounds().size.x + num2 + menuPaintStat16.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat16.textMesh.text).size.x + num;
		}
		// Always shown with "%", unlike the rows above that check a Percent flag.
		if (camo.maxParamPercent != 0)
		{
			var obj17 = Instantiate(paintStatPrefab);
			obj17.transform.parent = infoBlock.transform;
			obj17.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat17 = obj17.GetComponent<MenuPaintStat>();
			menuPaintStat17.icon.gameObject.SetActive(false);
			var text17 = camo.maxParamPercent >= 0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat17.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("ALL_PARAMETERS_LABEL")) + " " + text17 + camo.maxParamPercent + "%";
			menuPaintStat17.textMesh.maxChars = menuPaintStat17.textMesh.text.Length;
			menuPaintStat17.textMesh.Commit();
			num3 += menuPaintStat17.icon.GetBounds().size.x + num2 + menuPaintStat17.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat17.textMesh.text).size.x + num;
		}
		if (camo.damage != 0.0)
		{
			var obj18 = Instantiate(paintStatPrefab);
			obj18.transform.parent = infoBlock.transform;
			obj18.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat18 = obj18.GetComponent<MenuPaintStat>();
			menuPaintStat18.icon.SetSprite("IconSpread");
			var text18 = camo.damage > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat18.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_DAMAGE")) + " " + text18 + camo.damage.ToString() + (camo.damagePercent ? "%" : string.Empty);
			menuPaintStat18.textMesh.maxChars = menuPaintStat18.textMesh.text.Length;
			menuPaintStat18.textMesh.Commit();
			num3 += menuPaintStat18.icon.GetBounds().size.x + num2 + menuPaintStat18.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat18.textMesh.text).size.x + num;
		}
		if (camo.speed != 0.0)
		{
			var obj19 = Instantiate(paintStatPrefab);
			obj19.transform.parent = infoBlock.transform;
			obj19.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat19 = obj19.GetComponent<MenuPaintStat>();
			menuPaintStat19.icon.SetSprite("IconSpeed");
			var text19 = camo.speed > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat19.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_SPEED")) + " " + text19 + camo.speed.ToString() + (camo.speedPercent ? "%" : string.Empty);
			menuPaintStat19.textMesh.maxChars = menuPaintStat19.textMesh.text.Length;
			menuPaintStat19.textMesh.Commit();
			num3 += menuPaintStat19.icon.GetBounds().size.x + num2 + menuPaintStat19.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat19.textMesh.text).size.x + num;
		}
		if (camo.zoom != 0.0)
		{
			var obj20 = Instantiate(paintStatPrefab);
			obj20.transform.parent = infoBlock.transform;
			obj20.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat20 = obj20.GetComponent<MenuPaintStat>();
			menuPaintStat20.icon.SetSprite("IconZoom");
			var text20 = camo.zoom > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat20.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_ZOOM")) + " " + text20 + camo.zoom.ToString() + (camo.zoomPercent ? "%" : string.Empty);
			menuPaintStat20.textMesh.maxChars = menuPaintStat20.textMesh.text.Length;
			menuPaintStat20.textMesh.Commit();
			num3 += menuPaintStat20.icon.GetBounds().size.x + num2 + menuPaintStat20.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat20.textMesh.text).size.x + num;
		}
		if (camo.stability != 0.0)
		{
			var obj21 = Instantiate(paintStatPrefab);
			obj21.transform.parent = infoBlock.transform;
			obj21.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat21 = obj21.GetComponent<MenuPaintStat>();
			menuPaintStat21.icon.SetSprite("IconStability");
			var text21 = camo.stability > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat21.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_STABILITY")) + " " + text21 + camo.stability.ToString() + (camo.stabilityPercent ? "%" : string.Empty);
			menuPaintStat21.textMesh.maxChars = menuPaintStat21.textMesh.text.Length;
			menuPaintStat21.textMesh.Commit();
			num3 += menuPaintStat21.icon.GetBounds().size.x + num2 + menuPaintStat21.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat21.textMesh.text).size.x + num;
		}
		if (camo.amount != 0.0)
		{
			var obj22 = Instantiate(paintStatPrefab);
			obj22.transform.parent = infoBlock.transform;
			obj22.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat22 = obj22.GetComponent<MenuPaintStat>();
			menuPaintStat22.icon.SetSprite("IconAmount");
			var text22 = camo.amount > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat22.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("WEAPON_AMOUNT")) + " " + text22 + camo.amount.ToString() + (camo.amountPercent ? "%" : string.Empty);
			menuPaintStat22.textMesh.maxChars = menuPaintStat22.textMesh.text.Length;
			menuPaintStat22.textMesh.Commit();
			num3 += menuPaintStat22.icon.GetBounds().size.x + num2 + menuPaintStat22.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat22.textMesh.text).size.x + num;
		}
		// Labelled with the helmet parts key and always shown as a percent.
		if (camo.battery != 0.0)
		{
			var obj23 = Instantiate(paintStatPrefab);
			obj23.transform.parent = infoBlock.transform;
			obj23.transform.localPosition = new Vector3(num3, 0f, 0f);
			var menuPaintStat23 = obj23.GetComponent<MenuPaintStat>();
			menuPaintStat23.icon.SetSprite("battery");
			var text23 = camo.battery > 0.0 ? "^C82bc0bFF+" : "^Cbc0b0bFF";
			menuPaintStat23.textMesh.text = Localization.GetTranslationForWord(Localization.GetWord("HELMET_PARTS_SPECIAL")) + " " + text23 + camo.battery + "%";
			menuPaintStat23.textMesh.maxChars = menuPaintStat23.textMesh.text.Length;
			menuPaintStat23.textMesh.Commit();
			num3 += menuPaintStat23.icon.GetBounds().size.x + num2 + menuPaintStat23.textMesh.GetEstimatedMeshBoundsForString(menuPaintStat23.textMesh.text).size.x + num;
		}
		// Centres the block on its total width and offsets it by 33.
		var num4 = num3 / 2f * -1f + 33f;
		// num5 is the width allowed before the block would reach the buttons, taken from the
		// buttons' x position.
		var num5 = (buttons.transform.localPosition.x - 380f) * 2f;
		// When the block is too wide it is shifted further left by half the excess plus 30. For
		// example, with buttons at x 600, num5 is 440. A width num3 of 500 gives -250 + 33 = -217,
		// minus (60 / 2 + 30) = -277.
		if (num3 > num5)
		{
			num4 -= (num3 - num5) / 2f + 30f;
		}
		// Lower bound for the shift. With buttons at x 600 the limit is -650, so -277 stays
		// unchanged.
		if (num4 < -(buttons.transform.localPosition.x + 50f))
		{
			num4 = -(buttons.transform.localPosition.x + 50f);
		}
		infoBlock.localPosition = new Vector3(num4, infoBlock.localPosition.y, infoBlock.localPosition.z);
	}

	/// <summary>
	/// Writes five values, in order, into the damage, speed, zoom, stability and amount rows of
	/// stats. Callers pass armor, seekpower, camouflage, battery and frequency into them in that
	/// order. applyPermament commits each new value through ApplyChangesPermanent. applyEasy only
	/// ever sets apply to true; a false argument leaves apply as it was.
	/// </summary>
	private void SetStats(double damage, double speed, double zoom, double stability, double amount, bool applyPermament, bool applyEasy)
	{
		stats.damage.GetComponent<MenuUpgradeStat>().current = (float)damage;
		if (applyPermament)
		{
			stats.damage.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		}
		if (applyEasy)
		{
			stats.damage.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		}
		stats.speed.GetComponent<MenuUpgradeStat>().current = (float)speed;
		if (applyPermament)
		{
			stats.speed.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		}
		if (applyEasy)
		{
			stats.speed.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		}
		stats.zoom.GetComponent<MenuUpgradeStat>().current = (float)zoom;
		if (applyPermament)
		{
			stats.zoom.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		}
		if (applyEasy)
		{
			stats.zoom.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		}
		stats.stability.GetComponent<MenuUpgradeStat>().current = (float)stability;
		if (applyPermament)
		{
			stats.stability.GetComponent<MenuUpgradeStat>().ApplyChangesPermanent();
		}
		if (applyEasy)
		{
			stats.stability.GetComponent<MenuUpgradeStat>().apply = applyEasy;
		}
		stats.amount.GetComponent<MenuUpgradeStat>().current = (float)amount;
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
