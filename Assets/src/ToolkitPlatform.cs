/*
 * At startup this applies saved volume and language, loads localizations, picks the 2D toolkit
 * asset platform from the camera's target height, and after two seconds loads the Prepare scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ToolkitPlatform : MonoBehaviour
{
	public enum PlatformList {x1, x2, x4};
	PlatformList platforms;

	void Awake () 
	{
		Sounds.SetupFromPrefsVolume();
		// The saved language_str preference wins, and the device language is only the default.
		Localization.SetCurrentLanguage(PlayerPrefs.GetString("language_str", NativePlugin.GetLanguage()));
		SniperArena.LoadLocalizations();
		// Heights under 768 use 2x assets and all others 4x, so x1 is never chosen here.
		if (tk2dCamera.Instance.TargetResolution.y < 768)
			platforms = PlatformList.x2;
		else
			platforms = PlatformList.x4;
		
		switch (platforms)
		{
		case PlatformList.x1:
			tk2dSystem.CurrentPlatform = "1x";
			break;
		case PlatformList.x2:
			tk2dSystem.CurrentPlatform = "2x";
			break;
		case PlatformList.x4:
			tk2dSystem.CurrentPlatform = "4x";
			break;
		}
	}

	void Start ()
	{
		StartCoroutine(NextScene());
	}

	IEnumerator NextScene()
	{
		// WaitForSeconds uses scaled time, so a time scale of 0 holds back the scene switch.
		yield return new WaitForSeconds (2);
		SceneManager.LoadScene ("Prepare");
	}
}
