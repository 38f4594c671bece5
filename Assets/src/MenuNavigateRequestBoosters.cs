using UnityEngine;

/// <summary>
/// Selecting boosters before the base click runs means whatever it opens already sees the boosters
/// section.
/// </summary>
public class MenuNavigateRequestBoosters : MenuNavigateRequest {

	protected override void OnClick()
	{
		MenuShopBase shopBase = requestMenu.GetComponentInChildren<MenuShopBase>(true);
		shopBase.currentSection = MenuShopBase.Sections.boosters;
		ShopTab.tabWhenShopOpen = MenuShopBase.Sections.boosters; // the shop's first opening takes its section from here

		base.OnClick();
	}
}
