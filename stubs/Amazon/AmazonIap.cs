// Stand-in for the Amazon IAP v2 Unity plug-in (vendor library, absent): answers unpaid, every request's listener gets
// Status "FAILED" with no user, products or receipts. The game never takes this path (NativePlugin.IsAmazon() is false).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace com.amazon.device.iap.cpt
{
    /// <summary>
    /// Imitates the Amazon IAP v2 Unity plug-in's request and listener calls, but each request runs
    /// its listener on the caller's thread before the RequestId is returned, whereas the plug-in
    /// answers later through the listener, so a listener added after a request never hears of it.
    /// </summary>
    public class RequestOutput { public string RequestId; }
    public class SkuInput { public string Sku; }
    public class SkusInput { public List<string> Skus; }
    public class ResetInput { public bool Reset; }
    public class NotifyFulfillmentInput { public string ReceiptId, FulfillmentResult; }
    public class AmazonUserData { public string UserId = "", Marketplace = ""; }
    public class ProductData { public string Sku, Price, Title; }

    public class PurchaseReceipt
    {
        public string ReceiptId, Sku;
        public long PurchaseDate;
        public string ToJson() => JsonSerializer.Serialize(this, IapResponse.Fields);
    }

    public class IapResponse
    {
        internal static readonly JsonSerializerOptions Fields = new() { IncludeFields = true };
        public string RequestId, Status = "FAILED";
        public AmazonUserData AmazonUserData = new();
        public string ToJson() => JsonSerializer.Serialize(this, GetType(), Fields);
    }
    public class GetUserDataResponse : IapResponse { }
    public class PurchaseResponse : IapResponse { public PurchaseReceipt PurchaseReceipt; }
    public class GetProductDataResponse : IapResponse
    {
        public Dictionary<string, ProductData> ProductDataMap = new();
        public List<string> UnavailableSkus = new();
    }
    public class GetPurchaseUpdatesResponse : IapResponse
    {
        public List<PurchaseReceipt> Receipts = new();
        public bool HasMore;
    }

    public interface IAmazonIapV2
    {
        RequestOutput GetUserData();
        RequestOutput GetProductData(SkusInput input);
        RequestOutput Purchase(SkuInput input);
        RequestOutput GetPurchaseUpdates(ResetInput input);
        void NotifyFulfillment(NotifyFulfillmentInput input);
        void AddGetUserDataResponseListener(Action<GetUserDataResponse> listener);
        void AddPurchaseResponseListener(Action<PurchaseResponse> listener);
        void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener);
        void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener);
    }

    public class AmazonIapV2UnityAndroid : IAmazonIapV2
    {
        public static IAmazonIapV2 Instance { get; } = new AmazonIapV2UnityAndroid();
        Action<GetUserDataResponse> user;
        Action<PurchaseResponse> bought;
        Action<GetProductDataResponse> products;
        Action<GetPurchaseUpdatesResponse> updates;
        int next;

        RequestOutput Answer<T>(Action<T> listener, T response) where T : IapResponse
        {
            response.RequestId = (++next).ToString();
            listener?.Invoke(response);
            return new RequestOutput { RequestId = response.RequestId };
        }
        public RequestOutput GetUserData() => Answer(user, new GetUserDataResponse());
        public RequestOutput GetProductData(SkusInput input) => Answer(products, new GetProductDataResponse());
        public RequestOutput Purchase(SkuInput input) => Answer(bought, new PurchaseResponse());
        public RequestOutput GetPurchaseUpdates(ResetInput input) => Answer(updates, new GetPurchaseUpdatesResponse());
        /// <summary>
        /// Does nothing here, while the plug-in reports the fulfillment result to the Amazon
        /// Appstore.
        /// </summary>
        public void NotifyFulfillment(NotifyFulfillmentInput input) { }
        public void AddGetUserDataResponseListener(Action<GetUserDataResponse> listener) => user += listener;
        public void AddPurchaseResponseListener(Action<PurchaseResponse> listener) => bought += listener;
        public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener) => products += listener;
        public void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener) => updates += listener;
    }
}
