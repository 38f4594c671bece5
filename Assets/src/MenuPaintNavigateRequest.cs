/*
 * Hooks a tk2d button so that a click opens the requested weapon menu, but only when that menu is
 * not already current and the selected item is a weapon. The click sound plays in every case.
 */
using UnityEngine;

public class MenuPaintNavigateRequest : MonoBehaviour {

	public MenuNavigator navigator;
	public MenuElements requestWeaponMenu;
	private tk2dUIItem button;
	
	void Start () {
		button = GetComponent<tk2dUIItem>();
		button.OnClick += OnClick;
	}
	
	void OnClick () {
		if( navigator.GetCurrentMenu() != requestWeaponMenu ){
			if( SniperArena.currentItem == SniperArena.Items.weapon ){				
				navigator.SetNextmenu( requestWeaponMenu );
			}
		}
		Sounds.gameMenu.PlaySound("click_button");
	}
}
