/*
 * Downloads the font asset bundle through a LoadingBundle added to one persistent object, and
 * hands the loaded object to SniperArena.UpdateFont. DownloadComplete is raised after a success
 * and after an error alike. Instance uses an existing component, or creates one on a new object
 * that survives scene loads. Listeners are cleared after each completion, so a caller must
 * subscribe again for a later download.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FontDownloader: MonoBehaviour 
{
	private LoadingBundle loadingBindle;
	public event System.Action DownloadComplete;
	private static FontDownloader m_Instance;

	public static FontDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<FontDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("FontDownloader");
					DontDestroyOnLoad (go);
					m_Instance = go.AddComponent<FontDownloader>();
				}
			}
			return m_Instance;
		}
	}

	// the font bundle's object carries the tk2dFontData (SniperArena.UpdateFont)
	public void DownloadFont ()
	{
		// A call made while a download is running does nothing, and the running download still
		// raises DownloadComplete.
		if (loadingBindle == null) {
			loadingBindle = gameObject.AddComponent<LoadingBundle> ();
			loadingBindle.dontUseMessages = true;
			loadingBindle.autoInstantiate = false;
			loadingBindle.contenttype = LoadingBundle.ContentTypes.GO;
			loadingBindle.formData = "fonts/fonts";
			loadingBindle.version = ManifestDownloader.Instance.GetHash(loadingBindle.formData);
			loadingBindle.Download ();

			loadingBindle.OnDownloadedGO += delegate(List<GameObject> objs)
			{
				SniperArena.UpdateFont (objs[0]);
				Complete ();
			};
			loadingBindle.OnDownloadError += Complete;
		}
	}

	void Complete ()
	{
		if (DownloadComplete != null)
			DownloadComplete ();
		// The bundle component is destroyed and the field cleared, so the next DownloadFont starts
		// a fresh download.
		DownloadComplete = null;
		DestroyImmediate (loadingBindle);
		loadingBindle = null;
	}
}
