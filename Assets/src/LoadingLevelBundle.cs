/*
 * Downloads one asset bundle through the WWW cache, keyed by an integer version, and keeps it in
 * the static levelAssetBundle so it stays loaded after this component is gone. DownloadLevel
 * starts the coroutine by name. Progress goes to the optional bar, and the outcome goes to
 * onDownloadComplete or to OnDownloadError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingLevelBundle : MonoBehaviour
{
    [Serializable]
    public class LevelFormData
    {
        public string label;
        public string value;
    }        

    public delegate void DownloadComplete();
    
    public string zendActionName = "/index/";
    public DownloadComplete onDownloadComplete;
    public Action OnDownloadError;

    public int version;
    public tk2dUIProgressBar progressBar;

    public string formData = "";

    /// <summary>
    /// Static and never unloaded here; each successful download overwrites the previous reference.
    /// </summary>
    public static AssetBundle levelAssetBundle = null;

    protected WWW download;

    public void DownloadLevel()
    {
        StartCoroutine("LoadLevelBundle");
    }

    public IEnumerator LoadLevelBundle()
    {
        Debug.Log("Started LEVEL bundle download " + parseFormData());

        using (download = WWW.LoadFromCacheOrDownload(SniperArena.FILESERVERADRESS + parseFormData(), version))
        {
            // Polls every 0.1 seconds and updates the bar only when one is assigned.
            while (download != null && !download.isDone)
            {
                if (progressBar != null)
                {
                    progressBar.Value = download.progress;
                }

                yield return new WaitForSeconds(0.1f);
            }

            yield return download;

            if (download.error != null)
            {                
                // The error callback runs before the error is logged, and the coroutine then ends
                // without touching levelAssetBundle.
                if (OnDownloadError != null)
                    OnDownloadError();

                Debug.LogError(download.error + download.url);
                yield break;
            }

            // The bundle is kept loaded, not unloaded, so that other code can load assets from it
            // later.
            levelAssetBundle = download.assetBundle;

            Debug.Log("+++++ LEVEL IS LOADED +++++");

            if (onDownloadComplete != null)
                onDownloadComplete();
        }
    }

    public string parseFormData()
    {
        return NativePlugin.GetPlatformName() + "/" + formData;
    }
}
