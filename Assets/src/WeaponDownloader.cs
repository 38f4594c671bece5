/*
 * Downloads one weapon's menu model bundle at a time for a lazily found or created singleton,
 * through a LoadingBundle component added to its own GameObject. DownloadWeapon resolves the
 * weapon by type and starts the download. The first loaded object becomes the weapon's model, or
 * the model is set to null on error. Either way DownloadComplete is raised and then cleared, the
 * loader is destroyed, and IsLoading turns false. StopDownload cancels the transfer and then runs
 * the same error path.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponDownloader : MonoBehaviour 
{
	private LoadingBundle m_weaponLoadingBindle;
	public event System.Action DownloadComplete;
	private static WeaponDownloader m_Instance;
	private bool is_loading = false;

	public static WeaponDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<WeaponDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("WeaponDownloader");
					m_Instance = go.AddComponent<WeaponDownloader>();
				}
			}
			return m_Instance;
		}
	}

	public float Progress
	{
		get {
			if (m_weaponLoadingBindle != null) {
				return m_weaponLoadingBindle.Progress;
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
		if (m_weaponLoadingBindle != null) {
			m_weaponLoadingBindle.StopDownload ();
			m_weaponLoadingBindle.OnDownloadError ();
		}
	}

	public void DownloadWeapon (int type)
	{
		if (m_weaponLoadingBindle == null) {
			Weapon w = Weapons.GetWeaponViaType (type);
			m_weaponLoadingBindle = gameObject.AddComponent<LoadingBundle> ();
			m_weaponLoadingBindle.dontUseMessages = true;
			m_weaponLoadingBindle.autoInstantiate = false;
			is_loading = true;
			// The bundle name is the weapon's name in lower case, under "menuweapons/".
			m_weaponLoadingBindle.formData = "menuweapons/" + w.name.ToLower();
			m_weaponLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_weaponLoadingBindle.formData);
			m_weaponLoadingBindle.Download ();

			m_weaponLoadingBindle.OnDownloadedGO += delegate(List<GameObject> objs) {
				// Only the first object in the bundle is kept as the model.
				w.bundleOptions.model = objs [0];
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (m_weaponLoadingBindle);
				m_weaponLoadingBindle = null;
				is_loading = false;
			};
			m_weaponLoadingBindle.OnDownloadError += delegate() {
				w.bundleOptions.model = null;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate (m_weaponLoadingBindle);
				m_weaponLoadingBindle = null;
				is_loading = false;
			};
		}
	}
}
