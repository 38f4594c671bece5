/*
 * Turns a shop price into a discounted display: it shows the discount label and, for the two
 * layout types, strikes out the original price with a red line and adds a cloned text and icon
 * that carry the current price. It works on the ShopCashPrice in price, reading that object's
 * amount and moving its redLine, text and icon. Base positions are cached on the first SetDiscount
 * call and restored on every call, so repeated calls start from the same layout. CorrectRedLine
 * runs last and sets the line's final x and width.
 */
using UnityEngine;
using System.Globalization;

public class ShopCashDiscount : MonoBehaviour
{
	public tk2dTextMesh value;
	public float discount;
	public ShopCashPrice price;
	private NumberFormatInfo numberFormatInfo;
	private GameObject newPriceText;
	private GameObject newPriceIcon;
	
	/// <summary>
	/// Base local positions and the icon offset, captured once before any discount layout has moved
	/// them.
	/// </summary>
	private Vector3 redLine;
	private Vector3 text;
	private Vector3 icon;
	private float off;
	
	public float offset = 10f;
	public float spacing;
	private bool firstTime = true;
	
    /// <summary>
    /// A val of 20 shows "+20%". Types other than first and second get only the label and the
    /// CorrectRedLine pass.
    /// </summary>
    public void SetDiscount(float val, SASku2.DiscountTypes type, float priceWithoutDiscount){
		float offset2 = this.offset;
		
		this.discount = val;
		value.text = "+" + discount.ToString() + "%";
		
		value.Commit();
		
		// The restore below depends on this capture happening before the first layout change;
		// later calls reuse the captured values.
		if (firstTime){
			redLine = price.redLine.transform.localPosition;
			text = price.text.transform.localPosition;
			icon = price.icon.transform.localPosition;
			off = price.icon.GetComponent<GUITextPosCorrection>().offset;
			
			firstTime = false;
		}
		
		price.redLine.transform.localPosition = redLine;
		price.text.transform.localPosition = text;
		price.icon.transform.localPosition = icon;
		price.icon.GetComponent<GUITextPosCorrection>().offset = off;
		
		
		if(type == SASku2.DiscountTypes.first || type == SASku2.DiscountTypes.second){
			// Current price, read from the ShopCashPrice; ShopCashElement calls SetPrice on it
			// before calling here.
			float actual_price = (float)this.price.price;
			
			price.redLine.GetComponent<Renderer>().enabled = true;
		
			// Clones from a previous call are destroyed before new ones are made, so one clone
			// pair exists at a time.
			if(newPriceText!=null){
				Destroy(newPriceText);
			}
			newPriceText = (GameObject) Instantiate(price.text.gameObject);
			newPriceText.transform.parent = price.text.transform.parent;
			newPriceText.transform.localPosition = price.text.transform.localPosition;
			
			if(newPriceIcon!=null){
				Destroy(newPriceIcon);
			}
			newPriceIcon = (GameObject) Instantiate(price.icon.gameObject);
			newPriceIcon.transform.parent = price.icon.transform.parent;
			newPriceIcon.transform.localPosition = price.icon.transform.localPosition;
			
			tk2dTextMesh newPriceTexy = newPriceText.GetComponent<tk2dTextMesh>();
			
			// Invariant format with a space as thousands separator and no decimals: 12345 shows as
			// "12 345".
			numberFormatInfo = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
			numberFormatInfo.NumberGroupSeparator = (" ");
			numberFormatInfo.NumberDecimalDigits = 0;
			
			// After this, the original text shows the pre-discount price and the clone shows the
			// current price.
			this.price.text.text = priceWithoutDiscount.ToString("n", numberFormatInfo);
			this.price.text.Commit();
			
			newPriceTexy.text = actual_price.ToString("n", numberFormatInfo);
			newPriceTexy.Commit();		
			
			// The cloned icon now positions itself against the clone text rather than the
			// original.
			newPriceIcon.GetComponent<GUITextPosCorrection >().moneyText = newPriceTexy;
			
			
			
			
			
			
			// Side-by-side layout. With icon width 40, spacing 5, icon offset 30 and text width
			// 60, the line width is 40+10+|30-20|+60 = 120; with offset 10, the old price moves
			// left by 65 and the clone moves right by 65.
			if (type == SASku2.DiscountTypes.first){
				price.redLine.transform.localPosition = new Vector3(this.price.icon.transform.localPosition.x + (this.price.icon.GetBounds().size.x / 2f * -1f - this.spacing),
				                                                    price.redLine.transform.localPosition.y, price.redLine.transform.localPosition.z);
				
				price.redLine.dimensions = new Vector2(this.price.icon.GetBounds().size.x + this.spacing * 2f + 
				                                       Mathf.Abs(this.price.icon.GetComponent<GUITextPosCorrection>().offset - this.price.icon.GetBounds().size.x/2) +
				                                       this.price.text.GetEstimatedMeshBoundsForString(this.price.text.text).size.x, price.redLine.dimensions.y);
				
				float step = this.price.redLine.dimensions.x;
				
				price.redLine.transform.localPosition = new Vector3(price.redLine.transform.localPosition.x - step/2f - offset2/2f, price.redLine.transform.localPosition.y, price.redLine.transform.localPosition.z);
				this.price.text.transform.localPosition = new Vector3(this.price.text.transform.localPosition.x - step/2f - offset2/2f, this.price.text.transform.localPosition.y, this.price.text.transform.localPosition.z+2f);
				this.price.icon.transform.localPosition = new Vector3(this.price.icon.transform.localPosition.x, this.price.icon.transform.localPosition.y, this.price.icon.transform.localPosition.z+2f);			
	
	
				
				
				newPriceText.transform.localPosition = new Vector3(newPriceText.transform.localPosition.x + step/2f + offset2/2f ,
				                                                   newPriceText.transform.localPosition.y,
				                                                   newPriceText.transform.localPosition.z);
				this.price.icon.GetComponent<GUITextPosCorrection>().RecalculatePosition(false);
				
			}
			
			// Stacked layout: the original price and icon rise by 50, and the clone text and icon
			// drop by 20. The icon offset is cut by a quarter, for example from 40 to 30, before
			// its position is recalculated.
			if (type == SASku2.DiscountTypes.second){
				float[] positions = new float[] { -20f, 50f };
							
				price.redLine.transform.localPosition = new Vector3(this.price.icon.transform.localPosition.x + (this.price.icon.GetBounds().size.x / 2f * -0.85f), 
				                                                    price.redLine.transform.localPosition.y + positions[1], 
				                                                    price.redLine.transform.localPosition.z);
				
				price.redLine.dimensions = new Vector2(this.price.icon.GetBounds().size.x + this.spacing * 2f + 
				                                       Mathf.Abs(this.price.icon.GetComponent<GUITextPosCorrection>().offset - this.price.icon.GetBounds().size.x/2) + 
				                                       this.price.text.GetEstimatedMeshBoundsForString(this.price.text.text).size.x, price.redLine.dimensions.y);
				
				this.price.text.transform.localPosition = new Vector3(this.price.text.transform.localPosition.x - 5f, this.price.text.transform.localPosition.y + positions[1], this.price.text.transform.localPosition.z+2f);
				this.price.icon.transform.localPosition = new Vector3(this.price.icon.transform.localPosition.x, this.price.icon.transform.localPosition.y + positions[1], this.price.icon.transform.localPosition.z+2f);		
	
				newPriceText.transform.localPosition = new Vector3(newPriceText.transform.localPosition.x ,
				                                                   newPriceText.transform.localPosition.y + positions[0],
				                                                   newPriceText.transform.localPosition.z);
				
				newPriceIcon.transform.localPosition = new Vector3(newPriceIcon.transform.localPosition.x ,
				                                                   newPriceIcon.transform.localPosition.y + positions[0],
				                                                   newPriceIcon.transform.localPosition.z);
				
				this.price.icon.GetComponent<GUITextPosCorrection>().offset -= this.price.icon.GetComponent<GUITextPosCorrection>().offset*0.25f;
				this.price.icon.GetComponent<GUITextPosCorrection>().RecalculatePosition(false);
				
			}
		}
		
		// Runs for every type and overwrites the red line's x and width set above; in the stacked
		// layout the raised y is kept.
		this.CorrectRedLine();
    }
	
	/// <summary>
	/// Starts the line at the icon's left edge. Its width is the icon width, plus the icon offset's
	/// distance from half that width, plus the price text width: 40 + |30-20| + 60 = 110 with the
	/// earlier numbers.
	/// </summary>
	private void CorrectRedLine(){
		price.redLine.transform.localPosition = new Vector3(this.price.icon.transform.localPosition.x - this.price.icon.GetBounds().size.x / 2f, price.redLine.transform.localPosition.y, price.redLine.transform.localPosition.z);
		
		price.redLine.dimensions = new Vector2(this.price.icon.GetBounds().size.x + 
		                                       Mathf.Abs(this.price.icon.GetComponent<GUITextPosCorrection>().offset - this.price.icon.GetBounds().size.x/2) + 
		                                       	this.price.text.GetEstimatedMeshBoundsForString(this.price.text.text).size.x, price.redLine.dimensions.y);
	}
}
