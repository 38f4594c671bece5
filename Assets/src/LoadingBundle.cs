/*
 * Downloads an asset bundle through Unity's WWW cache and shows progress on a text mesh and a
 * progress bar while it loads. The cache is keyed by a version hash, and the path is built from
 * the platform name and formData. When the bundle arrives, every asset in it is loaded, optionally
 * cloned, and handed as a list to the delegate that matches contenttype. Download clears the
 * result lists, raises OnStartDownload and starts LoadBundle as a coroutine by name; StopDownload
 * stops that coroutine by the same name, disposes the WWW and raises OnDownloadCancel. Subclasses
 * may override LoadBundle and share the loading flag and the download field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingBundle : MonoBehaviour
{
    [Serializable]
    public class FormData
    {
        public string label;
        public string value;
    }

    public delegate void OnBundleACDownloaded(List<AudioClip> objs);
    public delegate void OnBundleGoDownloaded(List<GameObject> objs);
    public delegate void OnBundleTex2DDownloaded(List<Texture2D> objs);
    public delegate void OnBundleTextDownloaded(TextAsset t);
    public delegate void OnDownloadDgt();

    public uint crc32;

    /// <summary>
    /// When true, each loaded asset is cloned with Instantiate and the list holds the clones rather
    /// than the bundle's own assets.
    /// </summary>
    public bool autoInstantiate = true;

    /// <summary>
    /// Passed to LoadFromCacheOrDownload; a cached copy of the bundle is reused only when it was
    /// stored under this same hash.
    /// </summary>
    public Hash128 version = new Hash128();

    public tk2dTextMesh textMesh;
    public tk2dUIProgressBar progressBar;

    public string formData = "";
    public string loadingText = "LOADING";

    /// <summary>
    /// Picks the cast, list and delegate used by LoadBundle; every asset in the bundle is cast to
    /// that one type.
    /// </summary>
    public ContentTypes contenttype = ContentTypes.GO;

    public OnBundleGoDownloaded OnDownloadedGO;
    public OnBundleACDownloaded OnDownloadedAC;
    public OnBundleTex2DDownloaded OnDownloadedTex2D;
    public OnBundleTextDownloaded OnDownloadedText;

    public OnDownloadDgt OnStartDownload;

    public OnDownloadDgt OnDownloadError;
    public OnDownloadDgt OnDownloadCancel;

    public bool yieldfunction = false;

    /// <summary>
    /// When true, textMesh is never read or written, so it can be left unassigned; otherwise
    /// LoadBundle needs it set.
    /// </summary>
    public bool dontUseMessages = false;

    public List<GameObject> gameobjects;

    public List<AudioClip> audioclips;

    public List<Texture2D> textures2d;

    /// <summary>
    /// Reports the WWW progress from 0 to 1 while a download object exists; gives 0 before the
    /// first download and after DisposeDownload has cleared the field.
    /// </summary>
    public float Progress
    {
        get
        {
            if (download != null)
                return download.progress;
            else
                return 0;
        }
    }

    /// <summary>
    /// Set true when LoadBundle starts and false on error, on cancel or after a finished load.
    /// </summary>
    protected bool loading = false;
    protected WWW download;

    /// <summary>
    /// The lists are created here so that Download can call Clear on them without a null check.
    /// </summary>
    private void Awake()
    {
        gameobjects = new List<GameObject>();
        audioclips = new List<AudioClip>();
        textures2d = new List<Texture2D>();
    }

    public bool isLoading()
    {
        return loading;
    }

    /// <summary>
    /// The lists are emptied before OnStartDownload runs, so listeners never see results from an
    /// earlier download. The coroutine is started by its string name because StopDownload can only
    /// stop it by that name.
    /// </summary>
    public virtual void Download()
    {
        gameobjects.Clear();
        audioclips.Clear();
        textures2d.Clear();

        if (OnStartDownload != null)
            OnStartDownload();

        StartCoroutine("LoadBundle");
    }

    /// <summary>
    /// Each step sits in its own try/catch, so a failure in one still lets the cancel callback run
    /// and the loading flag reset.
    /// </summary>
    public void StopDownload()
    {
        try
        {
            StopCoroutine("LoadBundle");
        }
        catch
        {
            Debug.Log("LoadBundle method missing, but is ok");
        }

        try
        {
            DisposeDownload();
        }
        catch
        {
            Debug.Log("Dispose fail, but is ok on iOS");
        }

        if (OnDownloadCancel != null)
            OnDownloadCancel();

        loading = false;
    }

    void OnDestroy()
    {
        DisposeDownload();
    }

    /// <summary>
    /// Nulling the field makes Progress return 0 and lets the null checks in LoadBundle end the
    /// coroutine.
    /// </summary>
    public void DisposeDownload()
    {
        if (download != null)
        {
            download.Dispose();
            download = null;
        }
    }

    public virtual IEnumerator LoadBundle()
    {
        Debug.Log("Downloading " + parseFormData());

        loading = true;

        // The URL is the server address plus "platform/formData"; for example, a platform name of
        // Android and a formData of weapons give the address followed by Android/weapons.
        using (download = WWW.LoadFromCacheOrDownload(SniperArena.FILESERVERADRESS + parseFormData(), version))
        {
            if (download == null)
            {
                if (OnDownloadError != null)
                    OnDownloadError();

                yield break;
            }

            // Polls every 0.1 seconds; the loop also ends if StopDownload has nulled download in
            // the meantime.
            while (download != null && !download.isDone)
            {
                if (!dontUseMessages)
                {
                    // maxChars is set to the translated text's length so the mesh can hold the
                    // whole string.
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

            // A null download here means it was disposed during the wait, so the coroutine ends
            // without raising any callback.
            if (download == null)
                yield break;

            if (download.error != null)
            {
                Debug.LogError(download.error + download.url);
                if (!dontUseMessages)
                {
                    textMesh.text = download.error;
                }

                loading = false;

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

            // The bundle and URL are read before DisposeDownload, because the field is null after
            // that call.
            AssetBundle bundle = download.assetBundle;
            string assetBundleURL = download.url;

            DisposeDownload();

            if (bundle)
            {
                UnityEngine.Object[] objs;

                objs = bundle.LoadAllAssets();

                // A cast to the wrong type throws InvalidCastException, so a bundle must hold only
                // assets of the chosen type.
                switch (contenttype)
                {
                    case ContentTypes.GO:
                        {
                            // A new list replaces the old one, so a listener that kept the earlier
                            // list still holds the earlier results.
                            gameobjects = new List<GameObject>();
                            for (int i = 0; i < objs.Length; i++)
                            {
                                GameObject gm = (GameObject)objs[i];
                                if (autoInstantiate)
                                {
                                    gm = (GameObject)(Instantiate(gm));
                                    // Instantiate appends "(Clone)" to the name; removing it keeps
                                    // the name the same as the asset's name in the bundle.
                                    gm.name = gm.name.Replace("(Clone)", string.Empty);
                                }
                                gameobjects.Add(gm);
                            }
                        }

                        break;

                    case ContentTypes.AC:
                        {
                            audioclips = new List<AudioClip>();
                            for (int i = 0; i < objs.Length; i++)
                            {
                                AudioClip gm = (AudioClip)objs[i];
                                if (autoInstantiate)
                                {
                                    gm = (AudioClip)(Instantiate(gm));
                                    gm.name = gm.name.Replace("(Clone)", string.Empty);
                                }
                                audioclips.Add(gm);
                            }
                        }

                        break;

                    case ContentTypes.Tex2D:
                        {
                            textures2d = new List<Texture2D>();
                            for (int i = 0; i < objs.Length; i++)
                            {
                                Texture2D gm = (Texture2D)objs[i];
                                if (autoInstantiate)
                                {
                                    gm = (Texture2D)(Instantiate(gm));
                                    gm.name = gm.name.Replace("(Clone)", string.Empty);
                                }
                                textures2d.Add(gm);
                            }
                        }

                        break;
                }

                // Unload(false) releases the bundle but keeps the loaded assets and their clones
                // alive, so the list entries stay valid.
                bundle.Unload(false);
                // The callbacks below run only after this wait for the end of the frame.
                yield return new WaitForEndOfFrame();

                switch (contenttype)
                {
                    case ContentTypes.GO:
                        {
                            if (OnDownloadedGO != null)
                                OnDownloadedGO(gameobjects);
                        }
                        break;

                    case ContentTypes.AC:
                        {
                            if (OnDownloadedAC != null)
                                OnDownloadedAC(audioclips);
                        }
                        break;

                    case ContentTypes.Tex2D:
                        {
                            if (OnDownloadedTex2D != null)
                                OnDownloadedTex2D(textures2d);
                        }
                        break;
                }
            }
            else
            {
                // A WWW that finished without error but gave no bundle is reported as a download
                // error.
                if (OnDownloadError != null)
                    OnDownloadError();
            }

            loading = false;
        }
    }

    /// <summary>
    /// Builds the relative path "platform/formData", which is used both for the log line and for
    /// the URL.
    /// </summary>
    public string parseFormData()
    {
        return NativePlugin.GetPlatformName() + "/" + formData;
    }

    public enum ContentTypes
    {
        GO,
        AC,
        Tex2D
    }
}
