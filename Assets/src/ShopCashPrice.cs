/*
 * Holds one shop price and writes it to its text mesh; the icon and redLine are laid out by
 * ShopCashDiscount.
 */
using UnityEngine;
using System.Globalization;

public class ShopCashPrice : MonoBehaviour {

	public float price;
	public tk2dSprite icon;
	public tk2dTextMesh text;
	public tk2dSlicedSprite redLine;
	
	private NumberFormatInfo numberFormatInfo;


    public void SetPrice(float val)
    {
        price = val;
		
		// Invariant format with space grouping and no decimals, so 1500 shows as "1 500".
		numberFormatInfo = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = (" ");
		numberFormatInfo.NumberDecimalDigits = 0;
					
       text.text = price.ToString("n", numberFormatInfo);
       text.Commit();
    }
}
