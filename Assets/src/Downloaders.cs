/*
 * Each of the three MonoBehaviour singletons fetches one asset bundle at a time through a
 * LoadingBundle component added to its own GameObject. The bundle path also looks up the cache
 * version through ManifestDownloader.Instance.GetHash, so until the manifest has loaded that
 * version is a default Hash128. On success a handler stores the loaded model or textures in shared
 * option objects, fires DownloadComplete once, clears its subscribers, removes the LoadingBundle
 * and resets the loading flag. The error handler does the same after clearing the stored asset,
 * and StopDownload cancels the transfer and then runs that error handler directly. StateChecker is
 * a separate helper for spotting value changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Remembers the last value seen and reports whether a new one differs from it; the comparison
/// calls Equals on the stored value, so a null initial value of a reference type throws on the
/// first check.
/// </summary>
public class StateChecker<T>
{
	private T value;

	public StateChecker(T initial)
	{
		value = initial;
	}
	/// <summary>
	/// Returns true and stores current only when it differs, e.g. with 3 stored, IsChanged(5)
	/// returns true and stores 5, and a second IsChanged(5) returns false.
	/// </summary>
	public bool IsChanged( T current )
	{
		if (!value.Equals(current))
		{
			value = current;
			return true;
		}
		return false;
	}
}

public class HelmetDownloader : MonoBehaviour 
{
	private LoadingBundle m_helmetLoadingBindle;
	public event System.Action DownloadComplete;
	private static HelmetDownloader m_Instance;
	private bool is_loading = false;

	/// <summary>
	/// Reuses a component already in the scene, otherwise creates a GameObject holding a new one;
	/// that object is not marked DontDestroyOnLoad, so it does not survive a single-mode scene
	/// load.
	/// </summary>
	public static HelmetDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<HelmetDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("HelmetDownloader");
					m_Instance = go.AddComponent<HelmetDownloader>();
				}
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Reads the active LoadingBundle's progress, and gives 0 when none exists, including right
	/// after a finished download clears the reference.
	/// </summary>
	public float Progress
	{
		get {
			if (m_helmetLoadingBindle != null) {
				return m_helmetLoadingBindle.Progress;
			}
			return 0;
		}
	}

	public bool IsLoading()
	{
		return is_loading;
	}

	/// <summary>
	/// Cancels the transfer and then invokes the bundle's error handler directly, so the cleanup
	/// registered in DownloadHelmet runs: the model is cleared, listeners fire and the component is
	/// removed.
	/// </summary>
	public void StopDownload()
	{
		if (m_helmetLoadingBindle != null) {
			m_helmetLoadingBindle.StopDownload ();
			m_helmetLoadingBindle.OnDownloadError ();
		}
	}

	/// <summary>
	/// Ignored while a download is in flight; the request is not queued.
	/// </summary>
	public void DownloadHelmet (int type)
	{
		if (m_helmetLoadingBindle == null) {
			Helmet h = Helmets.GetHelmetViaType (type);
			m_helmetLoadingBindle = gameObject.AddComponent<LoadingBundle> ();
			m_helmetLoadingBindle.dontUseMessages = true;
			m_helmetLoadingBindle.autoInstantiate = false;
			LoadingBundle.FormData[] formData = new LoadingBundle.FormData[1];
			formData [0] = new LoadingBundle.FormData ();
			formData [0].label = "helmetName";
			formData [0].value = h.name;
			is_loading = true;
			// The bundle path is the lowercased helmet name under menuhelmets/, and the same
			// string looks up the manifest hash used as the cache version.
			m_helmetLoadingBindle.formData = "menuhelmets/" + h.name.ToLower();
			m_helmetLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_helmetLoadingBindle.formData);
			m_helmetLoadingBindle.Download ();

			m_helmetLoadingBindle.OnDownloadedGO += delegate(List<GameObject> objs) {
				//now we have model
				h.bundleOptions.model = objs [0];
				if (DownloadComplete != null)
					DownloadComplete ();
				// Clearing the event after firing makes subscribers one-shot, so callers must
				// subscribe again before each download.
				DownloadComplete = null;
				DestroyObject (m_helmetLoadingBindle);
				m_helmetLoadingBindle = null;
				is_loading = false;
			};
			m_helmetLoadingBindle.OnDownloadError += delegate() {
				h.bundleOptions.model = null;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate (m_helmetLoadingBindle);
				m_helmetLoadingBindle = null;
				is_loading = false;
			};
		}
	}
}

public class HelmetCamoDownloader: MonoBehaviour 
{
	private LoadingBundle m_camoLoadingBindle;
	public event System.Action DownloadComplete;
	private static HelmetCamoDownloader m_Instance;
	private bool is_loading = false;

	public static HelmetCamoDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<HelmetCamoDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("HelmetCamoDownloader");
					m_Instance = go.AddComponent<HelmetCamoDownloader>();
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
		// Type 0 returns before anything starts, so no completion event fires for it.
		if (type == 0)
			return;
		if (m_camoLoadingBindle == null) {
			Tunings.BundleOptions bundleOptions = Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetCamo, type, camo_type);
			m_camoLoadingBindle = gameObject.AddComponent<LoadingBundle> ();
			m_camoLoadingBindle.dontUseMessages = true;
			m_camoLoadingBindle.autoInstantiate = false;
			m_camoLoadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			LoadingBundle.FormData[] formData = new LoadingBundle.FormData[2];
			formData [0] = new LoadingBundle.FormData ();
			formData [0].label = "name";
			formData [0].value = String.Format("helmet_{0:D2}_cam{1:D2}", type, camo_type);
			formData [1] = new LoadingBundle.FormData ();
			formData [1].label = "type";
			formData [1].value = "helmetcamouflages";
			is_loading = true;
			// The path puts an underscore before the camo number, e.g. type 3 and camo 7 give
			// helmetcamouflages/helmet_03_cam_07.
			m_camoLoadingBindle.formData = "helmetcamouflages/" + String.Format("helmet_{0:D2}_cam_{1:D2}", type, camo_type);
			m_camoLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_camoLoadingBindle.formData);
			m_camoLoadingBindle.Download ();

			m_camoLoadingBindle.OnDownloadedTex2D += delegate(List<Texture2D> objs)
			{
				// The loaded list replaces the tuning bundle's list, while the error path empties
				// the existing list in place.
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

public class HelmetAeroDownloader: MonoBehaviour 
{
	private LoadingBundle m_aeroLoadingBindle;
	public event System.Action DownloadComplete;
	private static HelmetAeroDownloader m_Instance;
	private bool is_loading = false;

	public static HelmetAeroDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<HelmetAeroDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("HelmetAeroDownloader");
					m_Instance = go.AddComponent<HelmetAeroDownloader>();
				}
			}
			return m_Instance;
		}
	}

	public float Progress
	{
		get {
			if (m_aeroLoadingBindle != null) {
				return m_aeroLoadingBindle.Progress;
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
		if (m_aeroLoadingBindle != null) {
			m_aeroLoadingBindle.StopDownload ();
			m_aeroLoadingBindle.OnDownloadError ();
		}
	}

	public void DownloadAero (int type, int aero_type)
	{
		if (type == 0)
			return;
		if (m_aeroLoadingBindle == null) {
			Tunings.BundleOptions bundleOptions = Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetAero, type, aero_type);
			m_aeroLoadingBindle = gameObject.AddComponent<LoadingBundle> ();
			m_aeroLoadingBindle.dontUseMessages = true;
			m_aeroLoadingBindle.autoInstantiate = false;
			m_aeroLoadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			LoadingBundle.FormData[] formData = new LoadingBundle.FormData[2];
			formData [0] = new LoadingBundle.FormData ();
			formData [0].label = "name";
			formData [0].value = String.Format("Helmet_{0:D2}_aero{1:D2}", type, aero_type);
			formData [1] = new LoadingBundle.FormData ();
			formData [1].label = "type";
			formData [1].value = "helmetaerography";
			is_loading = true;
			// D2 pads to two digits but does not truncate, e.g. type 12 and aero 4 give
			// helmetaerography/helmet_12_aero_04, and 123 stays three digits.
			m_aeroLoadingBindle.formData = "helmetaerography/" + String.Format("helmet_{0:D2}_aero_{1:D2}", type, aero_type);
			m_aeroLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_aeroLoadingBindle.formData);
			m_aeroLoadingBindle.Download ();

			m_aeroLoadingBindle.OnDownloadedTex2D += delegate(List<Texture2D> objs)
			{
				bundleOptions.tex2D = objs;
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (m_aeroLoadingBindle);
				m_aeroLoadingBindle = null;
				is_loading = false;
			};
			m_aeroLoadingBindle.OnDownloadError += delegate() 
			{
				bundleOptions.tex2D.Clear ();
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate(m_aeroLoadingBindle);
				m_aeroLoadingBindle = null;
				is_loading = false;
			};
		}
	}
}
