/*
 * On each enable the bottom scroll is rebuilt for the active weapon and moved to its handling
 * tuning, or to element 1 when handling_type is 0, and lock badges are refreshed. Selecting an
 * element looks up the weapon type's handling tuning, shows its name and picks exactly one state
 * button: a locked reason, upgrade, or installed with the battles left. ApplyStats recalculates
 * the weapon's attributes.
 */
using UnityEngine;

// The weapon handling screen: the active weapon's handling tunings in the bottom scroll, the chosen one's state button (MenuWeaponServiceButtons)
public class MenuWeaponService : MenuCamouflages
{
	public tk2dTextMesh namehandling;

	void Start()
	{
		// Subscribed once in Start, while the scroll setup runs on every enable.
		bottomNavigator.OnPoseChange += OnBottomItemSelect;
	}

	void OnEnable()
	{
		bottomNavigator.Init(true);
		bottomNavigator.UnLockScroll();
		activeWeapon = Weapons.GetActiveWeapon();
		bottomNavigator.GoToCamoElement(activeWeapon.handling_type != 0 ? activeWeapon.handling_type : 1);
		LockBottomButtons();
	}

	public override void LockBottomButtons()
	{
		foreach (Transform child in bottomNavigator.elements)
		{
			Transform icon = child.Find("Icon");
			Tunings.Tuning tn = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, activeWeapon.type, child.GetComponent<MenuTuningBtn>().tuningType);
			if (icon != null && tn != null)
				icon.GetChild(0).gameObject.SetActive(!tn.IsRequirementsMet() && ServerData.GetTuningReward(Tunings.TuningGroups.WeaponHandling, tn.tuningType) == 0);
		}
	}

	void OnBottomItemSelect(Transform t)
	{
		MenuTuningBtn btn = t == null ? null : t.GetComponent<MenuTuningBtn>();
		if (btn == null || activeWeapon == null)
			return;
		selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, activeWeapon.type, btn.tuningType);
		if (selectedcamo == null)
			return;
		int reward = ServerData.GetTuningReward(Tunings.TuningGroups.WeaponHandling, selectedcamo.tuningType);
		namehandling.text = selectedcamo.DefaultName;
		// A nonzero reward unlocks the tuning even when its requirements are unmet.
		if (!selectedcamo.IsRequirementsMet() && reward == 0)
		{
			// The reasons are tested in order: a required tuning first, then a cup the player
			// lacks, and otherwise the rank requirement.
			if (selectedcamo.tuning_required != 0)
				buttons.ShowButton(buttons.requiredTuning, null);
			else if (selectedcamo.cup_required > 0 && SAUser.cups[selectedcamo.cup_required] == 0)
				buttons.ShowButton(buttons.requiredCup, null, selectedcamo.cup_required);
			else
				buttons.ShowButton(buttons.required, null);
		}
		else if (activeWeapon.handling_type != selectedcamo.tuningType)
		{
			// With a reward the text is "FREE", which ShowButton turns into a cost of 0 instead of
			// the tuning price.
			buttons.ShowButton(buttons.upgrade, reward == 0 ? null : "FREE");
		}
		else
		{
			// This branch is reached only when the tuning is already the weapon's handling; the
			// text is built from the remaining uses and a plural form of BATTLES.
			buttons.ShowButton(buttons.installed, string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES_2")), activeWeapon.handling_leftuses, Localization.GetTranslationForWordIndex("BATTLES", activeWeapon.handling_leftuses)));
		}
	}

	public override void ApplyStats()
	{
		Weapons.RecaculateAttributes(activeWeapon);
	}
}
