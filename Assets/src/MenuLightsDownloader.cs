/*
 * A singleton downloads the menu lights bundle as GameObjects and publishes the whole list in
 * MenuLights.lights, setting it to null on failure or cancellation. It follows the shared
 * downloader pattern: one load at a time guarded by the bundle field, a version from the manifest
 * hash, one-shot DownloadComplete listeners, and removal of the LoadingBundle afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuLightsDownloader: MonoBehaviour 
{
	private LoadingBundle loadingBindle;
	public event System.Action DownloadComplete;
	private static MenuLightsDownloader m_Instance;
	private bool is_loading = false;

	public static MenuLightsDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<MenuLightsDownloader>();
				if (m_Instance == null) 
				{
					// The created object is named LightsDownloader rather than after the class,
					// and it is kept across scene loads.
					var go = new GameObject("LightsDownloader");
					DontDestroyOnLoad (go);
					m_Instance = go.AddComponent<MenuLightsDownloader>();
				}
			}
			return m_Instance;
		}
	}

	public float Progress
	{
		get {
			if (loadingBindle != null) {
				return loadingBindle.Progress;
			}
			return 0;
		}
	}

	public bool IsLoading()
	{
		return is_loading;
	}

	public void StopDownload()
	{
		if (loadingBindle != null) {
			loadingBindle.StopDownload ();
			loadingBindle.OnDownloadError ();
		}
	}

	public void Download ()
	{
		if (loadingBindle == null) {

			loadingBindle = gameObject.AddComponent<LoadingBundle> ();
			loadingBindle.dontUseMessages = true;
			loadingBindle.autoInstantiate = false;
			loadingBindle.contenttype = LoadingBundle.ContentTypes.GO;
			is_loading = true;
			loadingBindle.formData = "environment/fx_lights_menu";
			loadingBindle.version = ManifestDownloader.Instance.GetHash(loadingBindle.formData);
			loadingBindle.Download ();

			loadingBindle.OnDownloadedGO += delegate(List<GameObject> objs)
			{
				// Every loaded object is kept here, unlike the helmet model, which takes only the
				// first.
				MenuLights.lights = objs;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (loadingBindle);
				loadingBindle = null;
				is_loading = false;
			};
			loadingBindle.OnDownloadError += delegate() 
			{
				MenuLights.lights = null;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate(loadingBindle);
				loadingBindle = null;
				is_loading = false;
			};
		}
	}
}
