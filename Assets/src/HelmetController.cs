/*
 * Shows the chosen helmet model under this object, and fetches the model, camo and aero bundles
 * first when they are not loaded. SwitchHelmet stops any switch already running and starts a
 * coroutine. The coroutine waits for each downloader's DownloadComplete in turn, then builds the
 * model. It puts the camo texture on each material's _MainTex and the aero texture on _DecalTex,
 * then raises OnHelmetSwitched. HelmetStorage is indexed by helmet type and keeps the first model
 * found for each type; IsLoading is true only while the downloads are awaited.
 */
using System;
using System.Collections;
using UnityEngine;

// Shows a helmet's model in the menu, downloading the model and its camo and aero textures when missing
public class HelmetController : MonoBehaviour
{
    public GameObject[] HelmetStorage;
    public GameObject currentHelmet;
    public int currentHelmetMod;
    public Action OnHelmetSwitched;
    private bool loading;

    void Awake() { Fit(); }

    // A slot a helmet type, past those the scene gave (a screen's OnEnable may switch before this Awake runs).
    void Fit()
    {
        // The array only grows, to the highest helmet type + 1: with types 0 to 4 and three slots
        // set in the scene, it ends with five slots, and the first three keep their models.
        int size = HelmetStorage == null ? 0 : HelmetStorage.Length;
        foreach (Helmet h in Helmets.helmets)
            size = Math.Max(size, h.type + 1);
        Array.Resize(ref HelmetStorage, size);
    }

    public void SwitchHelmet(int type, int level, int aero, int camo)
    {
        Fit();
        StopAllCoroutines();
        StartCoroutine(Switch(type, level, aero, camo));
    }

    private IEnumerator Switch(int type, int level, int aero, int camo)
    {
        loading = true;
        Helmet h = Helmets.GetHelmetViaType(type);
        bool done = false;
        if (h.bundleOptions.model == null)
        {
            // Each wait ends on the downloader's event alone, so whether the model arrived is
            // checked again after all the waits.
            HelmetDownloader.Instance.DownloadComplete += () => done = true;
            HelmetDownloader.Instance.DownloadHelmet(type);
            while (!done) yield return null;
        }
        // A camo or aero of 0 means none; a bundle that has no textures yet is downloaded before
        // use.
        Tunings.BundleOptions camoTex = camo > 0 ? Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetCamo, type, camo) : null;
        if (camoTex != null && camoTex.tex2D.Count == 0)
        {
            done = false;
            HelmetCamoDownloader.Instance.DownloadComplete += () => done = true;
            HelmetCamoDownloader.Instance.DownloadCamo(type, camo);
            while (!done) yield return null;
        }
        Tunings.BundleOptions aeroTex = aero > 0 ? Tunings.GetTuningBundle(Tunings.TuningGroups.HelmetAero, type, aero) : null;
        if (aeroTex != null && aeroTex.tex2D.Count == 0)
        {
            done = false;
            HelmetAeroDownloader.Instance.DownloadComplete += () => done = true;
            HelmetAeroDownloader.Instance.DownloadAero(type, aero);
            while (!done) yield return null;
        }
        loading = false;
        // With still no model, nothing is shown and OnHelmetSwitched is not raised.
        if (h.bundleOptions.model == null)
            yield break;
        if (HelmetStorage[type] == null)
            HelmetStorage[type] = h.bundleOptions.model;
        // The model is rebuilt only when the helmet name changes; otherwise only the level and the
        // textures are set again.
        if (currentHelmet == null || currentHelmet.name != h.name)
        {
            Reset();
            currentHelmet = (GameObject)Instantiate(HelmetStorage[type]);
            currentHelmet.name = h.name;
            currentHelmet.transform.parent = transform;
            currentHelmet.transform.localPosition = Vector3.zero;
            currentHelmet.transform.localScale = Vector3.one;
            currentHelmet.SetActive(true);
        }
        currentHelmetMod = level;
        Texture camoTexture = FindTexture(camoTex, Tunings.TuningGroups.HelmetCamo, type, camo);
        Texture aeroTexture = FindTexture(aeroTex, Tunings.TuningGroups.HelmetAero, type, aero);
        foreach (Renderer r in currentHelmet.GetComponentsInChildren<Renderer>())
        {
            if (r.material == null) continue;
            if (camoTexture != null) r.material.SetTexture("_MainTex", camoTexture);
            if (aeroTexture != null) r.material.SetTexture("_DecalTex", aeroTexture);
        }
        if (OnHelmetSwitched != null)
            OnHelmetSwitched();
    }

    private Texture FindTexture(Tunings.BundleOptions bundle, Tunings.TuningGroups group, int type, int tuningType)
    {
        Tunings.Tuning tuning = Tunings.GetTuning(group, type, tuningType);
        if (bundle == null || tuning == null)
            return null;
        // Takes the first texture whose lowercase name contains the tuning's name, or null if none
        // does.
        return bundle.tex2D.Find(t => t.name.ToLower().Contains(tuning.name));
    }

    public void StopDownload()
    {
        StopAllCoroutines();
        loading = false;
        HelmetDownloader.Instance.StopDownload();
        HelmetCamoDownloader.Instance.StopDownload();
        HelmetAeroDownloader.Instance.StopDownload();
    }

    public bool IsLoading()
    {
        return loading;
    }

    public void Reset()
    {
        if (currentHelmet != null)
            Destroy(currentHelmet);
        currentHelmet = null;
    }
}
