using UnityEngine;

// State buttons of a customisation screen (camo, aero, handling): one shown at a time for menuCamo's tuning
public class MenuStateButtons : MonoBehaviour
{
	public MenuCamouflages menuCamo;
	public MenuStateButton upgrade;
	public MenuStateButton installed;
	public MenuStateButton required;
	public MenuStateButton requiredCup;
	public MenuStateButton requiredMaxPart;
	public MenuStateButton requiredTuning;

	/// <summary>
	/// Hides every other button (null slots are skipped) before showing btn. cup is used only by
	/// requiredCup.
	/// </summary>
	public void ShowButton(MenuStateButton btn, string text, int cup = 0)
	{
		foreach (MenuStateButton b in new MenuStateButton[] { upgrade, installed, required, requiredCup, requiredMaxPart, requiredTuning })
		{
			if (b != null && b != btn)
				b.gameObject.SetActive(false);
		}
		btn.gameObject.SetActive(true);
		Tunings.Tuning tuning = menuCamo.GetTuning(); // the shown button filled (its badge is found while active)
		if (btn == upgrade)
			btn.SetCost(text == "FREE" ? 0 : tuning.price);
		if (btn == required)
			btn.SetRequired(tuning.rankpoints_required, text);
		if (btn == requiredTuning || btn == requiredMaxPart)
			btn.SetRequiredTuning(tuning.tuning_required);
		if (btn == requiredMaxPart)
		{
			if (menuCamo.item == SniperArena.Items.weapon)
				btn.SetRequiredMaxPart(menuCamo.GetCurrentWeapon());
			else
				btn.SetRequiredMaxPart(menuCamo.GetCurrentHelmet());
		}
		if (btn == requiredCup)
			btn.SetRequiredCupIcon(cup);
		// Runs last, after activation, so the installed button's remains text can be filled.
		SetButtonText(btn, text);
	}

	public void SetButtonText(MenuStateButton btn, string text)
	{
		if (btn == installed && btn.gameObject.activeSelf) // hidden, its badge is not found: ShowButton fills it once shown
			btn.SetRemains(text);
	}
}
