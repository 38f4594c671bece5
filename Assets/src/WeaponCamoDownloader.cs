/*
 * Downloads one weapon camouflage texture bundle at a time for a lazily found or created
 * singleton, through a LoadingBundle component added to its own GameObject. DownloadCamo builds
 * the bundle path, looks up its version hash and starts the download. On success the textures go
 * into the tuning's bundle options; on error that list is cleared. Either way DownloadComplete is
 * raised, its subscribers are dropped, the loader is destroyed and IsLoading turns false.
 * StopDownload cancels the transfer and then runs the same error path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponCamoDownloader : MonoBehaviour 
{
	private LoadingBundle m_camoLoadingBindle;
	public event System.Action DownloadComplete;
	private static WeaponCamoDownloader m_Instance;
	private bool is_loading = false;

	public static WeaponCamoDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<WeaponCamoDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("WeaponCamoDownloader");
					m_Instance = go.AddComponent<WeaponCamoDownloader>();
				}
			}
			return m_Instance;
		}
	}

	public float Progress
	{
		get {
			if (m_camoLoadingBindle != null) {
				return m_camoLoadingBindle.Progress;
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
		if (m_camoLoadingBindle != null) {
			m_camoLoadingBindle.StopDownload ();
			m_camoLoadingBindle.OnDownloadError ();
		}
	}

	public void DownloadCamo (int type, int camo_type)
	{
		// A call made while a download is running does nothing, so every caller waits on the same
		// DownloadComplete.
		if (m_camoLoadingBindle == null) {
			Tunings.BundleOptions bundleOptions = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, type, camo_type);
			m_camoLoadingBindle = gameObject.AddComponent<LoadingBundle> ();
			m_camoLoadingBindle.dontUseMessages = true;
			m_camoLoadingBindle.autoInstantiate = false;
			m_camoLoadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			is_loading = true;
			// With type 3 and camo_type 12, the path is "weaponcamouflages/weapon_03_cam_12".
			m_camoLoadingBindle.formData = "weaponcamouflages/" + String.Format("weapon_{0:D2}_cam_{1:D2}", type, camo_type);
			m_camoLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_camoLoadingBindle.formData);
			m_camoLoadingBindle.Download ();

			m_camoLoadingBindle.OnDownloadedTex2D += delegate(List<Texture2D> objs)
			{
				bundleOptions.tex2D = objs;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (m_camoLoadingBindle);
				m_camoLoadingBindle = null;
				is_loading = false;
			};
			m_camoLoadingBindle.OnDownloadError += delegate() 
			{
				bundleOptions.tex2D.Clear ();
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate(m_camoLoadingBindle);
				m_camoLoadingBindle = null;
				is_loading = false;
			};
		}
	}
}
