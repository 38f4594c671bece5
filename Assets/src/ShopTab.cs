/*
 * Holds the shop section to show when the shop opens; it defaults to diamons.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour
{
	public static MenuShopBase.Sections tabWhenShopOpen = MenuShopBase.Sections.diamons;

}
