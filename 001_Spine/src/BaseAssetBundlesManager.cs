/*
 * Downloads and tracks Unity asset bundles described by a manifest bundle, then loads assets from
 * them. StartDownloadInfo must run first: it can read a tab-separated CRC and size list, fetches
 * the manifest through the cache, resets all state and builds one record per listed bundle, keyed
 * by bundle file name. The public DownloadAssetBundle then queues bundle requests. A single
 * coroutine, DownloadCoroutine, works through that queue from its head. It turns each outcome into
 * a DownloadResult, and the caller's DownloadResponse into a queue action. LoadAsset and
 * LoadAssetAsync read from records whose bundle is in memory, and the async path can first load a
 * cached bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using UnityEngine;

public class BaseAssetBundlesManager : BehaviourEx
{
    // AssetBundle record
    protected class AssetBundleRecord
    {
        /// <summary>
        /// Key in _assetBundleDict; the last path segment of the bundle path.
        /// </summary>
        public string           name;
        public Hash128          hash;
        /// <summary>
        /// True when this hash is in the cache or the bundle was loaded; Unload recomputes it from
        /// the cache.
        /// </summary>
        public bool             ready;
        /// <summary>
        /// Null unless StartDownloadInfo was given an extra info list.
        /// </summary>
        public AssetBundleExtraInfo extra;
        /// <summary>
        /// In-memory bundle; null until a download or cache load stores it, and null again after
        /// Unload.
        /// </summary>
        public AssetBundle      assetbundle;
    }

    // AssetBundle extra record
    protected class AssetBundleExtraInfo
    {
        public uint             crc;
        public int              size;
    }

    // AssetBundle download item
    protected class AssetBundleDownload
    {
        /// <summary>
        /// Root path joined with the requested bundle name; its last segment is the record key.
        /// </summary>
        public string           path;
        public WWW              www;
        /// <summary>
        /// Receives bundle name, result and error text and returns how the queue proceeds; when
        /// null, DefaultResponse decides.
        /// </summary>
        public Func<string, DownloadResult, string, DownloadResponse>   callback;
    }

    // enum DownloadResult
    public enum DownloadResult
    {
        /// <summary>
        /// The numeric order indexes the DefaultResponse table, so adding or reordering values
        /// means changing that table too.
        /// </summary>
        Success = 0,
        NoNetwork,
        CanNotConnect,
        NotAvilableName,
        NoEnoughSpace,
        AlreadyLoaded,
        Unknown,
    }

    // enum DownloadResponse
    public enum DownloadResponse
    {
        /// <summary>
        /// The numeric order indexes the handler array in ProcessResponse, so both must change
        /// together.
        /// </summary>
        Continue = 0,
        Retry,
        Skip,
        Abort,
        Pause,
    }

    // asset bundle manifest for current application version
    protected AssetBundleManifest                                   _manifest;

    // all of asset bundles
    protected Dictionary<string, AssetBundleRecord>                 _assetBundleDict = new Dictionary<string, AssetBundleRecord>();

    // asset bundle root path
    protected string                                                _assetbundleRootPath = null;

    // asset bundle manifest version
    protected int                                                   _manifestVersion;

    // asset bundle manifest asset bundle
    protected AssetBundle                                           _manifestAssetBundle;

    // download list
    protected List<AssetBundleDownload>                             _downloadList = new List<AssetBundleDownload>();

    // is downloading
    protected bool                                                  _downloading = false;

    // the coroutine that drains the download list
    protected Coroutine                                             _downloadCoroutine;

    // download time out
    protected float                                                 _downloadTimeout = 0.0f;

    protected bool CheckAssetBundle(string assetbundle, Hash128 hash)
    {
        // Asks Unity's cache whether this name and hash pair is stored, whether or not the bundle
        // is loaded.
        return Caching.IsVersionCached(assetbundle, hash);
    }

    protected bool CheckAssetBundle(string assetbundle, int version)
    {
        return Caching.IsVersionCached(assetbundle, version);
    }

    // Get Asset Bundle Name
    protected string GetAssetBundleName(string path)
    {
        return Path.GetFileName(path);
    }

    public virtual bool IsInited()
    {
        // _manifest is assigned as the last step of StartDownloadInfo, so this stays false while
        // that coroutine runs or after it stops early.
        return _manifest != null;
    }

    // initialize
    public override void Init(BehaviourExPool pool = null)
    {
        base.Init(pool);

        // Starts from an empty record table and an idle queue.
        ResetAll();
    }

    // release
    public override void Release()
    {
        // Unloads every bundle, including objects loaded from them, before the base releases.
        ResetAll();

        base.Release();
    }

    string FormatAddressForWWW(string address)
    {
        return (address.Contains("file://")) ? address : ("file://" + address);
    }

    /// <summary>
    /// Coroutine that fills the record table; version is the cache version for the manifest bundle.
    /// Any failure before the manifest arrives logs and stops without touching existing state.
    /// </summary>
    public IEnumerator StartDownloadInfo(string address, int version, string extraAddress, bool extraFromResources)
    {
        Dictionary<string, AssetBundleExtraInfo> extrainfo = null;

        if (!string.IsNullOrEmpty(extraAddress))
        {
            extrainfo = new Dictionary<string, AssetBundleExtraInfo>();
            string extrainfocontent = null;

            if (extraFromResources)
            {
                // In this mode extraAddress is a Resources path, not a file path.
                TextAsset asset = Resources.Load<TextAsset>(extraAddress);
                if (asset == null)
                {
                    Log.Error("Can not Load text from {0}", extraAddress);
                    yield break;
                }
                extrainfocontent = asset.text;
            }
            else
            {
                WWW extrawww = null;
                extraAddress = FormatAddressForWWW(extraAddress);

                // DownloadByWWW always invokes the callback, so a null or error-bearing WWW here
                // means the list could not be read.
                yield return DownloadByWWW(extraAddress, (WWW ret) => { extrawww = ret; });
                if (extrawww == null || !string.IsNullOrEmpty(extrawww.error))
                    yield break;

                extrainfocontent = extrawww.text;
            }

            // Each line is "name<TAB>crc<TAB>size", e.g. "ui/main\t12345\t2048" gives key
            // "ui/main", crc 12345, size 2048. Non-matching lines are skipped, a repeated name
            // makes Dictionary.Add throw, and numbers too large for their types make Convert
            // throw.
            string[] records = extrainfocontent.Split('\n');
            Regex regex = new Regex("([\\w|/]+)\\t(\\d+)\\t(\\d+)\\r?");

            foreach (string record in records)
            {
                Match match = regex.Match(record);
                if (match != null && match.Success)
                {
                    AssetBundleExtraInfo info = new AssetBundleExtraInfo();
                    info.crc = Convert.ToUInt32(match.Groups[2].Value);
                    info.size = Convert.ToInt32(match.Groups[3].Value);
                    extrainfo.Add(match.Groups[1].Value, info);
                }
            }
        }

        address = FormatAddressForWWW(address);

        string manifestFilename = GetAssetBundleName(address);
        string manifestPath = Path.Combine(address, manifestFilename);
        WWW manifest = null;
        uint crc = 0;

        // With extra info present, the manifest itself must be listed, otherwise initialization
        // stops here.
        if (extrainfo != null)
        {
            if (!extrainfo.ContainsKey(manifestFilename))
            {
                Log.Error("Cant not find extra information of {0}", manifestFilename);
                yield break;
            }

            crc = extrainfo[manifestFilename].crc;
        }

        yield return DownloadAssetBundle(manifestPath, version, crc, (string name, WWW www) => { manifest = www; });
        if (manifest == null || !string.IsNullOrEmpty(manifest.error))
            yield break;

        // Old records are dropped only after the new manifest downloaded, so a failed call keeps
        // the previous state usable.
        ResetAll();

        AssetBundleRecord    manifestRecord = new AssetBundleRecord();
        manifestRecord.name = manifestFilename;
        // The manifest record is stored loaded and ready, with no hash, next to the bundle
        // records.
        manifestRecord.assetbundle = manifest.assetBundle;
        manifestRecord.ready = true;
        Log.Assertion(_assetBundleDict.ContainsKey(manifestFilename), "asset bundle manifest has been loaded.");
        _assetBundleDict.Add(manifestFilename, manifestRecord);

        // Unity stores the manifest object under this fixed asset name inside the manifest bundle.
        AssetBundleManifest assetbundlemanifest = manifest.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
        CreateAssetBundleList(assetbundlemanifest);

        if (extrainfo != null)
        {
            // Every record, the manifest's included, needs a line in the extra list; a missing
            // name makes the indexer throw KeyNotFoundException.
            foreach (KeyValuePair<string, AssetBundleRecord> record in _assetBundleDict)
            {
                AssetBundleExtraInfo info = new AssetBundleExtraInfo();
                info.crc = extrainfo[record.Key].crc;
                info.size = extrainfo[record.Key].size;
                record.Value.extra = info;
            }
        }

        // These three are set last, so IsInited and the public DownloadAssetBundle only see a
        // complete table.
        _manifest = assetbundlemanifest;
        _manifestVersion = version;
        _assetbundleRootPath = address;
    }

    /// <summary>
    /// Plain WWW fetch that logs any error but still hands the WWW to callback, leaving the error
    /// check to the caller.
    /// </summary>
    protected IEnumerator DownloadByWWW(string address, Action<WWW> callback)
    {
        var download = new WWW(address);

        // wait for finished the download
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
            Log.Error("error {1} occurs when trying to get content from {0}", address, download.error);

        callback(download);
    }

    // Download Asset Bundle
    protected IEnumerator DownloadAssetBundle(string addr, int version, uint crc, Action<string, WWW> callback)
    {
        // ask for the manifest AssetBundle being downloaded.
        var download = WWW.LoadFromCacheOrDownload(addr, version, crc);

        // wait for finished the download
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
            Log.Error("error {0} occurs when trying to download asset bundle {1} with version {2}", download.error, addr, version);

        // This overload leaves _assetBundleDict untouched; the caller takes the WWW from the
        // callback.
        callback(GetAssetBundleName(addr), download);
    }

    /// <summary>
    /// Loads by hash through the cache and stores the result in the existing record. The record for
    /// this name must already exist, or the indexer throws.
    /// </summary>
    protected IEnumerator DownloadAssetBundle(string addr, Hash128 hash, uint crc, Action<string, WWW> callback)
    {
        var download = WWW.LoadFromCacheOrDownload(addr, hash, crc);

        // wait for finished the download
        yield return download;

        string assetbundle = GetAssetBundleName(addr);

        if (!string.IsNullOrEmpty(download.error))
            Log.Error("error {0} occurs when trying to download asset bundle {1} with hash {2}", download.error, addr, hash);

        // ready and assetbundle are written even when download.error is set; callers judge success
        // from the WWW they get back.
        _assetBundleDict[assetbundle].ready = true;
        _assetBundleDict[assetbundle].assetbundle = download.assetBundle;

        callback(assetbundle, download);
    }

    // fill assetbundle list with Asset Bundle Manifest
    protected void CreateAssetBundleList(AssetBundleManifest manifest)
    {
        // One record per bundle the manifest lists, each with its hash and cache state.
        var names = manifest.GetAllAssetBundles();

        foreach (var name in names)
        {
            AddAssetBundleRecord(name, manifest.GetAssetBundleHash(name));
        }
    }

    // add asset bundle
    void AddAssetBundleRecord(string name, Hash128 hash)
    {
        var info = new AssetBundleRecord();

        info.name = name;
        info.hash = hash;
        // ready reflects only the cache, so a bundle cached earlier counts as ready without a
        // download.
        info.ready = CheckAssetBundle(name, hash);
        info.assetbundle = null;

        // A repeated name unloads the old bundle and its objects, then the new record replaces it.
        if (_assetBundleDict.ContainsKey(name))
        {
            Log.Warn("multiple add asset bundle info {0}", name);
            Unload(_assetBundleDict[name], true);
            _assetBundleDict[name] = info;
        }
        else
        {
            _assetBundleDict.Add(name, info);
        }
    }

    public void ResetAll()
    {
        // Stopping the queue first keeps the coroutine from writing into records about to be
        // cleared.
        StopDownload();
        // -1 marks no manifest; _assetbundleRootPath is kept.
        _manifestVersion = -1;
        _manifest = null;

        foreach (var item in _assetBundleDict)
        {
            if (item.Value.assetbundle != null)
            {
                Log.Debug("unloading asset bundle {0}...", item.Key);
                // true also destroys objects loaded from the bundle.
                Unload(item.Value, true);
            }
        }
        _assetBundleDict.Clear();
    }

    // unload an asset bundle
    protected void Unload(AssetBundleRecord info, bool unloadAll)
    {
        // Records without a loaded bundle are left as they are.
        if(info.assetbundle != null)
        {
            info.assetbundle.Unload(unloadAll);
            // Once unloaded, ready falls back to whether the cache still holds this hash.
            info.ready = CheckAssetBundle(info.name, info.hash);
            info.assetbundle = null;
        }
    }

    // stop download
    protected void StopDownload()
    {
        // A running DownloadCoroutine is stopped where it waits, so it never resumes on the
        // cleared queue and records.
        if (_downloadCoroutine != null)
            StopCoroutine(_downloadCoroutine);
        _downloading = false;
        // A new queue starts without a leftover retry delay or negative pause value.
        _downloadTimeout = 0.0f;
        _downloadList.Clear();
    }

    // download coroutine
    protected IEnumerator DownloadCoroutine()
    {
        // The flag stays true until Abort or StopDownload clears it. The loop therefore keeps
        // polling even with an empty list, and new requests just join this loop.
        _downloading = true;

        while (_downloading)
        {
            // A negative value, set by Pause, makes each pass wait one frame. Other values are
            // waited out once and then reset to 0.
            if (_downloadTimeout < 0.0f)        // pause here
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(_downloadTimeout);
                _downloadTimeout = 0.0f;
            }

            if (_downloadList.Count > 0)
            {
                // Only the head item is handled; the response handlers decide whether it is
                // removed.
                var download = _downloadList[0];
                var name = GetAssetBundleName(download.path);
                var error = string.Empty;
                DownloadResult result;

                if (_assetBundleDict.ContainsKey(name))
                {
                    var record = _assetBundleDict[name];
                    // A bundle already in memory is not fetched again.
                    if (record.assetbundle != null)
                    {
                        result = DownloadResult.AlreadyLoaded;
                        error = string.Empty;
                    }
                    else
                    {
                        WWW downloadwww = null;
                        // The hash overload stores the bundle in the record before the callback
                        // runs. A CRC of 0 is used when no extra info exists.
                        yield return DownloadAssetBundle(download.path, record.hash, record.extra == null ? 0 : record.extra.crc, (string str, WWW www) => { downloadwww = www; });
                        result = CheckDownloadResult(record, downloadwww);
                        error = downloadwww.error;
                        // The WWW is released once its error text is read; the loaded bundle stays
                        // referenced by the record.
                        downloadwww.Dispose();
                    }
                }
                else
                {
                    result = DownloadResult.NotAvilableName;
                    error = "asset bundle dost not exist.";
                }

                DownloadResponse response;
                if(download.callback != null)
                {
                    response = download.callback(name, result, error);
                }
                else
                {
                    response = DefaultResponse(name, result, error);
                }
                // The response edits the queue or the delay before the next pass.
                ProcessResponse(response, download, name);
            }
        }

        _downloadList.Clear();
    }

    /// <summary>
    /// Maps a finished WWW to a result. When there is no error but the hash is not in the cache,
    /// the result is NoEnoughSpace. When there is an error, lost reachability is checked before the
    /// message text.
    /// </summary>
    DownloadResult CheckDownloadResult(AssetBundleRecord record, WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            if (CheckAssetBundle(www.url, record.hash))
                return DownloadResult.Success;
            else
                return DownloadResult.NoEnoughSpace;
        }

        // The HTTP code test matches substrings, so "404 Not Found" gives CanNotConnect; any other
        // error gives Unknown.
        var error = www.error;
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return DownloadResult.NoNetwork;
        else if (error.Contains("400") || error.Contains("401") || error.Contains("402") || error.Contains("403") || error.Contains("404") || error.Contains("405"))
            return DownloadResult.CanNotConnect;

        return DownloadResult.Unknown;
    }

    protected void ProcessResponse(DownloadResponse response, AssetBundleDownload download, string name)
    {
        // Entries follow DownloadResponse's numeric order, e.g. Skip (2) runs
        // DownloadResponseSkip; a value outside 0 to 4 throws IndexOutOfRangeException.
        Action<string, AssetBundleDownload>[] acts = new Action<string, AssetBundleDownload>[]
        {
            DownloadResponseContinue,
            DownloadResponseRetry,
            DownloadResponseSkip,
            DownloadResponseAbort,
            DownloadResponsePause,
        };

        acts[(int)response](name, download);
    }
    public static DownloadResponse DefaultResponse(string name, DownloadResult result, string error)
    {
        // Indexed by DownloadResult: Success and AlreadyLoaded continue, NoNetwork retries,
        // CanNotConnect and NoEnoughSpace abort, NotAvilableName and Unknown skip.
        DownloadResponse[] responses = new DownloadResponse[]
        {
            DownloadResponse.Continue,
            DownloadResponse.Retry,
            DownloadResponse.Abort,
            DownloadResponse.Skip,
            DownloadResponse.Abort,
            DownloadResponse.Continue,
            DownloadResponse.Skip,
        };

        return responses[(int)result];
    }

    void DownloadResponseContinue(string name, AssetBundleDownload download)
    {
        // Drops the finished head and clears any delay, so the next item starts on the next pass.
        _downloadList.RemoveAt(0);
        _downloadTimeout = 0f;
    }

    void DownloadResponseRetry(string name, AssetBundleDownload download)
    {
        if (_assetBundleDict.ContainsKey(name))
        {
            // Unload with false keeps objects already loaded from the bundle alive.
            Unload(_assetBundleDict[name], false);
        }
        _downloadList[0].www = null;
        // The head stays queued, and the next pass waits 3 seconds before trying it again.
        _downloadTimeout = 3f;
    }

    void DownloadResponseSkip(string name, AssetBundleDownload download)
    {
        if (_assetBundleDict.ContainsKey(name))
        {
            Unload(_assetBundleDict[name], false);
        }
        // Unlike Continue, this leaves the delay as it was.
        _downloadList.RemoveAt(0);
    }

    void DownloadResponseAbort(string name, AssetBundleDownload download)
    {
        if (_assetBundleDict.ContainsKey(name))
        {
            Unload(_assetBundleDict[name], false);
        }
        _downloadList[0].www = null;
        // Clearing the flag ends the loop after this pass, and the loop then clears the list
        // again.
        _downloadList.Clear();
        _downloading = false;
    }

    void DownloadResponsePause(string name, AssetBundleDownload download)
    {
        // The head stays queued and is handled again after one frame on every pass, until Continue
        // or Retry sets a non-negative delay.
        _downloadTimeout = -1f;
    }

    public virtual void DownloadAssetBundle(string name, Func<string, DownloadResult, string, DownloadResponse> callback)
    {
        var download = new AssetBundleDownload();
        // Needs StartDownloadInfo to have set the root path; while it is still null, Path.Combine
        // throws ArgumentNullException.
        download.path = Path.Combine(_assetbundleRootPath, name);
        download.callback = callback;
        _downloadList.Add(download);

        // One loop serves all requests; while it runs, new items only join the list.
        if (!_downloading)
        {
            _downloadCoroutine = StartCoroutine(DownloadCoroutine());
        }
    }

    /// <summary>
    /// Synchronous load that returns null when the name has no record or its bundle is not in
    /// memory; it never starts a download.
    /// </summary>
    public virtual T LoadAsset<T>(string assetbundle, string assetname) where T : UnityEngine.Object
    {
        if (!_assetBundleDict.ContainsKey(assetbundle))
        {
            Log.Info("Can not find AssetBundle {0}", assetbundle);
            return null;
        }

        var ab = _assetBundleDict[assetbundle];
        if (ab.assetbundle == null)
        {
            Log.Info("AssetBundle {0} is not loaded.", assetbundle);
            return null;
        }

        return ab.assetbundle.LoadAsset<T>(assetname);
    }

    public virtual void LoadAssetAsync<T>(string assetbundle, string assetname, Action<T> callback) where T : UnityEngine.Object
    {
        // Without a callback there is nothing to hand a result to, so nothing is started.
        if (callback == null)
            return;

        if (!_assetBundleDict.ContainsKey(assetbundle))
        {
            Log.Info("Can not find AssetBundle {0}", assetbundle);
            callback(null);
            return;
        }

        var ab = _assetBundleDict[assetbundle];
        if (ab.assetbundle == null)
        {
            // Being ready without a loaded bundle means the hash is in the cache, so the bundle
            // can be loaded without going through the queue.
            if(ab.ready == true)
            {
                // The cached copy is loaded from its path first, then the asset from it.
                StartCoroutine(DownloadAssetBundle(Path.Combine(_assetbundleRootPath, ab.name), ab.hash, ab.extra == null ? 0 : ab.extra.crc, (string name, WWW www) =>
                {
                    www.Dispose();
                    // The hash overload sets ab.assetbundle before this callback runs, so null
                    // here means the load failed.
                    if (ab.assetbundle != null)
                        StartCoroutine(LoadAssetAsync(ab.assetbundle, assetname, callback));
                    else
                        callback(null);
                }));
                return;
            }
            else
            {
                Log.Info("AssetBundle {0} is not loaded.", assetbundle);
                callback(null);
                return;
            }
        }

        StartCoroutine(LoadAssetAsync(ab.assetbundle, assetname, callback));
    }

    /// <summary>
    /// callback gets null when the asset is missing or is not of type T, because of the as cast.
    /// </summary>
    IEnumerator LoadAssetAsync<T>(AssetBundle assetbundle, string assetname, Action<T> callback) where T : UnityEngine.Object
    {
        var request = assetbundle.LoadAssetAsync<T>(assetname);

        yield return request;

        callback(request.asset as T);
    }
}
