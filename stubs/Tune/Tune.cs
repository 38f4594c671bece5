// Stand-in for the TUNE attribution SDK (vendor library, absent): measures nothing; each call is recorded in Tune.Calls and printed.
using System.Collections.Generic;

namespace TuneSDK
{
    public class TuneItem
    {
        public string name;
        public double unitPrice, revenue;
        public int quantity;
        public TuneItem(string name) { this.name = name; }
    }

    public class TuneEvent
    {
        public string name, currencyCode, receipt, receiptSignature;
        public double revenue;
        public TuneItem[] eventItems;
        public TuneEvent(string name) { this.name = name; }
    }

    public static class Tune
    {
        public static readonly List<string> Calls = new();
        static void Record(string call) { Calls.Add(call); UnityEngine.Debug.Log("[tune] " + call); }
        /// <summary>
        /// The conversion key is neither recorded nor used, whereas the SDK needs it to start.
        /// </summary>
        public static void Init(string advertiserId, string conversionKey) => Record("Init " + advertiserId);
        public static void SetPackageName(string packageName) => Record("SetPackageName " + packageName);
        public static void MeasureSession() => Record("MeasureSession");
        public static void SetUserId(string userId) => Record("SetUserId " + userId);
        public static void MeasureEvent(TuneEvent e) => Record("MeasureEvent " + e.name + " " + e.revenue + " " + e.currencyCode);
    }
}
