/*
 * Turns a tk2d button into a menu-switch request. On Start it resolves the navigator and the
 * target menu. Each click asks the navigator to move to that menu unless it is already current,
 * then plays the click sound. The static ShowMenu does the same lookup by menu name without
 * needing a button.
 */
using UnityEngine;

public class MenuNavigateRequest : MonoBehaviour {
	public MenuNavigator navigator;
	public MenuElements requestMenu;
	public string menuName;
	
	private tk2dUIItem button;
	
	void Start () {
		button = gameObject.GetComponent<tk2dUIItem>();
		button.OnClick += OnClick;
		if(navigator == null)
		{
			// With no navigator assigned, the first MenuNavigator found in the scene is used.
			navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		}

		// An assigned requestMenu takes priority. menuName is used only when requestMenu is empty:
		// it finds a sibling of the navigator with that name that carries MenuElements.
		if(!string.IsNullOrEmpty(menuName) && navigator != null && requestMenu == null)
		{
			Transform menu = navigator.transform.parent.FindChild(menuName);
			if(menu != null && menu.GetComponent<MenuElements>() != null)
			{
				requestMenu = menu.GetComponent<MenuElements>();
			}
			
		}
	}
	
	protected virtual void OnClick()
	{
		if(navigator.GetCurrentMenu() != requestMenu)
		{
			navigator.SetNextmenu(requestMenu);
		}

		Sounds.gameMenu.PlaySound("click_button");
	}

	public static void ShowMenu(string menuName)
	{
		MenuNavigator navigator = null;

		if(navigator == null && !string.IsNullOrEmpty(menuName))
		{
			navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;

			if(navigator != null)
			{
				Transform menu = navigator.transform.parent.FindChild(menuName);
				if(menu != null && menu.GetComponent<MenuElements>() != null)
				{
					MenuElements requestMenu = menu.GetComponent<MenuElements>();
					if(navigator.GetCurrentMenu() != requestMenu)
					{
						navigator.SetNextmenu(requestMenu);
					}
				}
				
			}
		}
	}
}
