// Stand-in for Unity's WWW, WWWForm, AssetBundle (a file in the layout format) and Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    // The request runs on a background thread: GET, or a url-encoded POST with a form; file:// URLs read the file.
    // A non-2xx answer sets error to "<code> <reason>".
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        volatile bool done;
        long received, total = -1;
        byte[] data = new byte[0];
        string err;
        AssetBundle bundle;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            new Thread(() => Run(form)) { IsBackground = true }.Start();
        }

        void Run(WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (Path.DirectorySeparatorChar == '/') path = "/" + path.TrimStart('/');
                    else path = path.TrimStart('/');
                    data = File.ReadAllBytes(path);
                    return;
                }
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    total = response.Content.Headers.ContentLength ?? -1;
                    var ms = new MemoryStream();
                    using (Stream s = response.Content.ReadAsStream())
                    {
                        byte[] buf = new byte[81920];
                        int n;
                        while ((n = s.Read(buf, 0, buf.Length)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref received, n); }
                    }
                    data = ms.ToArray();
                    if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
            finally { done = true; }
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1 : total > 0 ? Math.Min(0.99f, Interlocked.Read(ref received) / (float)total) : 0; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        // A new texture at each call, as in Unity.
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(data); return t; }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && err == null)
                {
                    try { bundle = new AssetBundle(text); }
                    catch (FormatException e) { Debug.LogError(url + " is not an asset bundle: " + e.Message); }
                }
                return bundle;
            }
        }
    }

    // A bundle file is layout text (see Layout.cs); each top-level object is one asset, found by name ignoring case.
    public sealed class AssetBundle : Object
    {
        readonly List<GameObject> assets;
        internal AssetBundle(string text) { assets = Layout.Parse(text); }

        public T LoadAsset<T>(string name) where T : Object
        {
            GameObject go = assets.FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
            if (go == null) return null;
            return go as T ?? go.GetComponent<T>();
        }
        // Loaded objects stay usable unless unloadAllLoadedObjects.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (GameObject go in assets) StandIn.DestroyNow(go);
            destroyed = true;
        }
    }

    // isDone turns true when a reply comes back; time is the round trip in ms (-1 until then).
    public sealed class Ping
    {
        volatile bool done;
        volatile int ms = -1;

        public Ping(string address)
        {
            new Thread(() =>
            {
                try
                {
                    using (var p = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = p.Send(address, 5000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) { ms = (int)reply.RoundtripTime; done = true; }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }
        public bool isDone { get { return done; } }
        public int time { get { return ms; } }
        /// <summary>
        /// An empty body in this stub, unlike Unity, where DestroyPing releases the ping; here the
        /// background send still runs until a reply comes or its 5-second timeout passes.
        /// </summary>
        public void DestroyPing() { }
    }
}
