/*
 * Connects LoadingBundle events to the helmet menu: while enabled it listens for download start
 * and completion, turning the loader object on when a download starts. It also exposes
 * helmetcontroller, which MenuHelmetCamouflages uses to switch and stop helmet loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu helmets loaded.
/// </summary>
public class MenuHelmetsLoaded : MonoBehaviour
{
    public delegate void OnLoadedDeligate(int helmetType, GameObject helmet);

    public LoadingBundle loadingBundle;

    public GameObject loader;

    public GameObject loadedElement;

    public HelmetController helmetcontroller;

    public MenuHelmetsLoaded.OnLoadedDeligate OnLoaded;

    private void OnEnable()
    {
        this.loadingBundle.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(this.OnDownloaded);
        this.loadingBundle.OnStartDownload += new LoadingBundle.OnDownloadDgt(this.OnStartDownload);
    }

    /// <summary>
    /// Handlers are removed both here and in OnDestroy; removing a delegate that is not subscribed
    /// does nothing in C#, so the second removal has no effect.
    /// </summary>
    private void OnDisable()
    {
        this.loadingBundle.OnDownloadedGO -= new LoadingBundle.OnBundleGoDownloaded(this.OnDownloaded);
        this.loadingBundle.OnStartDownload -= new LoadingBundle.OnDownloadDgt(this.OnStartDownload);
    }

    private void OnStartDownload()
    {
        this.loader.SetActive(true);
    }

    private void OnDestroy()
    {
        this.loadingBundle.OnDownloadedGO -= new LoadingBundle.OnBundleGoDownloaded(this.OnDownloaded);
        this.loadingBundle.OnStartDownload -= new LoadingBundle.OnDownloadDgt(this.OnStartDownload);
    }

    private void OnDownloaded(List<GameObject> objects)
    {
    }
}
