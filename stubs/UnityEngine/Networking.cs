// Stand-in of Unity's networking (UnityWebRequest and its handlers, WWWForm, Caching, AssetBundle): plain, over HttpClient; KITE_WEB redirects http(s).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
    }

    // Bundle cache: $HOME/.config/unity3d/quabeTix Games/Kiteboarding/Bundles/<bundle file name>/<version>/__data
    public static class Caching
    {
        /// <summary>
        /// Always true in this stub, while Unity's cache can report not ready until it has been
        /// initialised.
        /// </summary>
        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return File.Exists(CachedFile(url, (uint)version)); }
        internal static string CachedFile(string url, uint version)
        {
            return Path.Combine(Application.persistentDataPath, "Bundles", url.Substring(url.LastIndexOf('/') + 1), version.ToString(CultureInfo.InvariantCulture), "__data");
        }
    }

    // Plain text bundle: one asset name a line; `prefab/child` lines make a prefab with that child.
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        string[] lines;
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // As Unity: a bundle that is still loaded cannot be loaded again.
        internal static AssetBundle Load(string bundleName, byte[] data)
        {
            if (loaded.Any(b => b.name == bundleName)) return null;
            var bundle = new AssetBundle { name = bundleName };
            bundle.lines = Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
            loaded.Add(bundle);
            return bundle;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, null); }
        public Object LoadAsset(string name, Type type)
        {
            string key = Plain(name);
            string[] found = lines.Where(l => Plain(l.Split('/')[0]) == key).ToArray();
            if (found.Length == 0) return null;
            Type kind = type == typeof(Material) || type == typeof(AnimationClip) || type == typeof(GameObject) ? type : Kind(name + " " + found[0]);
            if (type != null && !type.IsAssignableFrom(kind)) return null;
            if (assets.TryGetValue(kind.Name + "/" + key, out Object asset) && asset != null) return asset;
            string assetName = Plain(found[0].Split('/')[0], false);
            if (kind == typeof(Material)) asset = new Material(assetName);
            else if (kind == typeof(AnimationClip)) asset = new AnimationClip { name = assetName, length = 1f };
            else asset = Prefab(assetName, found);
            return assets[kind.Name + "/" + key] = asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (Object asset in assets.Values) DestroyImmediate(asset);
            DestroyImmediate(this);
        }

        static GameObject Prefab(string name, string[] found)
        {
            var root = new GameObject(name, typeof(RectTransform));
            foreach (string line in found)
            {
                Transform parent = root.transform;
                foreach (string part in line.Split('/').Skip(1))
                {
                    Transform child = parent.Find(part);
                    if (child == null) { child = new GameObject(part).transform; child.SetParent(parent, false); }
                    parent = child;
                }
            }
            StandInPlayer.MakePrefab(root);
            return root;
        }

        static Type Kind(string names)
        {
            if (names.Contains(".mat")) return typeof(Material);
            if (names.Contains(".anim")) return typeof(AnimationClip);
            return typeof(GameObject);
        }

        static string Plain(string name, bool lower = true)
        {
            foreach (string ext in new[] { ".mat", ".anim", ".prefab" })
                if (name.EndsWith(ext, StringComparison.OrdinalIgnoreCase)) name = name.Substring(0, name.Length - ext.Length);
            return lower ? name.ToLowerInvariant() : name;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        readonly string url, method;
        readonly WWWForm form;
        internal uint? bundleVersion;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task task;
        bool finished;
        float progress;
        Result outcome = Result.InProgress;
        string message;

        internal UnityWebRequest(string url, string method, DownloadHandler handler, WWWForm form = null)
        {
            this.url = url; this.method = method; this.form = form;
            downloadHandler = handler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandler()); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, "POST", new DownloadHandler(), formData); }

        public DownloadHandler downloadHandler { get; private set; }
        public bool isDone { get { return Finish(); } }
        public Result result { get { return Finish() ? outcome : Result.InProgress; } }
        public string error { get { return Finish() ? message : null; } }
        public float downloadProgress { get { return Finish() ? 1f : Volatile.Read(ref progress); } }

        // Runs on a task so the frame goes on; done when the task ends.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call reuses the task that is already running and returns a new operation
            // over it, unlike Unity, which throws InvalidOperationException when a request is sent
            // again.
            if (task == null) task = Task.Run(Fetch);
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose() { cancel.Cancel(); }

        async Task Fetch()
        {
            string cached = bundleVersion.HasValue ? Caching.CachedFile(url, bundleVersion.Value) : null;
            try
            {
                if (cached != null && File.Exists(cached)) { Done(Result.Success, null, File.ReadAllBytes(cached)); return; }
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) { Done(Result.Success, null, File.ReadAllBytes(new Uri(url).LocalPath)); return; }

                var request = new HttpRequestMessage(new HttpMethod(method), Redirect(url));
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    long total = response.Content.Headers.ContentLength ?? 0;
                    var body = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        var buffer = new byte[65536];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            body.Write(buffer, 0, n);
                            if (total > 0) Volatile.Write(ref progress, (float)body.Length / total);
                        }
                    }
                    int status = (int)response.StatusCode;
                    if (status >= 400) { Done(Result.ProtocolError, "HTTP/1.1 " + status + " " + response.ReasonPhrase, body.ToArray()); return; }
                    if (cached != null)
                    {
                        try { Directory.CreateDirectory(Path.GetDirectoryName(cached)); File.WriteAllBytes(cached, body.ToArray()); }
                        catch (IOException) { Done(Result.DataProcessingError, "Unable to write data", null); return; }
                    }
                    Done(Result.Success, null, body.ToArray());
                }
            }
            catch (TaskCanceledException) when (!cancel.IsCancellationRequested) { Done(Result.ConnectionError, "Request timeout", null); }
            catch (Exception) { Done(Result.ConnectionError, "Cannot connect to destination host", null); }
        }

        void Done(Result r, string text, byte[] data)
        {
            outcome = r; message = text; downloadHandler.data = data;
        }

        // Outcome taken over on the frame's thread once the task has ended (the bundle is loaded here, as Unity does).
        bool Finish()
        {
            if (finished) return true;
            if (task == null || !task.IsCompleted) return false;
            finished = true;
            if (outcome == Result.Success && downloadHandler is DownloadHandlerAssetBundle handler)
            {
                string bundleName = url.Substring(url.LastIndexOf('/') + 1);
                handler.assetBundle = AssetBundle.Load(bundleName, handler.data);
                if (handler.assetBundle == null)
                {
                    outcome = Result.DataProcessingError;
                    message = "The AssetBundle '" + url + "' can't be loaded because another AssetBundle with the same files is already loaded.";
                }
            }
            return true;
        }

        static string Redirect(string uri)
        {
            string web = Environment.GetEnvironmentVariable("KITE_WEB");
            return string.IsNullOrEmpty(web) ? uri : web.TrimEnd('/') + new Uri(uri).PathAndQuery;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }
        public override bool isDone { get { return request.isDone; } }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; internal set; }
        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D made;

        // Size from the PNG header (8x8 for other data, as Unity's placeholder).
        public Texture2D texture
        {
            get
            {
                if (made != null || data == null) return made;
                bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                // Only the width and height are read from the PNG header, and no pixels are
                // decoded; JPEG data also gets the 8x8 texture here, while Unity decodes both PNG
                // and JPEG.
                return made = png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
            }
        }
        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        internal string clipName;
        AudioClip made;

        // Length from a WAV header, 0 for other formats; null when nothing was received.
        public AudioClip audioClip
        {
            get
            {
                if (made != null || data == null) return made;
                // The clip gets only a name and a length and no sample data, unlike Unity, which
                // decodes the audio; for example, a data chunk of 88200 bytes with a byte rate of
                // 44100 gives 2 seconds.
                return made = new AudioClip(clipName, WavSeconds(data));
            }
        }
        public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip; }

        static float WavSeconds(byte[] b)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return 0f;
            int byteRate = 0;
            for (int at = 12; at + 8 <= b.Length; at += 8 + BitConverter.ToInt32(b, at + 4) + (BitConverter.ToInt32(b, at + 4) & 1))
            {
                string chunk = Encoding.ASCII.GetString(b, at, 4);
                if (chunk == "fmt " && at + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, at + 16);
                if (chunk == "data") return byteRate > 0 ? (float)BitConverter.ToUInt32(b, at + 4) / byteRate : 0f;
            }
            return 0f;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The crc argument is ignored in this stub, unlike Unity, which checks a non-zero CRC
        /// against the downloaded bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle()) { bundleVersion = version };
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture()); }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audioType argument is ignored in this stub, unlike Unity, which uses it to choose
        /// how to decode the audio.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip { clipName = Path.GetFileNameWithoutExtension(new Uri(uri).LocalPath) });
        }
    }
}
