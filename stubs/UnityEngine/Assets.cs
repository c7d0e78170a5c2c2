// Stand-in for Unity's asset loading and waits: Resources (JSON assets under Assets/Resources), AssetBundle (a plain-text
// bundle list), AsyncOperation and its requests, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, and WWW and
// Caching on local files only (no network).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset() { }
    }

    /// <summary>Progress rises by a fixed step each frame; a scene load holds at 0.9 until its activation is allowed.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly float step;
        readonly float hold;
        internal string sceneName;
        internal bool additive;

        internal AsyncOperation(float step, float hold)
        {
            this.step = step;
            this.hold = hold;
        }

        public bool allowSceneActivation { get; set; } = true;

        public float progress { get; private set; }

        public bool isDone { get; private set; }

        internal void Tick()
        {
            progress = Math.Min(progress + step, hold);
            if (progress >= 1f) Finish();
        }

        internal virtual void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle) : base(0.25f, 1f)
        {
            this.bundle = bundle;
        }

        public AssetBundle assetBundle
        {
            get { return isDone ? bundle : null; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) : base(1f, 1f)
        {
            this.asset = asset;
            // Finishes at once in its constructor; Unity completes the load over later frames.
            Finish();
        }

        public Object asset { get; private set; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".bytes", "" };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type type)
        {
            string file = null;
            foreach (string ext in extensions)
            {
                string f = System.IO.Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(f)) { file = f; break; }
            }
            if (type == typeof(TextAsset)) return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path };
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return file == null ? null : Serialization.LoadAsset(file, type);
            // A missing file still gives a placeholder for types other than TextAsset and
            // ScriptableObject; Unity returns null for a missing asset.
            return Placeholder(type, path);
        }

        /// <summary>Art is never drawn: a blank object of the asked type, named after the asset.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object)) type = typeof(Texture2D);
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = System.IO.Path.GetFileName(name);
            return o;
        }
    }

    public class AssetBundleManifest : Object
    {
        internal List<string> bundles = new List<string>();

        public string[] GetAllAssetBundles()
        {
            return bundles.ToArray();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            // Built from the bundle's name alone, so it never changes with the content; Unity's
            // hash reflects the bundle's contents.
            return new Hash128(assetBundleName);
        }
    }

    /// <summary>A bundle list (a file, or a folder of such files): `[name]` sections, each a prefab (object lines) or, for a
    /// manifest, bundle names.</summary>
    public class AssetBundle : Object
    {
        internal readonly string path;
        internal readonly Dictionary<string, List<string>> sections;
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static AssetBundle Last;

        internal AssetBundle(string path)
        {
            this.path = path;
            name = System.IO.Path.GetFileName(path);
            sections = new Dictionary<string, List<string>>();
            string[] files = Directory.Exists(path) ? Directory.GetFiles(path) : new[] { path };
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
                foreach (KeyValuePair<string, List<string>> section in SceneList.ReadSections(file))
                    if (section.Key.Length > 0) sections[section.Key] = section.Value;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            bool exists = File.Exists(path) || Directory.Exists(path);
            if (exists) Last = new AssetBundle(path);
            AssetBundleCreateRequest request = new AssetBundleCreateRequest(exists ? Last : null);
            Engine.Track(request);
            return request;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        internal Object LoadAsset(string name, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                if (!prefabs.TryGetValue(name, out GameObject prefab) && sections.ContainsKey(name))
                    prefabs[name] = prefab = SceneList.BuildPrefab(this, name);
                return prefab;
            }
            if (type == typeof(AssetBundleManifest))
            {
                if (!sections.TryGetValue(name, out List<string> lines)) return null;
                AssetBundleManifest manifest = new AssetBundleManifest { name = name };
                foreach (string line in lines) manifest.bundles.Add(line.Trim());
                return manifest;
            }
            return Resources.Placeholder(type, name);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return new AssetBundleRequest(LoadAsset(name, typeof(T)));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // Ignores its argument and only forgets built prefabs; Unity with true also destroys
            // the objects loaded from the bundle.
            prefabs.Clear();
        }
    }

    /// <summary>Reads local files only (file:// or a plain path); anything else fails with an error.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string file;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            file = url.StartsWith("file://") ? url.Substring(7) : url;
            if (url.Contains("://") && !url.StartsWith("file://")) error = "no network";
            else if (!File.Exists(file)) error = "file not found: " + file;
            else text = File.ReadAllText(file);
        }

        /// <summary>
        /// The crc argument is ignored here; Unity checks a nonzero CRC against the downloaded
        /// bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc = 0)
        {
            WWW www = new WWW(url);
            if (www.error == null) Caching.Add(url, version.ToString());
            return www;
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0)
        {
            WWW www = new WWW(url);
            if (www.error == null) Caching.Add(url, hash.ToString());
            return www;
        }

        /// <summary>
        /// False at once, as the file is read in the constructor; Unity's WWW keeps waiting until
        /// the download is done.
        /// </summary>
        public override bool keepWaiting
        {
            get { return false; }
        }

        /// <summary>A local read holds nothing to free.</summary>
        public void Dispose()
        {
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }

        public float progress
        {
            get { return 1f; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null) bundle = new AssetBundle(file);
                return bundle;
            }
        }
    }

    /// <summary>Remembers which bundle versions were loaded in this run.</summary>
    public static class Caching
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        internal static void Add(string url, string version)
        {
            cached.Add(System.IO.Path.GetFileName(url) + "@" + version);
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return cached.Contains(System.IO.Path.GetFileName(url) + "@" + hash);
        }

        public static bool IsVersionCached(string url, int version)
        {
            return cached.Contains(System.IO.Path.GetFileName(url) + "@" + version);
        }
    }
}
