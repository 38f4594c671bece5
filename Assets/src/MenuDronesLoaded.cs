/*
 * While enabled, follows a LoadingBundle's download events and shows the loader when a download
 * starts; OnDownloaded has an empty body. OnDestroy repeats the unsubscription, which has no
 * effect on handlers already removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuDronesLoaded : MonoBehaviour {

    public delegate void OnLoadedDeligate(int helmetType, GameObject helmet);
    public OnLoadedDeligate OnLoaded;
    public LoadingBundle loadingBundle;
    public GameObject loader;
    public GameObject loadedElement;
    public DroneController controller;

    void OnEnable()
    {
        loadingBundle.OnDownloadedGO += this.OnDownloaded;
        loadingBundle.OnStartDownload += this.OnStartDownload;
    }
    void OnDisable()
    {
        loadingBundle.OnDownloadedGO -= this.OnDownloaded;
        loadingBundle.OnStartDownload -= this.OnStartDownload;
    }
    void OnStartDownload()
    {
        loader.SetActive(true);
    }
    void OnDestroy()
    {
        loadingBundle.OnDownloadedGO -= this.OnDownloaded;
        loadingBundle.OnStartDownload -= this.OnStartDownload;
    }
    void OnDownloaded (List<GameObject> objects) {
        
     }
}
