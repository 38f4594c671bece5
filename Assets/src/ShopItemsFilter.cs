// Which skus belong to the shop of boxes
public static class ShopItemsFilter
{
	/// <summary>
	/// Predicate for sku lists; any sku type other than BOX is rejected.
	/// </summary>
	public static bool BoxFilter(SASku2 sku)
	{
		return sku.type == SASku2.Type.BOX;
	}
}
