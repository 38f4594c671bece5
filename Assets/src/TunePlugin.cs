/*
 * Persistent singleton that initialises the Tune SDK with the app's bundle id and records a
 * session at start and on each resume.
 */
using UnityEngine;
using TuneSDK;

public class TunePlugin : MonoBehaviour
{

	public static TunePlugin Instance
	{ 
		get 
		{
			if (_instance != null)
				return _instance;
			GameObject tp = new GameObject();
			_instance = tp.AddComponent( typeof(TunePlugin) ) as TunePlugin;
			tp.name = "TunePlugin_Singleton";
			DontDestroyOnLoad(tp);
			return _instance;
		}
	}
	private static TunePlugin _instance = null;

	public void Init()
	{
		// Platform ids above 2 skip setup, and OnApplicationPause applies the same check.
		if (NativePlugin.GetPlatformID () > 2)
			return;
		
		Tune.Init("YOUR_TUNE_ADVERTISER_ID", "YOUR_TUNE_CONVERSION_KEY");
		Tune.SetPackageName (NativePlugin.GetBundleID ());
		Tune.MeasureSession();
		Debug.Log ("Tune init ok: "+NativePlugin.GetBundleID ());
	}
	private void OnApplicationPause (bool pause)
	{
		if (NativePlugin.GetPlatformID () > 2)
			return;
		
		// Unity passes false when the app resumes, which records another session.
		if (!pause) 
		{
			Tune.MeasureSession();
		}
	}
}
