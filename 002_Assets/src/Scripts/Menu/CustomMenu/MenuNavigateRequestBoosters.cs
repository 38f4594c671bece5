using UnityEngine;

public class MenuNavigateRequestBoosters : MenuNavigateRequest {

	protected override void OnClick()
	{
		MenuShopBase shopBase = requestMenu.GetComponentInChildren<MenuShopBase>(true);
		shopBase.currentSection = MenuShopBase.Sections.boosters;

		base.OnClick();
	}
}
