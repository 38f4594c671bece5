// Stand-ins for the native plug-ins the game calls but nothing declares (GameKit/Game Center, Flurry, Chartboost,
// OneSignal, GA, UniAndroidPermission): each does nothing but record its calls: GameKit and UniAndroidPermission in
// their Calls lists, the analytics by printing a line a call.
// GameKit is started but signs nobody in; permissions are granted, as on a device where the player allowed them.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public static class GameKitPlugin
{
    public static readonly List<string> Calls = new();
    public static void Start() => Calls.Add("Start");
    public static bool IsStarted() => true;
    public static bool IsAuthenticated() => false;
    public static string GetPlayerID() => "";
    public static void ReportAchievements(string achievements) => Calls.Add("ReportAchievements " + achievements);
    // 0 = pending, 1 = reported; 2: not reported, nobody is signed in.
    public static int GetResult() => 2;
}

public class FlurryPlugin
{
    public static FlurryPlugin Instance { get; } = new();
    public void Init() => Debug.Log("[flurry] Init");
}

public class ChartBoostPlugin
{
    public static ChartBoostPlugin Instance { get; } = new();
    public void Init() => Debug.Log("[chartboost] Init");
}

public class OneSignalPlugin
{
    public static OneSignalPlugin Current { get; } = new();
    public void OnLoginSuccess(ISFSObject data) => Debug.Log("[onesignal] OnLoginSuccess");
}

public static class GA
{
    static string last; // the menu's preview logs its screen every frame: a line when the screen changes
    public static void LogScreen(string screen) { if (screen != last) Debug.Log("[ga] LogScreen " + (last = screen)); }
}

public enum AndroidPermission { GET_ACCOUNTS }

public static class UniAndroidPermission
{
    public static readonly List<string> Calls = new();
    public static bool IsPermitted(AndroidPermission permission) => true;
    public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action<bool> onDeny = null)
    {
        Calls.Add("RequestPremission " + permission);
        // onAllow runs at once, before RequestPremission returns; on a device it comes only after
        // the player answers.
        onAllow?.Invoke();
    }
}
