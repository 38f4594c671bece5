/*
 * Runs in-app purchases on Google Play and iOS through OpenIAB, and on the Amazon appstore through
 * its IAP plugin. Each purchase is checked by the game server before it is consumed. Init or
 * AmazonInit registers the store callbacks and starts the connection. A successful connection
 * leads to a store query that fills MyInventory with prices and any purchases not yet consumed. A
 * purchase success, whether new or resumed from inventory, is posted to the verify endpoint, and
 * the server reply triggers consumption and analytics. The shared lastPurchase field links these
 * asynchronous steps, so one purchase at a time is tracked through verification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OnePF;
using SimpleJSON;
using System;
using com.amazon.device.iap.cpt;
using TuneSDK;
using Facebook.Unity;

/// <summary>
/// Single scene-persistent component, reached through Instance by menu code and price labels.
/// </summary>
public class SAAndroidBilling : MonoBehaviour
{
    /// <summary>
    /// Parameterless notification type used for the connection and inventory events below.
    /// </summary>
    public delegate void OnBillingResultDgt();
    /// <summary>
    /// Raised by billingSupportedEvent for OpenIAB stores, or by OnAmazonGetUserData when Amazon
    /// returns user data successfully.
    /// </summary>
    public OnBillingResultDgt OnConnectionSuccess;
    public OnBillingResultDgt OnConnectionError;

    /// <summary>
    /// Set by billingSupportedEvent or OnAmazonProductData; RequestInventory does nothing while it
    /// is false.
    /// </summary>
    private bool _isInited;
    public bool isInited { get { return this._isInited; } }

    /// <summary>
    /// SKU of the purchase that has started but not been answered yet; an empty string means none
    /// is pending. The success and failure callbacks clear it.
    /// </summary>
    public string _purchasePending = string.Empty;
    public string PurchasePending { get { return this._purchasePending; } }
    public bool IsPurchasePending { get { return this._purchasePending.Length > 0; } }
    /// <summary>
    /// Filled from Amazon user data, or "ERROR" if that request fails, and sent to the server as
    /// amazon_id.
    /// </summary>
    public string amazon_user_id = string.Empty;

    /// <summary>
    /// Raised after an OpenIAB inventory query or Amazon product data arrives; price labels
    /// subscribe to it to refresh their text.
    /// </summary>
    public OnBillingResultDgt OnInventorySuccess;
    /// <summary>
    /// Set at the end of Init so the store event subscriptions and store setup happen only once.
    /// AmazonInit also returns early once it is set.
    /// </summary>
    private bool ListnersAdded = false;


    /// <summary>
    /// Holds store SKU details and unconsumed purchases, and is set to null after a failed query.
    /// SendWebRequest and the verify response read prices from it, so it must contain the SKU's
    /// details by then.
    /// </summary>
    public Inventory MyInventory;
    /// <summary>
    /// Only the most recent verify request is kept; its response handler unsubscribes and destroys
    /// its GameObject.
    /// </summary>
    private WebFormRequest wwwRequest;
    /// <summary>
    /// Purchase currently going through verification; the verify response, the consume step and the
    /// socket success handler all read it.
    /// </summary>
    private Purchase lastPurchase;

    /// <summary>
    /// Prevents overlapping inventory queries. It is cleared by the inventory success and failure
    /// callbacks, or by the Amazon purchase-updates callback.
    /// </summary>
    public bool IsRequestingInventory;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    private static SAAndroidBilling _instance;
    public static SAAndroidBilling Instance { get { return _instance; } }

    void Awake()
    {
        if (Application.isPlaying)
        {
            // Keeps the object across scene loads so store callbacks still have a live target.
            DontDestroyOnLoad(this.gameObject);
        }

        _instance = this.GetComponent<SAAndroidBilling>();




    }
    /// <summary>
    /// The force flag has an effect only on iOS, where it lets a second call run the OpenIAB setup
    /// again.
    /// </summary>
    public void Init(bool force = false)
    {
        if (!this.ListnersAdded)
        {
            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }
        // If Init was already called, it returns here unless force is true on iOS. For example, a
        // repeat call on Google returns, and so does a repeat iOS call without force.
        if (this.ListnersAdded && (!force || !NativePlugin.IsIOS())) { return; }

        if (NativePlugin.IsGoogle())
        {
            UnityEngine.Debug.Log("openiab init android");
            string[] parts = new string[]
        {
            "GOOGLE_PLAY_KEY_PART_0",
            "GOOGLE_PLAY_KEY_PART_1",
            "GOOGLE_PLAY_KEY_PART_2",
            "GOOGLE_PLAY_KEY_PART_3",
            "GOOGLE_PLAY_KEY_PART_4",
            "GOOGLE_PLAY_KEY_PART_5",
            "GOOGLE_PLAY_KEY_PART_6",
            "GOOGLE_PLAY_KEY_PART_7",
            "GOOGLE_PLAY_KEY_PART_8",
            "GOOGLE_PLAY_KEY_PART_9"
        };
            // The key is built by joining the parts in the order of this index array, so parts[0]
            // comes first, then parts[8], parts[3], and so on.
            int[] indexies = new int[] { 0, 8, 3, 2, 7, 4, 6, 5, 9, 1 };
            string key = string.Empty;
            for (int i = 0; i < 10; i++)
                key += parts[indexies[i]];
            Options opt = new Options();
            // Because this is fixed to false, every store name, key entry and SKU mapping below
            // resolves to the Google store.
            bool USE_AMAZON_STORE = false;
            opt.checkInventoryTimeoutMs = 20000;
            opt.discoveryTimeoutMs = 10000;
            // Local signature checks are skipped, and no inventory check happens at init. The
            // receipt and signature are sent to the server's verify endpoint instead.
            opt.checkInventory = false;
            opt.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
            opt.prefferedStoreNames = new string[] { USE_AMAZON_STORE ? OpenIAB_Android.STORE_AMAZON : OpenIAB_Android.STORE_GOOGLE };
            opt.availableStoreNames = new string[] { USE_AMAZON_STORE ? OpenIAB_Android.STORE_AMAZON : OpenIAB_Android.STORE_GOOGLE };
            opt.storeKeys = new Dictionary<string, string>() {
            {
                USE_AMAZON_STORE ? OpenIAB_Android.STORE_AMAZON : OpenIAB_Android.STORE_GOOGLE, key
            }
        };
            opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            foreach (var sku in Skus.GetSkus())
            {

                // Each game SKU maps to the identical store SKU on Google.
                OpenIAB.mapSku(sku.sku, 
                    USE_AMAZON_STORE ? OpenIAB_Android.STORE_AMAZON : OpenIAB_Android.STORE_GOOGLE, sku.sku);

                
            }
            OpenIAB.init(opt);
        }
        else if (NativePlugin.IsIOS())
        {
            UnityEngine.Debug.Log("openiab init ios");
            Options opt = new Options();
            opt.checkInventoryTimeoutMs = 20000;
            opt.discoveryTimeoutMs = 10000;
            opt.checkInventory = false;
            opt.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
            opt.prefferedStoreNames = new string[] { OpenIAB_iOS.STORE };
            opt.availableStoreNames = new string[] { OpenIAB_iOS.STORE };
            opt.storeKeys = new Dictionary<string, string>() {
            {
                OpenIAB_iOS.STORE, "YOUR_IOS_STORE_KEY"
            }
        };
            opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            foreach (var sku in Skus.GetSkus())
            {
                // iOS store IDs are the game SKU with "a" appended, so "gems" maps to "gemsa".
                // purchaseSucceededEvent removes the trailing "a" again.
                OpenIAB.mapSku(sku.sku, OpenIAB_iOS.STORE, sku.sku + "a");
            }
            UnityEngine.Debug.Log("openiab init sku size " + Skus.GetSkus().Count); 
            OpenIAB.enableDebugLogging(true);
            OpenIAB.init(opt);
        }
        else if (NativePlugin.IsAmazon())
        {
            // On Amazon this only asks for product data. The reply goes to OnAmazonProductData,
            // which needs the listener and MyInventory that AmazonInit creates, so AmazonInit must
            // run first.
            IAmazonIapV2 iap = AmazonIapV2UnityAndroid.Instance;
            SkusInput products = new SkusInput();
            products.Skus = new List<string>();
            foreach (var sku in Skus.GetSkus())
            {
                products.Skus.Add(sku.sku);
            }
            iap.GetProductData(products);
        }
        ListnersAdded = true;
    }

    /// <summary>
    /// Coroutine that calls billingSupportedEvent after a two-second wait.
    /// </summary>
    IEnumerator BSE()
    {
        yield return new WaitForSeconds(2); 
        billingSupportedEvent();
    } 
    /// <summary>
    /// Returns if Init already ran. Otherwise it creates an empty Inventory for the Amazon
    /// callbacks to fill, and registers them. The user-data reply arrives in OnAmazonGetUserData.
    /// </summary>
    public void AmazonInit()
    { 
        UnityEngine.Debug.Log("amazon store init");
        if (this.ListnersAdded) return;

        if (NativePlugin.IsAmazon())
        {
            IAmazonIapV2 iap = AmazonIapV2UnityAndroid.Instance;
            MyInventory = new Inventory();
            iap.AddGetUserDataResponseListener(OnAmazonGetUserData);
            iap.AddPurchaseResponseListener(OnAmazonPurchase);
            iap.AddGetProductDataResponseListener(OnAmazonProductData);
            iap.AddGetPurchaseUpdatesResponseListener(OnAmazonPurchaseData);

            RequestOutput requestId = iap.GetUserData();
        }
    }
    /// <summary>
    /// Marks billing ready, then starts an inventory query with no SKU list. The result arrives in
    /// queryInventorySucceededEvent.
    /// </summary>
    private void billingSupportedEvent()
    {
        _isInited = true;
        UnityEngine.Debug.Log("billingSupportedEvent");
        OpenIAB.queryInventory();

        if (OnConnectionSuccess != null) { OnConnectionSuccess(); }
    }
    private void billingNotSupportedEvent(string error)
    {
        UnityEngine.Debug.Log("billingNotSupportedEvent: " + error);
        if (OnConnectionError != null) { OnConnectionError(); }
    }
    private void queryInventorySucceededEvent(Inventory inventory)
    {
        UnityEngine.Debug.Log("queryInventorySucceededEvent: " + inventory);
        // A null result keeps the previous MyInventory, if there was one.
        if (inventory != null) 
        		MyInventory = inventory;
        
        this.IsRequestingInventory = false;
        if (MyInventory != null)
        {
            if (OnInventorySuccess != null) { OnInventorySuccess(); }
            // Only the first unconsumed purchase is resumed, because lastPurchase tracks one
            // purchase at a time. Any others stay in the inventory until a later query.
            foreach (var p in MyInventory.GetAllPurchases())
            {
                ContinuePausedPurchase(p.Sku);
                break;
            }
        }
    }

    /// <summary>
    /// Replays the success path for a purchase that is still in MyInventory, so it gets verified
    /// and consumed. MyInventory must not be null.
    /// </summary>
    public void ContinuePausedPurchase(string sku)
    {
        Purchase p = MyInventory.GetPurchase(sku);
        if (p != null)
        {
            purchaseSucceededEvent(p);
        }
    }

    private void queryInventoryFailedEvent(string error)
    {
        UnityEngine.Debug.Log("queryInventoryFailedEvent: " + error);
        MyInventory = null;
        IsRequestingInventory = false;
    }

    private void purchaseSucceededEvent(Purchase purchase)
    {
        CloseSpinerDialog();
        // Removes the iOS suffix added in Init. This applies to any SKU ending in "a", for example
        // "gemsa" becomes "gems".
        if (purchase.Sku.EndsWith("a")) { purchase.Sku = purchase.Sku.Substring(0, purchase.Sku.Length - 1); }
        _purchasePending = string.Empty; 
        lastPurchase = purchase;
        UnityEngine.Debug.Log("purchaseSucceededEvent: " + purchase.Serialize());

        SendWebRequest(purchase);
    }

    /// <summary>
    /// Builds and sends the server verification form for the purchase. The reply is handled by
    /// OnAndroidVerifyResponse.
    /// </summary>
    private void SendWebRequest(Purchase purchase)
    {
        GameObject go = new GameObject("wwwform_" + purchase.Sku);
        wwwRequest = go.AddComponent<WebFormRequest>();
        wwwRequest.zendAction = "/androidbilling/verify";
        wwwRequest.fields = new List<WebFormRequest.Field>();
        // For a gift, the recipient goes in user_id and the current user in sender_id; otherwise
        // the current user is user_id and sender_id is 0.
        if (current_gift_user_id > 0)
        {
            wwwRequest.fields.Add(
                new WebFormRequest.Field()
                {
                    name = "user_id",
                    value = current_gift_user_id.ToString()
                }
            );
            wwwRequest.fields.Add(
                new WebFormRequest.Field()
                {
                    name = "sender_id",
                    value = SAUser.USER_DB_ID.ToString()
                }
            );
        }
        else
        {
            wwwRequest.fields.Add(
                new WebFormRequest.Field()
                {
                    name = "user_id",
                    value = SAUser.USER_DB_ID.ToString()
                }
            );
            wwwRequest.fields.Add(
                new WebFormRequest.Field()
                {
                    name = "sender_id",
                    value = 0.ToString()
                }
            );
        }

        if (NativePlugin.IsAndroid())
        {
            wwwRequest.fields.Add(
                new WebFormRequest.Field()
                {
                    name = "originalJson",
                    value = purchase.OriginalJson
                }
            );
        }
        else if (NativePlugin.IsIOS())
        {
            // The iOS receipt comes from the native plugin and is stored on lastPurchase for the
            // Tune event later. "0" is sent when it is empty.
            string receipt = NativePlugin.GetReceipt();
            lastPurchase.Receipt = receipt;
            wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "originalJson",
                value = string.IsNullOrEmpty(receipt) ? "0" : receipt
            }
        );
        }
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "signature",
                value = string.IsNullOrEmpty(purchase.Signature) ? "0" : purchase.Signature
            }
        );
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "sku",
                value = purchase.Sku
            }
        );
        // The price and currency come from the store's SKU details, which must already be in
        // MyInventory.
        SkuDetails sku = MyInventory.GetSkuDetails(purchase.Sku);
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "price",
                value = sku.PriceValue
            }
        );
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "price_default",
                value = "0"
            }
        );
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "currency",
                value = sku.CurrencyCode
            }
        );
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "platform",
                value = NativePlugin.GetPlatformID().ToString()
            }
        );
        // For Amazon purchases, OrderId holds the Amazon receipt ID.
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "orderId",
                value = purchase.OrderId
            });

        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "amazon_id",
                value = NativePlugin.IsAmazon() ? Instance.amazon_user_id : "0"
            }
        );

        // Sends the numeric PurchaseState; the Amazon paths set it to 0.
        wwwRequest.fields.Add(
            new WebFormRequest.Field()
            {
                name = "refund",
                value = purchase.PurchaseState.ToString()
            });

        wwwRequest.OnResponse += OnAndroidVerifyResponse;
        wwwRequest.Send();
    }

    private void CloseSpinerDialog()
    {
        DialogCamera.Instance.CloseAllSpinerDialogs();
    }

    /// <summary>
    /// Clears pending state. Error code 7 triggers an inventory query, which can find the purchase
    /// in the store and resume it through queryInventorySucceededEvent.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        _purchasePending = string.Empty;
        lastPurchase = null;
        UnityEngine.Debug.Log("purchaseFailedEvent: " + errorMessage);
        if (errorCode == 7) { RequestInventory(); }
        CloseSpinerDialog();
    }

    /// <summary>
    /// Outside the Menu scene, it only closes the spinner. In the Menu scene, it subscribes for the
    /// socket server's confirmation and asks it to check the SKU; the handler unsubscribes itself.
    /// </summary>
    void ConsumePurchaseSucceededEvent(Purchase purchase)
    {
        UnityEngine.Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        CloseSpinerDialog();
        if (SniperArena.currentSceneName == SniperArena.SceneNames.Menu)
        {
            SocketServerLink.Instance.OnAndroidPurchaseSuccess += this.OnAndroidSocketPurchaseSuccess;
            SocketServerLink.Instance.CheckAndroidPurchase(purchase.Sku);
        }
    }
    void consumePurchaseFailedEvent(string error)
    {
        UnityEngine.Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    /// <summary>
    /// Handles the server reply. It returns without consuming if the reply cannot be read, or if
    /// the message is "Request To AppStore failed". Other failures still consume the purchase but
    /// skip analytics.
    /// </summary>
    void OnAndroidVerifyResponse(SimpleJSON.JSONNode node)
    {
        wwwRequest.OnResponse -= OnAndroidVerifyResponse;
        UnityEngine.Object.Destroy(wwwRequest.gameObject);

        bool isSired = false;
        try
        {
            isSired = node["success"].AsBool;
            if (!node["success"].AsBool)
            {
                if (SniperArena.APP_DEBUGMODE) Debug.LogError(node["message"].Value);
                CloseSpinerDialog();
                if (node["message"].Value == "Request To AppStore failed")
                    return;
            }

        }
        catch (Exception)
        {
            return;
        }
        // Consumption goes to Amazon fulfillment or to OpenIAB, according to the store that made
        // lastPurchase.
        if (NativePlugin.IsAmazon())
        {
            AmazonConsume(lastPurchase);
        }
        else
        {
            OpenIAB.consumeProduct(lastPurchase);
        }
        // Analytics are sent only after a successful verification, and each report sits in its own
        // try block, so a failure there does not affect the other.
        if (isSired)
        {
            try
            {
                SkuDetails sku = MyInventory.GetSkuDetails(lastPurchase.Sku);
                Dictionary<string, object> eventValues = new Dictionary<string, object>();
                eventValues["mygame_packagename"] = sku.Sku;

                // The price is parsed from the store's PriceValue text, which on Amazon is the
                // part after the currency prefix.
                FB.LogPurchase(
                    float.Parse(sku.PriceValue),
                    sku.CurrencyCode,
                    eventValues
                );
            }
            catch (Exception)
            {
            }


            try
            {
                // Tune reporting is limited to platform IDs of 2 or less. Android sends the order
                // JSON and signature, while iOS sends the stored receipt.
                if (NativePlugin.GetPlatformID() <= 2)
                {
                    SkuDetails sku = MyInventory.GetSkuDetails(lastPurchase.Sku);
                    TuneEvent iapEvent = new TuneEvent("purchase");
                    iapEvent.revenue = double.Parse(sku.PriceValue);
                    iapEvent.currencyCode = sku.CurrencyCode;
                    TuneItem item = new TuneItem(sku.Sku);
                    item.unitPrice = iapEvent.revenue;
                    item.revenue = iapEvent.revenue;
                    item.quantity = 1;
                    iapEvent.eventItems = new TuneItem[] { item };
                    Tune.SetUserId(SAUser.USER_DB_ID.ToString());
                    if (NativePlugin.IsAndroid())
                    {
                        iapEvent.receipt = lastPurchase.OriginalJson;
                        iapEvent.receiptSignature = lastPurchase.Signature;
                    }
                    else if (NativePlugin.IsIOS())
                    {
                        iapEvent.receipt = lastPurchase.Receipt;
                    }
                    Tune.MeasureEvent(iapEvent);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Unsubscribes first, so each consume adds and removes exactly one handler. It plays the money
    /// sound when the SKU contains "dollars", and the gems sound otherwise.
    /// </summary>
    void OnAndroidSocketPurchaseSuccess()
    {
        SocketServerLink.Instance.OnAndroidPurchaseSuccess -= this.OnAndroidSocketPurchaseSuccess;
        CloseSpinerDialog();
        if (lastPurchase.Sku.ToLower().Contains("dollars"))
        {
            Sounds.menu.PlaySound("get_money");
        }
        else
        {
            Sounds.menu.PlaySound("get_gems");
        }
    }

    /// <summary>
    /// Does nothing before billing is ready, on web, or while a query is running. Amazon goes
    /// through purchase updates; other stores go through OpenIAB with the full SKU list.
    /// </summary>
    public void RequestInventory()
    {
        if (!this.isInited) return;
        if (NativePlugin.IsWeb()) { return; }
        if (IsRequestingInventory) { return; }
        IsRequestingInventory = true;
        List<string> skus = new List<string>();
        foreach (var sku in Skus.GetSkus())
        { skus.Add(sku.sku); }
        UnityEngine.Debug.Log("Querying inventory");
        if (NativePlugin.IsAmazon())
        {
            AmazonGetPurchaseUpdates();
        }
        else
        {
            OpenIAB.queryInventory(skus.ToArray());
        }
    }
    /// <summary>
    /// Set by each Purchase call and read when the verify form is built, so a resumed purchase uses
    /// the value from the last Purchase call.
    /// </summary>
    private int current_gift_user_id = 0;
    /// <summary>
    /// Records the SKU and gift recipient, then starts the store purchase flow; the result comes
    /// back through that store's purchase callback.
    /// </summary>
    public void Purchase(string sku, int gift_user_id = 0)
    {
        current_gift_user_id = gift_user_id;
        _purchasePending = sku;
        if (NativePlugin.IsAmazon())
        {
            AmazonPurchase(sku);
        }
        else
        {
            OpenIAB.purchaseProduct(sku, string.Empty);
        }
    }

    void UpdateStoreData()
    {
    }

    void OnApplicatiobPause(bool pause)
    {
        if (!pause)
        {
            if (NativePlugin.IsGoogle()) { RequestInventory(); }
        }
    }

    /// <summary>
    /// Reports the receipt as fulfilled to Amazon, then calls the consume handler directly so
    /// Amazon follows the same post-consume path as OpenIAB.
    /// </summary>
    void AmazonConsume(Purchase p)
    {
        IAmazonIapV2 iap = AmazonIapV2UnityAndroid.Instance;
        NotifyFulfillmentInput output = new NotifyFulfillmentInput();
        output.ReceiptId = p.OrderId;
        output.FulfillmentResult = "FULFILLED";
        iap.NotifyFulfillment(output);
        ConsumePurchaseSucceededEvent(p);
    }

    /// <summary>
    /// Starts an Amazon purchase; the result arrives in OnAmazonPurchase.
    /// </summary>
    void AmazonPurchase(string sku)
    {
        IAmazonIapV2 iap = AmazonIapV2UnityAndroid.Instance;
        SkuInput input = new SkuInput();
        input.Sku = sku;
        RequestOutput requestId = iap.Purchase(input);
        string rs = requestId.RequestId;
    }

    /// <summary>
    /// Asks Amazon for purchase updates with Reset set to true; the reply arrives in
    /// OnAmazonPurchaseData.
    /// </summary>
    void AmazonGetPurchaseUpdates()
    {
        IAmazonIapV2 iap = AmazonIapV2UnityAndroid.Instance;
        ResetInput input = new ResetInput();
        input.Reset  = true;
        RequestOutput output = iap.GetPurchaseUpdates(input);
        String requestId = output.RequestId;
    }

    /// <summary>
    /// A non-successful status stores "ERROR" as the user ID, and later verify requests send that
    /// value.
    /// </summary>
    void OnAmazonGetUserData(GetUserDataResponse args)
    {
        if (args.Status == "SUCCESSFUL")
        {
            amazon_user_id = args.AmazonUserData.UserId;
            Debug.Log("Amazon user id: " + amazon_user_id);
            if (OnConnectionSuccess != null) { OnConnectionSuccess(); }
        }
        else
        {
            amazon_user_id = "ERROR";
            Debug.Log("Amazon user id error: " + args.Status);
            
            if (OnConnectionError != null) { OnConnectionError(); }
        }
    }

    /// <summary>
    /// Only a SUCCESSFUL status turns the Amazon receipt into an OpenIAB Purchase and sends it for
    /// verification. Other statuses only close the spinner and clear the pending SKU.
    /// </summary>
    void OnAmazonPurchase(PurchaseResponse args)
    {
        CloseSpinerDialog();
        _purchasePending = string.Empty;
        UnityEngine.Debug.Log("Amazon purchase " + args.ToJson());
        string status = args.Status;
        if (status == "SUCCESSFUL")
        {
            Purchase purchase = new Purchase();
            purchase.OrderId = args.PurchaseReceipt.ReceiptId;
            purchase.Sku = args.PurchaseReceipt.Sku;
            purchase.OriginalJson = args.PurchaseReceipt.ToJson();
            purchase.PurchaseState = 0;
            purchase.PurchaseTime = args.PurchaseReceipt.PurchaseDate;
            amazon_user_id = args.AmazonUserData.UserId;
            lastPurchase = purchase;
            UnityEngine.Debug.Log("Amazon purchase " + status + ", " + purchase.Serialize());
            SendWebRequest(purchase);
        }
    }

    /// <summary>
    /// Turns Amazon product data into SkuDetails, then raises OnInventorySuccess and requests
    /// purchase updates, so pending Amazon purchases are processed after prices are known.
    /// </summary>
    void OnAmazonProductData(GetProductDataResponse args)
    {
        _isInited = true;

        string requestId = args.RequestId;
        Dictionary<string, ProductData> productDataMap = args.ProductDataMap;
        List<string> unavailableSkus = args.UnavailableSkus;
        string status = args.Status;

        foreach (ProductData p in productDataMap.Values)
        {
            SkuDetails details = new SkuDetails();
            details.Sku = p.Sku;
            details.Price = p.Price;
            details.Title = p.Title;
            details.PriceValue = p.Price;
            // Splits a leading currency prefix off the price. For example, "$0.99" has its first
            // digit at index 1, giving CurrencyCode "$" and PriceValue "0.99". With no prefix or
            // no digit, the full text stays in PriceValue and CurrencyCode is not set.
            int i = details.PriceValue.IndexOfAny(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            if (i > 0)
            {
                details.CurrencyCode = details.PriceValue.Substring(0, i);
                details.PriceValue = details.PriceValue.Substring(i);
            }

            // Existing details for a SKU are kept and not replaced by later product data.
            if (!this.MyInventory.HasDetails(details.Sku))
            {
                this.MyInventory.AddSkuDetails(details);
            }
        }

        UnityEngine.Debug.Log("Amazon product data " + status + ", " + this.MyInventory);

        if (this.OnInventorySuccess != null) { this.OnInventorySuccess(); }
        AmazonGetPurchaseUpdates();
    }

    void OnAmazonPurchaseData(GetPurchaseUpdatesResponse args)
    {
        string requestId = args.RequestId;
        string userId = args.AmazonUserData.UserId;
        string marketplace = args.AmazonUserData.Marketplace;
        string status = args.Status;
        Boolean hasMore = args.HasMore;
        
        // On success, stored purchases are erased before the returned receipts are replayed.
        if (status == "SUCCESSFUL") {
		List<Purchase>   purchases = MyInventory.GetAllPurchases();
		foreach (Purchase toconsumePurchase in purchases){

			MyInventory.ErasePurchase(toconsumePurchase.Sku);
		}

	    }
        // Each receipt goes through the full success path, which sends a verify request and sets
        // lastPurchase.
        foreach (PurchaseReceipt receipt in args.Receipts)
        {
            
            Purchase purchase = new Purchase();
            purchase.Sku = receipt.Sku;
            purchase.OrderId = receipt.ReceiptId;
            purchase.PurchaseTime = receipt.PurchaseDate;
            purchase.OriginalJson = receipt.ToJson();
            purchase.PurchaseState = 0;
            purchaseSucceededEvent(purchase);
        }
        IsRequestingInventory = false;
        UnityEngine.Debug.Log("Amazon purchase data " + status + ", " + args.ToJson());
        foreach (Purchase p in MyInventory.GetAllPurchases())
        {
            break;
        }
    }
}
