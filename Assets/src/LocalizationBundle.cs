/*
 * Reuses the download and progress display of LoadingBundle, but loads only the asset named
 * "localizations" as a TextAsset and passes it to OnDownloadedText. The base Download and
 * StopDownload still drive this override, since they start and stop the coroutine by the name
 * LoadBundle.
 */
using System.Collections;

using UnityEngine;

public class LocalizationBundle : LoadingBundle
{
	public override IEnumerator LoadBundle()
	{
		loading = true;

		using (download = WWW.LoadFromCacheOrDownload(SniperArena.FILESERVERADRESS + parseFormData(), version))
		{
			// A null download ends the coroutine without raising OnDownloadError, unlike the base
			// class.
			if (download == null)
				yield break;

			while (download != null && !download.isDone)
			{
				if (!dontUseMessages)
				{
					textMesh.maxChars = Localization.GetTranslationForWord(Localization.GetWord(loadingText)).Length;
					textMesh.text = Localization.GetTranslationForWord(Localization.GetWord(loadingText));
				}

				if (progressBar != null)
				{
					progressBar.Value = download.progress;
				}

				if (!dontUseMessages)
					textMesh.Commit();

				yield return new WaitForSeconds(0.1f);
			}

			yield return download;

			if (download == null)
				yield break;

			if (download.error != null)
			{
				Debug.LogError(download.error + download.url);
				if (!dontUseMessages)
				{
					textMesh.text = download.error;
				}

				if (OnDownloadError != null)
					OnDownloadError();

				yield break;
			}

			if (!dontUseMessages)
			{
				textMesh.text = string.Empty;
			}

			if (progressBar != null)
			{
				progressBar.Value = download.progress;
			}

			AssetBundle bundle = download.assetBundle;
			string assetBundleURL = download.url;

			DisposeDownload();

			TextAsset textXML;

			// The catch covers a null bundle or an asset of another type; a missing asset gives
			// null from LoadAsset, and that null is passed on to OnDownloadedText.
			try
			{
				textXML = (TextAsset)bundle.LoadAsset("localizations");
			}
			catch
			{
				Debug.LogError("Map not found: " + assetBundleURL);
				yield break;
			}

			if (OnDownloadedText != null)
				OnDownloadedText(textXML);

			loading = false;
			// Unload(false) runs after the callback and keeps the loaded TextAsset usable.
			bundle.Unload(false);
		}
	}
}
