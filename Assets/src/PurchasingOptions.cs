/*
 * Purchase state of an item with timed delivery, whose delivery cost falls as the remaining time
 * runs down.
 */
using UnityEngine;

public class PurchasingOptions
{
    public int cost;
	public Money.MoneyTypes costType;
    public int deliveryCost = 0;
    public int deliveryTime = 0;
    public int purchaseTimeUTC = 0;
    public bool active = false;
    public bool owned = false;
    public bool delivered = false;

    public int DeliveryTimeLeft
    {
        get
        { 
            return System.Math.Max(0, purchaseTimeUTC + deliveryTime - Util.GetUTCUnixTimeSecsLikeInt());
        }
    }

    public int DeliveryCost
    {
        get
        {
            if (purchaseTimeUTC == 0)
                return deliveryCost;
            // Scales the cost by the remaining time, rounded up and at least 1: a cost of 100 with
            // a 3600 s delivery and 900 s left gives 25, and no time left gives 1.
            return System.Convert.ToInt32(System.Math.Max(1d, System.Math.Ceiling((double)deliveryCost * (double)DeliveryTimeLeft / (double)deliveryTime)));
        }
    }
}
