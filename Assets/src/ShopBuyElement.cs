/*
 * Init draws an item's icon, price and currency icon and binds the buy button; a click pays
 * locally first and only on success asks the server to buy, otherwise it opens the
 * not-enough-money notice for that currency.
 */
using UnityEngine;

// One row of the shop for in-game money: an avatar, emblem, flag or booster with its price and buy button
public class ShopBuyElement : MonoBehaviour
{
	public tk2dSprite icon;
	public tk2dTextMesh price;
	public GameObject dollarsIcon;
	public GameObject crystalsIcon;
	public tk2dUIItem buyButton;
	private ShopItem item;

	public void Init(ShopItem item)
	{
		this.item = item;
		// The icon is set only when the group's table holds the item; otherwise the sprite stays
		// as it was.
		if (item.group == Shop.Groups.Flags && Shop.flags.ContainsKey(item.item_id))
			icon.SetSprite(Shop.flags[item.item_id]);
		if (item.group == Shop.Groups.Avatars && Shop.avatars.ContainsKey(item.item_id))
			icon.SetSprite(Shop.avatars[item.item_id].name);
		if (item.group == Shop.Groups.Emblems && Shop.emblems.ContainsKey(item.item_id))
			icon.SetSprite(Shop.emblems[item.item_id].name);
		if (item.group == Shop.Groups.Boosters && Shop.boosters.ContainsKey(item.item_id))
			icon.SetSprite(Shop.boosters[item.item_id].name);
		// The "n" format adds group separators and the decimals set by the number format the game
		// supplies.
		price.text = item.price.ToString("n", Util.GetNumberFormat());
		dollarsIcon.SetActive(item.money_type == Money.MoneyTypes.Dollars);
		crystalsIcon.SetActive(item.money_type == Money.MoneyTypes.Crystals);
		buyButton.OnClick += OnBuy;
	}

	private void OnBuy()
	{
		if (Money.Pay(item.price, item.money_type))
			SocketServerLink.GetServer().BuyShopItem(item);
		else if (item.money_type == Money.MoneyTypes.Dollars)
			MenuNotEnoughMoney.Instance.NotEnoughDollars();
		else
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
	}
}
