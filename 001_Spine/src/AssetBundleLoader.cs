/*
 * Polls each frame until the AssetBundles manager reports it is initialised, then asks it to
 * download every bundle it lists and keeps the names still pending. The download callback removes
 * a name once it loads or was already loaded. When the pending list empties, or there were no
 * bundles at all, OnLoadingCompleted runs. While names remain pending, each frame averages the
 * progress of the bundles that have started.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleLoader : BehaviourEx {
	private bool            _managerReady = false;
	private bool            _startLoading = false;
	
	private List<string>    _assetbundlesToLoad;
	private string[]        _assetbundles;
	
	private void Start ()
	{
		AssetBundles.Instance.SetupLocalResources();

		_startLoading = false;
	}
	
	protected override void LocalUpdate (float deltaTime)
	{
		if (!_startLoading)
		{
			// _startLoading then blocks a second StartLoadAssetBundles call on later frames.
			_managerReady = AssetBundles.Instance.IsInited();

			if(_managerReady)
			{
				StartLoadAssetBundles();
				_startLoading = true;
			}
		}
		else if(_assetbundlesToLoad.Count > 0)
		{
			UpdateLoadingProgress();
		}
	}
	
	void StartLoadAssetBundles()
	{
		_assetbundlesToLoad = new List<string>();
		
		_assetbundles = AssetBundles.Instance.GetAllAssetBundles();

		if(_assetbundles.Length>0)
		{
			foreach (string assetbundle in _assetbundles)
			{
				// The name is added before its download is requested, so a callback fired during
				// that call still finds it to remove.
				_assetbundlesToLoad.Add(assetbundle);
				AssetBundles.Instance.DownloadAssetBundle(assetbundle, OnDownloadAssetBundles);
			}
		}
		else
		{
			OnLoadingCompleted();
		}
		
	}

	//Callback function that AssetBundleManager calls to
	public BaseAssetBundlesManager.DownloadResponse OnDownloadAssetBundles(string name, BaseAssetBundlesManager.DownloadResult result, string error)
	{
		if (result == BaseAssetBundlesManager.DownloadResult.AlreadyLoaded || result == BaseAssetBundlesManager.DownloadResult.Success)
		{
			_assetbundlesToLoad.Remove(name);
			// Other results leave the name pending, so completion also waits on bundles that
			// failed.
			if(_assetbundlesToLoad.Count == 0)
			{
				OnLoadingCompleted();
			}
		}
		return BaseAssetBundlesManager.DefaultResponse(name, result, error);
	}

	void OnLoadingCompleted()
	{
		
	}
	
	void UpdateLoadingProgress()
	{
		float tProgress = 0f;
		int totalNum = _assetbundles.Length;
		foreach (var assetbundle in _assetbundles)
		{
			float progress = AssetBundles.Instance.Progress(assetbundle);
			
			if(progress < 0)
			{
				//some asset bundles that have not been started to block the progression, we skip them
				totalNum--;
				continue;
			}
			tProgress += progress;
		}

		// Percent is the mean over started bundles, e.g. progresses 0.5 and 1.0 plus one unstarted
		// bundle give 1.5 / 2 * 100 = 75.
		EventArgs1Int arg = new EventArgs1Int(Mathf.RoundToInt(tProgress / totalNum * 100));
	}
}
