// Stand-in for Unity's AssetBundleManager sample (absent; the game's variant): loads an asset from a named
// bundle downloaded with WWW.LoadFromCacheOrDownload from GetAssetBundleBaseDownloadingURL(name) (the first
// non-null answer of overrideBaseDownloadingURL, else BaseDownloadingURL/name) at the manifest's hash.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        readonly string bundle, asset;
        readonly Type type;
        readonly WWW www;
        Object result;
        bool done;
        internal AssetBundleLoadAssetOperation(string bundle, string asset, Type type, WWW www) { this.bundle = bundle; this.asset = asset; this.type = type; this.www = www; }
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public bool IsDone()
        {
            if (done || !www.isDone) return done;
            done = true;
            if (www.error != null) Debug.LogError("Failed downloading bundle " + bundle + " from " + www.url + ": " + www.error);
            else if (www.assetBundle) result = www.assetBundle.LoadAsset(asset, type);
            return true;
        }
        public T GetAsset<T>() where T : Object { return result as T; }
    }

    public class AssetBundleManager : MonoBehaviour
    {
        public delegate string OverrideBaseDownloadingURLDelegate(string bundleName);
        public static event OverrideBaseDownloadingURLDelegate overrideBaseDownloadingURL;
        public static string BaseDownloadingURL { get; set; } = "";
        public static AssetBundleManifest AssetBundleManifestObject { get; set; }
        static readonly Dictionary<string, WWW> bundles = new Dictionary<string, WWW>();

        public static string GetAssetBundleBaseDownloadingURL(string bundleName)
        {
            if (overrideBaseDownloadingURL != null)
                foreach (OverrideBaseDownloadingURLDelegate method in overrideBaseDownloadingURL.GetInvocationList())
                    if (method(bundleName) is string url) return url;
            return BaseDownloadingURL + "/" + bundleName;
        }

        /// <summary>
        /// Only the named bundle is downloaded, with none of the manifest's dependencies, unlike
        /// Unity's sample, which loads a bundle's dependencies along with it.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            if (!bundles.TryGetValue(assetBundleName, out var www) || www.error != null)
            {
                var hash = AssetBundleManifestObject ? AssetBundleManifestObject.GetAssetBundleHash(assetBundleName) : new Hash128();
                bundles[assetBundleName] = www = WWW.LoadFromCacheOrDownload(GetAssetBundleBaseDownloadingURL(assetBundleName), hash);
            }
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type, www);
        }

        /// <summary>
        /// A bundle still downloading is kept in this stub, and a finished one is dropped at once,
        /// with no count of its users as Unity's sample keeps.
        /// </summary>
        public static void UnloadAssetBundle(string assetBundleName)
        {
            if (bundles.TryGetValue(assetBundleName, out var www) && www.isDone) { bundles.Remove(assetBundleName); if (www.assetBundle) www.assetBundle.Unload(false); }
        }
    }
}
