/*
 * Checks, through full program runs, what the program hands to the outside services it uses:
 * Facebook sign-in and sharing, the ad SDK started over JNI and a native bridge, the analytics
 * lines printed at launch, purchase measurement after the web server verifies a purchase, and
 * crash-log posts. The call records read here are static lists that outlive one Run, so each test
 * counts them before it acts and reads only the later entries through Since. Tests run one at a
 * time, so no other test adds entries in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using Facebook.Unity;
using TuneSDK;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    // The stand-ins' records are kept for the process: a test reads what its own run added.
    static List<string> Since(List<string> calls, int from) { lock (calls) return calls.Skip(from).ToList(); }

    /// <summary>
    /// Asks the native bridge how many callbacks it has been handed; the launch test expects three
    /// once the Communicator exists.
    /// </summary>
    [DllImport("AdSystem_Android_Bridge")]
    static extern int StandIn_CommunicatorCallbacks();

    [Fact]
    public void FacebookSignInIsRefusedAndNothingIsSharedOrRewarded()
    {
        // Counted before the Run, so the Init and ActivateApp calls of its launch are among the
        // entries read.
        int from = FB.Calls.Count;
        using var run = new Run();
        Assert.Equal(new[] { "Init", "ActivateApp" }, Since(FB.Calls, from)); // nobody signed in: no Graph call

        run.Do("click OptionsBtn");
        run.Player.Wait(1);
        run.Do("click FacebookLogin");
        Assert.Contains("LogInWithReadPermissions", Since(FB.Calls, from));
        // After the refusal, no sign-in is left in progress.
        Assert.False(SAFacebook.Instance.IsAuthInProgress);

        run.Do("click staminaBtn");
        run.Do("click facebookBtn"); // sharing for energy while signed out
        // Neither a Graph API call nor a feed share is made for the signed-out player.
        Assert.DoesNotContain(Since(FB.Calls, from), c => c.StartsWith("API") || c.StartsWith("FeedShare"));
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("sent facebook"));
        Assert.Contains("energydialogPrefab(Clone)  EnergyDialog", run.Show()); // no energy given: the dialog stays
    }

    [Fact]
    public void LaunchCreatesTheAdSdkAndStartsItsCommunicatorThroughJniAndTheBridge()
    {
        int from = AndroidJNI.Calls.Count;
        using (var run = new Run())
        {
            // Read while the run is still going; OnDestroy is checked only after Dispose has
            // stopped the player.
            var calls = Since(AndroidJNI.Calls, from);
            // Each expected call's first index in the record; -1 marks a call that was never made.
            var order = new[]
            {
                "com/dortarex/adsystem/AdSystem.CreateAdSystemInstance", "com/dortarex/adsystem/AdSystem.OnCreate",
                "new com/dortarex/adsystemnative/Communicator", "new com/dortarex/adsystem/Communicator",
                "com/dortarex/adsystem/Communicator.Start",
            }.Select(c => calls.IndexOf(c)).ToArray();
            Assert.DoesNotContain(-1, order);
            // The sorted indices equal the listed ones only if the calls came in the listed
            // sequence: [3,5,8,9,12] passes, [3,8,5,9,12] fails.
            Assert.Equal(order.OrderBy(i => i), order);
            Assert.Equal(3, StandIn_CommunicatorCallbacks()); // the Communicator's P/Invoke handed the bridge its callbacks
        }
        Assert.Contains("com/dortarex/adsystem/AdSystem.OnDestroy", Since(AndroidJNI.Calls, from)); // the plug-in's end tells the SDK
    }

    [Fact]
    public void AnalyticsAreToldOfTheLaunchTheLoginAndTheScreensOpened()
    {
        var printed = new List<string>();
        // The previous printer is kept so each line still reaches it, and it is put back in
        // finally for later tests.
        var print = Debug.Output;
        Debug.Output = line => { lock (printed) printed.Add(line); print(line); }; // what the program prints, as a person reads it
        try
        {
            using var run = new Run();
            // Assert.Single fails both when a service was not told at all and when it was told
            // twice.
            foreach (var call in new[] { "[facebook] Init", "[facebook] ActivateApp", "[chartboost] Init", "[flurry] Init", "[tune] Init YOUR_TUNE_ADVERTISER_ID",
                "[tune] SetPackageName com.dortarex.sniperarena", "[tune] MeasureSession", "[onesignal] OnLoginSuccess", "[tapjoy] Connect YOUR_TAPJOY_ANDROID_SDK_KEY" })
                Assert.Single(Since(printed, 0), call);

            run.Do("click OptionsBtn");
            run.Player.Wait(1);
            Assert.Contains("[ga] LogScreen Options", Since(printed, 0));
        }
        finally { Debug.Output = print; }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APurchaseIsMeasuredOnlyOnceTheWebServerVerifiesIt(bool verified)
    {
        using var run = new Run();
        // Counted after the launch, so only calls caused by the purchase are read.
        int tune = Tune.Calls.Count, fb = FB.Calls.Count;
        if (verified) lock (run.Player.Services.Answers) run.Player.Services.Answers["/androidbilling/verify"] = "{\"success\":true}";
        const string sku = "com.sniperarena.crystals_100";
        // Queues the purchase and product details for the next purchase request, so Purchase below
        // completes at 0.99 USD.
        OnePF.OpenIAB.StandInPayNext(new OnePF.Purchase { OrderId = "GPA.0001", OriginalJson = "{\"orderId\":\"GPA.0001\"}", Signature = "c2ln" },
            new OnePF.SkuDetails { Sku = sku, PriceValue = "0.99", CurrencyCode = "USD" });
        SAAndroidBilling.Instance.Purchase(sku);
        run.WaitFor(() => run.Player.Services.Game.Sent.Any(r => r.Cmd == "checkandroidpurchase")); // consumed either way
        // The verify request carries the SKU URL-encoded as a form field.
        Assert.Contains(run.Sent(), s => s.StartsWith("posted /androidbilling/verify") && s.Contains("sku=" + HttpUtility.UrlEncode(sku)));
        if (verified)
        {
            // Only the first two calls are compared: the user id is set before the purchase event
            // is measured.
            Assert.Equal(new[] { "SetUserId 104857", "MeasureEvent purchase 0.99 USD" }, Since(Tune.Calls, tune).Take(2));
            Assert.Contains("LogPurchase 0.99 USD", Since(FB.Calls, fb));
        }
        else
        {
            Assert.Empty(Since(Tune.Calls, tune));
            Assert.DoesNotContain(Since(FB.Calls, fb), c => c.StartsWith("LogPurchase"));
        }
    }

    [Fact]
    public void AnExceptionIsPostedToTheCrashLogOnceWithTheFieldsTheCodeSends()
    {
        using var run = new Run();
        run.Player.Wait(2); // the menu's first checks are over
        // The launch's messages are read here so that the later Sent shows only what the three
        // pushes cause.
        run.Sent();
        run.Do("push platoon_invites_ok {}"); // an answer without its list: the handler throws
        run.Do("push platoon_invites_ok {}"); // the same crash again is not posted again
        run.Do("push alliance_register_ok {}");
        run.Player.Wait(1);

        // 23 is the length of "posted /exceptions/log ", so the rest of each line is parsed as the
        // form.
        var posts = run.Sent().Where(s => s.StartsWith("posted /exceptions/log ")).Select(s => HttpUtility.ParseQueryString(s.Substring(23))).ToList();
        // Three crashes, two posts: the repeated platoon_invites_ok crash is left out.
        Assert.Equal(2, posts.Count);
        Assert.All(posts, form =>
        {
            Assert.Equal("0.8.4.109", form["version"]);
            Assert.Equal("104857", form["user_id"]);
            Assert.Equal(SAUser.DEVICE_ID, form["device_id"]);
            Assert.StartsWith("NullReferenceException: ", form["message"]);
            Assert.Contains("SocketServer.OnExtensionResponse", form["stack_trace"]);
        });
        // The two posts come from different handlers, so their stack traces differ.
        Assert.NotEqual(posts[0]["stack_trace"], posts[1]["stack_trace"]);
    }

    [Fact]
    public void TheReadmeExampleRunsOnTheAdSdkLibrary()
    {
        // Console output is captured for the example and restored in finally even if the example
        // throws.
        var printed = new System.IO.StringWriter();
        var output = Console.Out;
        Console.SetOut(printed);
        try { ReadmeExample.Program.Run(); }
        finally { Console.SetOut(output); }
        Assert.Equal("test mode: False" + Environment.NewLine, printed.ToString()); // the copy of the Java API has empty bodies: no test mode
    }
}

// The README's example: its top-level statements are Program.Run (a test project has its own Main), its class follows.
namespace ReadmeExample
{
    using System;
    using adsystem.impl;

    static class Program
    {
        public static void Run()
        {
            AdSystem.CreateAdSystemInstance(-1);
            var config = new Parameters();
            config.Set(EKey.COMMUNICATOR_APP_ID, "YOUR_APP_ID");
            config.Set(EKey.COMMUNICATOR_SECRET_KEY, "YOUR_SECRET_KEY");
            config.Set(EKey.COMMUNICATOR_LANGUAGE, "en");
            // The listener's callbacks do nothing; the example reads only IsTestMode.
            var communicator = new Communicator(new AdListener(), config);
            communicator.Start();
            bool testMode = communicator.IsTestMode();
            Console.WriteLine("test mode: " + testMode);
            communicator.Release();
        }
    }

    class AdListener : ICommunicator
    {
        public void OnCommunicatorResponseReceived() { }
        public void OnCommunicatorResponseReceiveFailed() { }
        public void OnCommunicatorDeviceIdLoaded() { }
    }
}
