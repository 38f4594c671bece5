/*
 * Shows patch notes once after the stored version string changes. LocalizationPrefix finds the
 * newest notes key set for the current platform. Start gathers that set's numbered entries into a
 * dialog, then stores the current version.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WhatsNew : MonoBehaviour
{

	public static string LocalizationPrefix
	{
		get {
			int version = Convert.ToInt32 ("109");
			
			const int maxWords = 20;
			
			// Steps down through 20 numbers from the starting one, returning the first prefix
			// whose entry 1 exists (PATCH_NOTES_<platform>_109_, then _108_, and so on). Returns
			// empty if none exists.
			for (int i = 0; i < maxWords; i++) {
				string packVersion = "PATCH_NOTES_" + NativePlugin.GetPlatformName() + "_" + (version - i).ToString () + "_";
				
				if (Localization.GetWordUnsafe (packVersion + "1") != null) {
					return packVersion;
				}
			}
			
			return string.Empty;
		}
	}
	
	
	void Start ()
	{
		string lastVersion = PlayerPrefs.GetString (PlayerPrefsKeys.LAST_VERSION);
		
		// An empty stored value skips the notes, so a first run never shows them; the version is
		// saved below either way. LocalizationPrefix reruns its search each time the loop uses it.
		if (lastVersion.Length > 0 && "0.8.4.109".CompareTo(lastVersion) != 0)
        {
			var content = new List<string> ();
			
			for (int i = 1; Localization.GetWordUnsafe(LocalizationPrefix + i.ToString()) != null; i++) 
			{
				var value = Localization.GetTranslationForWordIndex(LocalizationPrefix + i.ToString());
				
				if (value.Length > 0) {
					content.Add (value);
				}
			}
			
			if (content.Count > 0) {
				var dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>("WhatsNewDialog");
				dialog.Show ();
				
				var info = dialog.GetComponentInChildren<InfoMenu>();
				
				info.LocalizationPrefix = LocalizationPrefix;
			}
		}
		
		PlayerPrefs.SetString (PlayerPrefsKeys.LAST_VERSION, "0.8.4.109");
		PlayerPrefs.Save ();
	}
}
