/*
 * A singleton downloads one map icon texture at a time, stores it in ServerData.map_icons under
 * the map key and notifies DownloadComplete listeners once. Its GameObject is created with
 * DontDestroyOnLoad, so the downloader and any load in flight survive scene changes. A request
 * made while another is in flight is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapIconDownloader: MonoBehaviour 
{
	private LoadingBundle loadingBindle;
	public event System.Action DownloadComplete;
	private static MapIconDownloader m_Instance;
	private bool is_loading = false;

	public static MapIconDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<MapIconDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("MapIconDownloader");
					DontDestroyOnLoad (go);
					m_Instance = go.AddComponent<MapIconDownloader>();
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

	public void Download (string map)
	{
		if (loadingBindle == null) {

			loadingBindle = gameObject.AddComponent<LoadingBundle> ();
			loadingBindle.dontUseMessages = true;
			loadingBindle.autoInstantiate = false;
			loadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			is_loading = true;
			// The first three characters of the map name are dropped to form the bundle name, e.g.
			// xyzdesert gives environment/map_icon_desert; a name shorter than three characters
			// makes Substring throw.
			loadingBindle.formData = "environment/map_icon_" + map.Substring(3);
			loadingBindle.version = ManifestDownloader.Instance.GetHash(loadingBindle.formData);
			loadingBindle.Download ();

			loadingBindle.OnDownloadedTex2D += delegate(List<Texture2D> objs)
			{
				ServerData.map_icons[map] = objs[0];
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (loadingBindle);
				loadingBindle = null;
				is_loading = false;
			};
			loadingBindle.OnDownloadError += delegate() 
			{
				// On failure any earlier icon for this map is removed, so no previously downloaded
				// icon remains under that key.
				if (ServerData.map_icons.ContainsKey (map))
					ServerData.map_icons.Remove (map);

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
