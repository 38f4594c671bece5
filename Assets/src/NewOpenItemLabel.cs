/*
 * IsNew decides the kind of item by the first matching component above this object. It checks for
 * a weapon button, then a helmet button, then a tuning button inside a camouflage screen. OnEnable
 * only reads the flag, while CheckAndGo also clears it.
 */
using UnityEngine;

// "New" badge on a bottom scroll button of a newly opened weapon, helmet or tuning.
// CheckAndGo: if the item is new, marks it seen, hides the badge, moves the scroll to it and answers true.
public class NewOpenItemLabel : MonoBehaviour
{
	public GameObject label;

	void OnEnable()
	{
		label.SetActive(IsNew(false));
	}

	public bool CheckAndGo()
	{
		if (!IsNew(true))
			return false;
		label.SetActive(false);
		BottomScroll scroll = GetComponentInParent<BottomScroll>();
		if (scroll != null && scroll.elements != null)
		{
			foreach (Transform element in scroll.elements)
			{
				// IsChildOf is also true for the element itself, so the element that holds this
				// label is matched.
				if (transform.IsChildOf(element))
				{
					scroll.GoToElement(element);
					break;
				}
			}
		}
		return true;
	}

	private bool IsNew(bool hide)
	{
		MenuArmoryWeaponButton wb = GetComponentInParent<MenuArmoryWeaponButton>();
		if (wb != null)
		{
			Weapon w = Weapons.GetWeaponViaType(wb.weaponType);
			// An unknown weapon type counts as not new.
			if (w == null || !ItemOpenedNotificator.WeaponBeigeShow(w)) return false;
			if (hide) ItemOpenedNotificator.WeaponBeigeHide(w);
			return true;
		}
		MenuArmoryHelmetsButton hb = GetComponentInParent<MenuArmoryHelmetsButton>();
		if (hb != null)
		{
			Helmet h = Helmets.GetHelmetViaType(hb.helmetType);
			if (h == null || !ItemOpenedNotificator.HelmetBeigeShow(h)) return false;
			if (hide) ItemOpenedNotificator.HelmetBeigeHide(h);
			return true;
		}
		MenuTuningBtn tb = GetComponentInParent<MenuTuningBtn>();
		MenuCamouflages menu = GetComponentInParent<MenuCamouflages>();
		if (tb == null || menu == null)
			return false;
		// The tuning group comes from the screen's class: helmet aero, then helmet camo, and any
		// other screen uses WeaponCamo.
		Tunings.TuningGroups group = menu is MenuHelmetAero ? Tunings.TuningGroups.HelmetAero
			: menu is MenuHelmetCamouflages ? Tunings.TuningGroups.HelmetCamo : Tunings.TuningGroups.WeaponCamo;
		Tunings.Tuning t = Tunings.GetTuning(group, tb.tuningType);
		if (t == null || !ItemOpenedNotificator.TuningBeigeShow(t)) return false;
		if (hide) ItemOpenedNotificator.TuningBeigeHide(t);
		return true;
	}
}
