using UnityEngine;

using WordCollection = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;

public class LocalizationTextMeshWithCountry : LocalizationTextMesh {
	
	/// <summary>
	/// Tries "&lt;wordIndex&gt;_&lt;country&gt;" first with the device locale, then with the
	/// network country. The plain translation is used when that lookup gives an empty string.
	/// </summary>
	protected override void SetWord ()
	{
		textMesh = GetComponent<tk2dTextMesh>();
		
		var trans = Localization.GetTranslationForWordIndex(wordIndex);

		var country = NativePlugin.GetCountry();	// Current Locale
		//Use language if translation for country is unavailable;
		var w = Localization.GetWordUnsafe(wordIndex+"_"+country);
		if (w == null) 
		{
			var networkCountry = NativePlugin.GetNetworkCountry(); // country of the network
												// Will be empty if device has no carrier 
			if (Localization.GetWordUnsafe(wordIndex+"_"+networkCountry) != null) {
				country = networkCountry;
			}
		}
		var countryTrans = Localization.GetTranslationForWord(Localization.GetWordUnsafe(wordIndex+"_"+country));

		textMesh.text = (string.Empty.CompareTo(countryTrans) == 0) ? trans : countryTrans;
	}
}
