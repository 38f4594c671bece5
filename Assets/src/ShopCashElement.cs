/*
 * Drives one shop offer tile. OnUpdate looks up the offer by the SKU name from the sibling
 * SAAndroidMenuBillingGetSkuDetails, fills in price, discount, banner and flags, and starts a
 * once-per-second countdown when an ending time is set. The buy button starts a store purchase
 * behind a spinner dialog, and GetInfoKey picks the localized description key that also decides
 * whether the info button shows. The countdown runs as a chain of coroutines started by name, so
 * OnEnable and OnDisable can restart and stop it, and isTicking keeps a second chain from
 * starting.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class ShopCashElement : MonoBehaviour
{
    public Money.MoneyTypes moneyType;
    public float priceValue;
    public float discountPercent;
	public float priceWithoutDiscount;
	public SASku2.DiscountTypes discountType;
    public bool isNew;
    public bool isBest;
    public bool isNow;
	public Int32 endingTime;
	
    public ShopCashPrice price;
    public ShopCashStock stock;
    public ShopCashDiscount discount;
    public GameObject newIcon;
    public tk2dTextMesh label;
    public tk2dTextMesh delivery;
    public tk2dUIItem buybutton;
	public GameObject spinerDialogPrefab;
	/// <summary>
	/// True from the first tick until OnDisable. It stays true after time runs out, so OnUpdate
	/// will not restart the countdown until the object is disabled.
	/// </summary>
	private bool isTicking = false;
	
	private SpinerDialog spinerDialog;
	private WebFormRequest wwwRequest;
	
	private SASku2.Type skuType;
	
	public GameObject infoBtn;

    private void Awake()
    {
    }

    public void OnUpdate()
    {
		// The SKU must have at least one item, because First throws on an empty sequence.
		SASku2 sku = Skus.GetSkuViaName(GetComponent<SAAndroidMenuBillingGetSkuDetails>().GetSku());
		skuType = sku.type;
		SASkuData skuData = sku.items.First();
		
        priceValue = skuData.amount;
        price.SetPrice(priceValue);
		
		if (infoBtn != null){
			infoBtn.SetActive(GetInfoKey()!=null);
		}
		
		// endingTime is replaced only for a running starter pack; otherwise it keeps its existing
		// value.
		if (skuType == SASku2.Type.STARTER_PACK){
			if (SAUser.starter_pack_time > 0){
				endingTime = SAUser.starter_pack_time_end();
			}	
		}
		
		discountPercent = sku.discount_percent;		
		priceWithoutDiscount = sku.price_without_discount;
		discountType = sku.discount_type;
		
		isNew = (sku.type == SASku2.Type.NEW);
		isBest = (sku.type == SASku2.Type.BEST);
		// isNew, isBest and isNow all come from the single sku.type, so at most one of the banner
		// blocks below runs. The exception is the VIP check, which runs last and overrides the
		// banner text and crown.
		isNow = (sku.type == SASku2.Type.NOW || sku.type==SASku2.Type.BOX);
		
		
		var img = GetComponentInChildren<ShopImage>();
		if (img != null){
			img.asset = sku.sku;
		}
		
		label.GetComponent<LocalizationTextMesh>().setWordIndex(sku.sku.ToUpper());	
		
		// This only warns; both the discount and the new icon are still shown.
		if (discountPercent != 0f && isNew){
			Debug.LogWarning("Only new or discount allowed!!!");
		}	

		if ((isNew || isBest)){
			stock.gameObject.SetActive(true);
			stock.SetText(Localization.GetTranslationForWordIndex("STOCK_TEXT"));
		}
		if (isNow){
			stock.gameObject.SetActive(true);
			stock.SetText(Localization.GetTranslationForWordIndex("LIMITED_OFFER"));
			
			stock.crown.GetComponent<Renderer>().enabled = true;
		}

        if (discountPercent != 0f)
        {
            discount.gameObject.SetActive(true);
            discount.SetDiscount(discountPercent, discountType, priceWithoutDiscount);
        }

        if (isNew)
        {
            stock.crown.GetComponent<Renderer>().enabled = false;
            newIcon.SetActive(true);
        }

        if (isBest)
        {
            stock.crown.GetComponent<Renderer>().enabled = true;
        }

		// Exact match required: a non-VIP user viewing a crystal offer priced at exactly 12.
		if (SAUser.vip_status == 0 && priceValue == 12f && skuData.type == SASkuData.Type.CRYSTALS){
			stock.gameObject.SetActive(true);
			stock.SetText(Localization.GetTranslationForWordIndex("VIP_1"));
			
			stock.crown.GetComponent<Renderer>().enabled = true;
		}

		if (endingTime != 0){
			this.MoveLabel();
		}
		
        if (isTicking == false &&  endingTime != 0)
        {
            // Started by name so that OnDisable can stop it with StopCoroutine using the same
            // name.
            StartCoroutine("TickDelivery");
        }
    }

    private void Start()
    {
        OnUpdate();
        buybutton.OnClick += OnBuyButtonClick;
        SAAndroidBilling.Instance.OnInventorySuccess += OnUpdateInventory;
    }
	
	private void OnBuyButtonClick(){
		if (NativePlugin.IsIOS() || NativePlugin.IsAndroid()){
			// Does nothing on platforms other than iOS and Android, while billing is not
			// initialised, or while another purchase is pending.
			if (SAAndroidBilling.Instance.isInited && SAAndroidBilling.Instance.IsPurchasePending == false){
				spinerDialog = CreateSpinerDialog(
					Localization.GetTranslationForWordIndex("PURCHASE_CHECK_HEADER"), 
					Localization.GetTranslationForWordIndex("PURCHASE_CHECK_MESSAGE")
				);
				spinerDialog.Show();
				ShopBoxMenu shopBoxMenu = GetComponentInParent<ShopBoxMenu>();
				// A positive gift_to_user_id on a parent ShopBoxMenu is passed to Purchase;
				// otherwise 0 is passed.
				if (shopBoxMenu != null && shopBoxMenu.gift_to_user_id > 0){
					SAAndroidBilling.Instance.Purchase(GetComponent<SAAndroidMenuBillingGetSkuDetails>().sku, shopBoxMenu.gift_to_user_id);
				}
				else{
					SAAndroidBilling.Instance.Purchase(GetComponent<SAAndroidMenuBillingGetSkuDetails>().sku, 0);
				}
				
			}

		}
		
	}
	
	private void OnUpdateInventory(){
	}
	
	private void OnEnable(){
		// OnEnable runs before Start, so on first activation this fires only if endingTime was
		// already set; otherwise OnUpdate starts the chain.
		if (this.isTicking == false && this.endingTime != 0){
            StartCoroutine("TickDelivery");
        }
		
	}
	
	private void OnDisable(){
        if (this.isTicking && this.endingTime != 0){
            StopCoroutine("TickDelivery");
			this.isTicking = false;
        }
	}
	
	private IEnumerator TickDelivery(){
		isTicking = true;
		
		if (skuType == SASku2.Type.STARTER_PACK){
			// Starter pack time goes into the stock banner, padded with spaces, which widens the
			// banner because ShopCashStock sizes its fill to the text.
			stock.SetText("      " + Util.TimeToString(endingTime - Util.GetUTCUnixTimeSecsLikeInt()) + "      ");
		}
		else{
			delivery.text = "^C999999ffОКОНЧАНИЕ ЧЕРЕЗ " + Words.GetEndingTime(Util.GetUTCUnixTimeSecsLikeInt(), endingTime, Words.ColorTypes.shop);
		}
				
        yield return new WaitForSeconds(1);
		
        // Each tick starts a fresh copy of itself while time remains, so the chain ends once the
        // current UTC second reaches endingTime.
        if (Util.GetUTCUnixTimeSecsLikeInt() < endingTime)
        {
            StartCoroutine("TickDelivery");
        }
        else
        {
            Debug.Log("Time is up!");
        }
	}
	
	private void MoveLabel(){
		
		// Starter packs show the countdown in the stock banner with its crown; other offers reveal
		// the delivery text instead.
		if (skuType == SASku2.Type.STARTER_PACK){
			stock.gameObject.SetActive(true);
			stock.crown.GetComponent<Renderer>().enabled = true;
		}
		else{
			delivery.GetComponent<Renderer>().enabled = true;
			
		}
	}
	
	private string GetInfoKey(){
		string shop_name = GetComponent<SAAndroidMenuBillingGetSkuDetails>().GetSku().ToUpper();
		
		// Prefers a per-server key, then a plain one: SKU gold on server 3 tries "GOLD_3_DESC",
		// then "GOLD_DESC", and otherwise returns null.
		string byserverkey = shop_name + "_" + ConnectionControl.get_last_server_id() + "_DESC";
		if(Localization.GetWordUnsafe(byserverkey)!=null){
			return byserverkey;	
		} 
		else {
			if(Localization.GetWordUnsafe(shop_name+"_DESC")!=null){
				return shop_name+"_DESC";
			} else {
				return null;	
			}
		}	
	}
	
	private void OnInfoBtn(){
		SASku2 sku = Skus.GetSkuViaName(GetComponent<SAAndroidMenuBillingGetSkuDetails>().GetSku());
		MessageGirl02Dialog child = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("MessageGirl07Dialog");
		child.SetHeader(Localization.GetTranslationForWordIndex(sku.sku.ToUpper()));
		child.SetMessage(string.Empty);
        InfoMenu info = child.GetComponentInChildren<InfoMenu>();
		info.LocalizationPrefix = this.GetInfoKey();
		child.Show();
	}
	
	private SpinerDialog CreateSpinerDialog(string header, string message)
    {
        // Parented under the DialogCamera's centre point and given high priority; the caller is
        // responsible for showing it.
        GameObject obj1 = Instantiate(this.spinerDialogPrefab);
        obj1.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        obj1.transform.localPosition = Vector3.zero;
        SpinerDialog child = obj1.GetComponent<SpinerDialog>();
        child.SetHeader(header);
        child.SetMessage(message);
        child.priority = DialogBasic.priorityHigh;
        return child;
    }
}
