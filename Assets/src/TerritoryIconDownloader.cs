/*
 * A singleton downloads a territory's icon texture and assigns it to that WarTerritory's
 * territory_icon, or null on failure or cancellation. It follows the shared downloader pattern:
 * the LoadingBundle field blocks overlapping requests, the version comes from the manifest hash,
 * DownloadComplete fires once and is cleared, and the component is removed when done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TerritoryIconDownloader: MonoBehaviour 
{
	private LoadingBundle loadingBindle;
	public event System.Action DownloadComplete;
	private static TerritoryIconDownloader m_Instance;
	private bool is_loading = false;

	public static TerritoryIconDownloader Instance 
	{
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<TerritoryIconDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("TerritoryIconDownloader");
					DontDestroyOnLoad (go);
					m_Instance = go.AddComponent<TerritoryIconDownloader>();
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

	public void Download (WarTerritory t)
	{
		if (loadingBindle == null) {

			loadingBindle = gameObject.AddComponent<LoadingBundle> ();
			loadingBindle.dontUseMessages = true;
			loadingBindle.autoInstantiate = false;
			loadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			is_loading = true;
			// The id is zero-padded to two digits, e.g. id 5 gives territory/territory_icon_05.
			loadingBindle.formData = "territory/territory_icon_"+String.Format("{0:D2}", t.id);
			loadingBindle.version = ManifestDownloader.Instance.GetHash(loadingBindle.formData);
			loadingBindle.Download ();

			loadingBindle.OnDownloadedTex2D += delegate(List<Texture2D> objs)
			{
				// The handler captures the territory object passed in, so the first texture is
				// written to that same instance when the load finishes.
				t.territory_icon = objs[0];
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (loadingBindle);
				loadingBindle = null;
				is_loading = false;
			};
			loadingBindle.OnDownloadError += delegate() 
			{
				t.territory_icon = null;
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
