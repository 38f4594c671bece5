// Stand-in for the Unity engine (absent): WWW, WWWForm and Caching doing real HTTP with
// System.Net.Http, in the background. `yield return www` waits until the answer is in (keepWaiting); an
// HTTP failure gives error "404 Not Found" and the like, null error on success. LoadFromCacheOrDownload
// keeps each bundle's bytes by url and version for the run (Caching), and www.assetBundle reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add((fieldName, e.GetBytes(value ?? ""), null, null)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { fields.Add((fieldName, contents ?? new byte[0], fileName, mimeType)); }
        internal HttpContent Content()
        {
            if (fields.All(f => f.file == null))
                return new ByteArrayContent(Encoding.ASCII.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data))))))
                { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
            var multi = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                var part = new ByteArrayContent(f.data);
                if (f.mime != null) part.Headers.TryAddWithoutValidation("Content-Type", f.mime);
                if (f.file != null) multi.Add(part, f.name, f.file); else multi.Add(part, f.name);
            }
            return multi;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<(byte[] bytes, string error, Dictionary<string, string> headers)> task;
        AssetBundle bundle;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(url, form?.Content());
        }
        // A cached bundle still loads asynchronously, as in Unity.
        WWW(string url, byte[] cached) { this.url = url; task = Task.Delay(1).ContinueWith(_ => (cached, (string)null, new Dictionary<string, string>())); }

        static async Task<(byte[], string, Dictionary<string, string>)> Fetch(string url, HttpContent content)
        {
            try
            {
                using (var response = await http.SendAsync(new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content }).ConfigureAwait(false))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                    headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    return (bytes, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase, headers);
                }
            }
            catch (Exception ex) { return (new byte[0], ex.InnerException?.Message ?? ex.Message, new Dictionary<string, string>()); }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Jumps from 0 to 1 when the answer is in, unlike Unity, which reports download progress
        /// in between.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? task.Result.bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? task.Result.headers : new Dictionary<string, string>(); } }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = isDone && error == null ? AssetBundle.Read(bytes, url) : null); } }
        /// <summary>
        /// Does nothing here; Unity's Dispose aborts a request still running and frees it.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// crc is ignored here, unlike Unity, which rejects a bundle whose CRC does not match a
        /// nonzero crc.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { return Cached(url + "#" + hash); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0) { return Cached(url + "#" + version); }
        static WWW Cached(string key)
        {
            var url = key.Substring(0, key.LastIndexOf('#'));
            lock (Caching.store)
                if (Caching.store.TryGetValue(key, out var data)) return new WWW(url, data);
            var www = new WWW(url);
            www.task.ContinueWith(t => { if (t.Result.error == null) lock (Caching.store) Caching.store[key] = t.Result.bytes; });
            return www;
        }
    }

    public static class Caching
    {
        internal static readonly Dictionary<string, byte[]> store = new Dictionary<string, byte[]>();
        public static bool IsVersionCached(string url, Hash128 hash) { lock (store) return store.ContainsKey(url + "#" + hash); }
        public static bool CleanCache() { lock (store) store.Clear(); return true; }
    }
}
