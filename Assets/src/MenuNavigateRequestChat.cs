/*
 * Sets which chat tab opens, then navigates. When the parent menu's map select is in battle mode 6
 * and a map is centred, the platoon tab is derived from that map.
 */
using UnityEngine;

public class MenuNavigateRequestChat : MenuNavigateRequest {

	protected override void OnClick()
	{
		MenuElements parentMenu = GetComponentInParent<MenuElements>();
		MapSelectMenu selectMenu = parentMenu.GetComponentInChildren<MapSelectMenu>(true);

		if(selectMenu != null && selectMenu.GetCurrentBattleMode() == 6)
		{
			MenuMapElement map = selectMenu.elementMiddle.GetComponentInChildren<MenuMapsScroll>().CurrentMenuMapElement();
			if(map != null)
			{
				// A platoon_id of 2 gives Sections value 4, and 3 gives 5.
				ChatMenuTab.platoonTabWhenChatOpen = (ChatMenuElements.Sections)(4 + (map.platoon_id - 2));
			}
		}

		ChatMenuTab.tabWhenChatOpen = ChatMenuTab.currentSection;
		base.OnClick();
	}
}
