/*
 * A singleton downloads the localizations bundle through a LocalizationBundle component and passes
 * the resulting TextAsset to SniperArena.LoadLocalizations. It follows the same pattern as the
 * other downloaders: a null check on the bundle field blocks overlapping requests, the version
 * comes from the manifest hash, and both success and error fire DownloadComplete once, clear its
 * subscribers and remove the component.
 */
using UnityEngine;
using System;

public class LocalizationDownloader: MonoBehaviour 
{
	private LocalizationBundle m_textLoadingBindle;
	public event System.Action DownloadComplete;
	private static LocalizationDownloader m_Instance;
	private bool is_loading = false;

	public static LocalizationDownloader Instance {
		get
		{ 
			if (m_Instance == null) 
			{
				m_Instance = FindObjectOfType<LocalizationDownloader>();
				if (m_Instance == null) 
				{
					var go = new GameObject("LocalizationDownloader");
					m_Instance = go.AddComponent<LocalizationDownloader>();
				}
			}
			return m_Instance;
		}
	}

	public float Progress
	{
		get {
			if (m_textLoadingBindle != null) {
				return m_textLoadingBindle.Progress;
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
		if (m_textLoadingBindle != null) {
			m_textLoadingBindle.StopDownload ();
			m_textLoadingBindle.OnDownloadError ();
		}
	}

	public void Download ()
	{
		if (m_textLoadingBindle == null) {
			m_textLoadingBindle = gameObject.AddComponent<LocalizationBundle> ();
			m_textLoadingBindle.dontUseMessages = true;
			m_textLoadingBindle.autoInstantiate = false;
			m_textLoadingBindle.contenttype = LoadingBundle.ContentTypes.Tex2D;
			is_loading = true;
			m_textLoadingBindle.formData = "localizations/localizations";
			m_textLoadingBindle.version = ManifestDownloader.Instance.GetHash(m_textLoadingBindle.formData);
			// The handlers are subscribed after Download is called, in the same call, and
			// StopDownload relies on the error handler being registered.
			m_textLoadingBindle.Download ();

			m_textLoadingBindle.OnDownloadedText += delegate(TextAsset t)
			{
				SniperArena.LoadLocalizations (t);
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyObject (m_textLoadingBindle);
				m_textLoadingBindle = null;
				is_loading = false;
			};
			m_textLoadingBindle.OnDownloadError += delegate() 
			{
				// Listeners get the same callback on failure as on success, and LoadLocalizations
				// is not called on this path.
				if (DownloadComplete != null)
					DownloadComplete ();
				DownloadComplete = null;
				DestroyImmediate(m_textLoadingBindle);
				m_textLoadingBindle = null;
				is_loading = false;
			};
		}
	}
}
