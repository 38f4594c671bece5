/*
 * Sends the player to the right shop screen or to the stamina panel when they cannot afford
 * something. The instance is a singleton that is found or created lazily. The two currency
 * handlers only act in the menu scene. If the shop menu is already current, they switch its tab
 * directly. Otherwise they store the wanted tab in ShopTab.tabWhenShopOpen before asking the
 * navigator to open the shop, so the tab is chosen when the shop arrives. The stamina handler just
 * clicks the stamina control if one exists.
 */
using UnityEngine;

public class MenuNotEnoughMoney : MonoBehaviour {
	
	private static MenuNotEnoughMoney instance_;
	public static MenuNotEnoughMoney Instance{
		get {
			
			// Searches the scene for an existing component first and only builds a new
			// "NotEnoughMoney" object if none is found, so later calls return the cached instance.
			if( instance_ == null ){
				instance_ = FindObjectOfType( typeof( MenuNotEnoughMoney ) ) as MenuNotEnoughMoney;
				if( instance_ == null ){
					GameObject _go = new GameObject( "NotEnoughMoney" );
					instance_ = _go.AddComponent<MenuNotEnoughMoney>();
				}
			}
			return instance_;
		}		
	}
	
	public void NotEnoughDollars(){
		if( SniperArena.currentSceneName == SniperArena.SceneNames.Menu ){
			MenuNavigator navigator = FindObjectOfType( typeof(MenuNavigator) ) as MenuNavigator;
			MenuElements nextMenu = GameObject.Find("ShopBaseMenu").GetComponent<MenuElements>();
			
			if( navigator.GetCurrentMenu() == nextMenu ){
				MenuShopBase shop = GameObject.Find("ShopBaseMenuElements").GetComponent<MenuShopBase>() as MenuShopBase;
				shop.SetTab( MenuShopBase.Sections.cash );				
			}else{
				ShopTab.tabWhenShopOpen = MenuShopBase.Sections.cash;
				navigator.SetNextmenu( nextMenu );
			}
		}
		if( SniperArena.APP_DEBUGMODE ) Debug.Log("Недостаточно баксов");
	}
	public void NotEnoughCrystals(){
		if( SniperArena.currentSceneName == SniperArena.SceneNames.Menu ){
			MenuNavigator navigator = FindObjectOfType( typeof(MenuNavigator) ) as MenuNavigator;
			MenuElements nextMenu = GameObject.Find("ShopBaseMenu").GetComponent<MenuElements>();
			
			if( navigator.GetCurrentMenu() == nextMenu ){
				MenuShopBase shop = GameObject.Find("ShopBaseMenuElements").GetComponent<MenuShopBase>() as MenuShopBase;
				shop.SetTab( MenuShopBase.Sections.diamons );				
			}else{
				ShopTab.tabWhenShopOpen = MenuShopBase.Sections.diamons;
				navigator.SetNextmenu( nextMenu );
			}
		}
		if( SniperArena.APP_DEBUGMODE ) Debug.Log("Недостаточно кристалов");
	}
	public void NotEnoughStamina(){
		// set stamina active & navigate to it
		
		MenuStamina stamina = (MenuStamina)FindObjectOfType(typeof(MenuStamina));
		if( stamina !=null ) stamina.OnClick();
		Debug.Log("Недостаточно стамины");
	}
}
