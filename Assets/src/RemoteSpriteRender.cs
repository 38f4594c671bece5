/*
 * Puts a texture from a remote bundle on this object's renderer, caching textures by path and file
 * for all instances. A request made while inactive is parked and replayed by OnEnable; otherwise a
 * LoadingBundle component is added, and its callback fills the cache and calls SetSprite again,
 * which then takes the cached branch.
 */
using System.Collections.Generic;
using UnityEngine;

// An icon whose texture comes from a bundle on the file server: SetSprite(bundle path, texture file)
public class RemoteSpriteRender : MonoBehaviour
{
    private static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
    private LoadingBundle loading;
    private string[] pending; // asked for while inactive: loaded once shown

    public void SetSprite(string path, string file)
    {
        string key = path + "/" + file;
        Texture2D tex;
        // A cache hit drops any parked request and removes the loader component of an earlier
        // request before applying the texture.
        if (cache.TryGetValue(key, out tex))
        {
            pending = null;
            if (loading != null)
                Destroy(loading);
            loading = null;
            GetComponent<Renderer>().material.mainTexture = tex;
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            pending = new[] { path, file };
            return;
        }
        pending = null;
        if (loading != null)
            Destroy(loading);
        loading = gameObject.AddComponent<LoadingBundle>();
        loading.dontUseMessages = true;
        loading.autoInstantiate = false;
        loading.contenttype = LoadingBundle.ContentTypes.Tex2D;
        loading.formData = path;
        loading.version = ManifestDownloader.Instance.GetHash(path);
        loading.OnDownloadedTex2D += delegate(List<Texture2D> objs)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(file);
            // Picks the texture whose name is the file name without its extension, else the first
            // texture in the bundle.
            cache[key] = objs.Find(t => t.name == name) ?? objs[0];
            SetSprite(path, file);
        };
        loading.Download();
    }

    private void OnEnable()
    {
        if (pending != null)
            SetSprite(pending[0], pending[1]);
    }
}
