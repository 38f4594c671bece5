/*
 * Fetches the platform's asset bundle manifest from the file server and keeps it, so other
 * downloaders can look up bundle hashes for cache versioning. Download stores a callback and
 * starts the DoDownload coroutine. After a successful load it unloads the container bundle but
 * keeps the manifest object, invokes the callback, then replaces any existing AssetBundleManager
 * with a fresh persistent one pointed at the same platform folder. Until the manifest arrives,
 * GetHash returns a default Hash128.
 */
using System;
using UnityEngine;
using System.Collections;
using AssetBundles;

public class ManifestDownloader : MonoBehaviour
{
	private static ManifestDownloader _instance;
	private AssetBundleManifest manifest;
	private System.Action DownloadComplete;

	public static ManifestDownloader Instance {
		get
		{ 
			if (_instance == null) 
			{
				GameObject container = new GameObject ();
				_instance = container.AddComponent<ManifestDownloader> ();
				container.name = "ManifestDownloader_Singleton";
				DontDestroyOnLoad (container);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Only the latest callback is stored, and every running coroutine invokes that one field.
	/// </summary>
	public void Download (Action _DownloadComplete)
	{
		DownloadComplete = _DownloadComplete;
		StartCoroutine ("DoDownload");
	}

	public IEnumerator DoDownload ()
	{
		// The manifest bundle is named after the platform folder, giving server address + platform
		// + "/" + platform.
		string url = SniperArena.FILESERVERADRESS + NativePlugin.GetPlatformName () + "/" + NativePlugin.GetPlatformName ();
		WWW www = new WWW (url);
		if (www == null)
			yield break;
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogError ("Cant load assetbundle manifest: " + www.error);
			if (DownloadComplete != null)
				DownloadComplete ();
			yield break;
		}
		manifest = www.assetBundle.LoadAsset ("AssetBundleManifest") as AssetBundleManifest;
		// Unload(false) frees the bundle while keeping the loaded manifest object alive.
		www.assetBundle.Unload (false);
		// The callback runs before the AssetBundleManager is rebuilt, so code run synchronously
		// inside it sees the old manager or none.
		if (DownloadComplete != null)
			DownloadComplete ();
		AssetBundleManager oldObj = FindObjectOfType<AssetBundleManager> ();
		if (oldObj != null)
			DestroyImmediate (oldObj.gameObject);

		GameObject go = new GameObject ("AssetBundleManager", typeof(AssetBundleManager));
		DontDestroyOnLoad (go);
		AssetBundleManager.AssetBundleManifestObject = manifest;
		AssetBundleManager.BaseDownloadingURL = SniperArena.FILESERVERADRESS + NativePlugin.GetPlatformName ();
		// Maps a bundle name to BaseDownloadingURL + "/" + bundleName.
		AssetBundleManager.overrideBaseDownloadingURL += delegate(string bundleName) {
			string ret = AssetBundleManager.BaseDownloadingURL;
			ret += "/" + bundleName;
			return ret;
		};
	}

	public Hash128 GetHash (string name)
	{
		if (manifest == null)
			return new Hash128();
		Hash128 hash = manifest.GetAssetBundleHash(name);

		// An unknown name yields an invalid hash, which is logged and replaced by a default
		// Hash128; GetHash2 returns the manifest result without this check.
		if (!hash.isValid) {
			Debug.Log ("ManifestDownloader: Error getting hash128 for: "+name);
			return new Hash128();
		}

		return hash;
	}

	public Hash128 GetHash2 (string name)
	{
		if (manifest == null)
			return new Hash128();
		Hash128 hash = manifest.GetAssetBundleHash(name);
		return hash;
	}
}
