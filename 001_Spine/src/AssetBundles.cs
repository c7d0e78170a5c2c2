/*
 * A singleton MonoBehaviour over BaseAssetBundlesManager that picks where bundle info is loaded
 * from, and reports each bundle's size, its load progress and the list of known names.
 * SetupLocalResources chooses between a newer downloaded version and the copy shipped in streaming
 * assets, then starts the base coroutine. The queries read the _assetBundleDict and _downloadList
 * fields kept by the base class, and the other overrides pass straight through to it.
 */
using System;
using UnityEngine;
using System.IO;


public class AssetBundles : BaseAssetBundlesManager
{
    public static readonly string _assetBundleGroupName = "assetbundles";

    [SerializeField]
    private AssetBundleLoader _assetBundleLoader;
    public AssetBundleLoader Loader { get { return _assetBundleLoader; } }

    static string localAssetBundlePath
    {
        get
        {
            return Path.Combine(Application.streamingAssetsPath, _assetBundleGroupName);
        }
    }

    static string getExtraFileName(Version version)
    {
        return string.Format("{0}_{1}", _assetBundleGroupName, version.ToString(3));
    }

    public void SetupLocalResources()
    {
        Version appVersion = AppVersion.Version;
        Version localVersion = AppVersion.LocalVersion;
        // The local version is used only when it is strictly newer than the app version. An equal
        // or missing local version falls back to the streaming-assets copy.
        if (localVersion != null && localVersion.CompareTo(appVersion) > 0)
        {
            StartCoroutine(StartDownloadInfo(_assetBundleGroupName, AppVersion.ToInt(localVersion), getExtraFileName(localVersion), false));
        }
        else
        {
            StartCoroutine(StartDownloadInfo(localAssetBundlePath, AppVersion.ToInt(appVersion), getExtraFileName(appVersion), true));
        }
    }


    /// <summary>
    /// Returns 0 both for an unknown name and for a record with no extra info.
    /// </summary>
    public int GetSize(string name)
    {
        AssetBundleRecord record = null;
        if (_assetBundleDict.TryGetValue(name, out record))
        {
            if (record.extra != null)
                return record.extra.size;
        }

        return 0;
    }

    /// <summary>
    /// Returns 1 once the bundle is loaded and -1 for an unknown name. Otherwise it reports the
    /// bundle's own entry in the download list, or 0 if it has no request yet.
    /// </summary>
    public float Progress(string name)
    {
        AssetBundleRecord record = null;
        if (_assetBundleDict.TryGetValue(name, out record))
        {
            if (record.assetbundle != null)
                return 1.0f;
            if (_downloadList.Count > 0)
            {
                // Matches on the bundle name derived from each download's path and takes the first
                // match.
                var download = _downloadList.Find(d => GetAssetBundleName(d.path) == name);
                if (download != null && download.www != null)
                    return download.www.progress;
            }
            return 0.0f;
        }
        else
        {
            return -1.0f;
        }
    }

    public string[] GetAllAssetBundles()
    {
        // Names come out in the dictionary's enumeration order.
        string[] assetBundleNames = new string[_assetBundleDict.Count];
        int i = 0;
        foreach (var it in _assetBundleDict)
        {
            assetBundleNames[i] = it.Key;
            ++i;
        }
        return assetBundleNames;
    }

    public override bool IsInited()
    {
        return base.IsInited();
    }

    public override void DownloadAssetBundle(string name, Func<string, DownloadResult, string, DownloadResponse> callback)
    {
        base.DownloadAssetBundle(name, callback);
    }

    public override T LoadAsset<T>(string assetbundle, string assetname)
    {
        return base.LoadAsset<T>(assetbundle, assetname);
    }

    public override void LoadAssetAsync<T>(string assetbundle, string assetname, Action<T> callback)
    {
        base.LoadAssetAsync(assetbundle, assetname, callback);
    }

    #region Override unity methods
    protected override void Awake()
    {
        base.Awake();

        // A second instance only logs an error, and the first one stays registered.
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
        }
        else
        {
            __inst = this;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the field only for the registered instance keeps a destroyed duplicate from
        // dropping the live singleton.
        if (__inst == this)
        {
            __inst = null;
        }
    }
    #endregion

    #region Singlton
    static AssetBundles __inst;
    static public AssetBundles Instance { get { return __inst; } }
    #endregion
}
