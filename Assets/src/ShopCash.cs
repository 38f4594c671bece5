/*
 * Plain data record of one shop offer: currency, price, discount fields, new and best flags, and
 * an ending time.
 */
using System;

public class ShopCash
{
    public Money.MoneyTypes moneyType;
    public float priceValue;
    public float discountPercent;
	public float priceWithoutDiscount;
	public SASku2.DiscountTypes discountType;
    public bool isNew;
    public bool isBest;
	public Int32 endingTime;
}
