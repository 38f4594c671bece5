/*
 * Sets up the ad system once per app run through a lazily created singleton that survives scene
 * changes, and passes pause and destroy events on to it. Instance builds the object and calls
 * Init. Init creates the ad system, fills a parameter set, and starts a communicator that reports
 * back through this component's callbacks.
 */
using UnityEngine;

public class AdSystemPlugin : MonoBehaviour, adsystem.ICommunicator
{
    static AdSystemPlugin _instance;

    public static AdSystemPlugin Instance()
    {
        if (_instance != null) return _instance;

        GameObject go = new GameObject();
        _instance = go.AddComponent<AdSystemPlugin>();
        go.name = "AdSystemPlugin_Singleton";

        // Keeps the singleton alive across scene loads, so Instance keeps returning the same
        // object.
        DontDestroyOnLoad(go);

        _instance.Init();

        return _instance;
    }

    void Init()
    {
        // The same platform-id check guards OnApplicationPause and OnDestroy, so the ad system is
        // only notified on platforms where it was created here.
        if (NativePlugin.GetPlatformID() > 2) return;
        adsystem.AdSystem.CreateAdSystemInstance(adsystem.EMarket.GOOGLE, -1);
        Debug.Log("AdSystem1");

        adsystem.Parameters AdParam = new adsystem.Parameters();
        AdParam.Set(adsystem.Parameters.EKey.COMMUNICATOR_APP_ID, NativePlugin.IsAndroid() ? "YOUR_ANDROID_APP_ID" : "YOUR_APP_ID");
        AdParam.Set(adsystem.Parameters.EKey.COMMUNICATOR_SECRET_KEY, "YOUR_SECRET_KEY");
        AdParam.Set(adsystem.Parameters.EKey.COMMUNICATOR_LANGUAGE, NativePlugin.GetLanguage());
        Debug.Log("AdSystem2");

        adsystem.Communicator com = new adsystem.Communicator(this, AdParam);
        Debug.Log("AdSystem3");

        com.Start();

        Debug.Log("AdSystem init ok");
    }

    public void OnCommunicatorResponseReceived()
    {
    }

    public void OnCommunicatorResponseReceiveFailed()
    {
    }

    public void OnCommunicatorDeviceIdLoaded()
    {
    }

    void OnApplicationPause(bool pause)
    {
        if (NativePlugin.GetPlatformID() > 2) return;
        adsystem.AdSystem.OnApplicationPause(pause);
    }

    void OnDestroy()
    {
        if (NativePlugin.GetPlatformID() > 2) return;
        adsystem.AdSystem.OnApplicationQuit();
    }
}
