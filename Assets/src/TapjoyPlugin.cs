/*
 * Persistent singleton that connects the Tapjoy SDK with a key chosen by store platform.
 */
using UnityEngine;
using TapjoyUnity;

public class TapjoyPlugin : MonoBehaviour
{

	public static TapjoyPlugin Instance
	{ 
		get 
		{
			if (_instance != null)
				return _instance;
			GameObject tp = new GameObject();
			_instance = tp.AddComponent( typeof(TapjoyPlugin) ) as TapjoyPlugin;
			tp.name = "TapjoyPlugin_Singleton";
			DontDestroyOnLoad(tp);
			return _instance;
		}
	}
	private static TapjoyPlugin _instance = null;

	public void Init()
	{
		// Platform ids above 2 skip initialisation entirely; on an allowed platform that is
		// neither iOS nor Google, no connection is made but the log line still prints.
		if (NativePlugin.GetPlatformID () > 2)
			return;
		
		if (NativePlugin.IsIOS ()) {
			Tapjoy.Connect  ("YOUR_TAPJOY_IOS_SDK_KEY");
		} else if (NativePlugin.IsGoogle ()) {
			Tapjoy.Connect  ("YOUR_TAPJOY_ANDROID_SDK_KEY");
		} 

		Debug.Log ("Tapjoy init ok");
	}
}
