/*
 * Stacks scenes loaded additively. PushScene starts an async load and queues it. LocalUpdate
 * completes queued loads in order: it records each finished scene, makes it active and calls its
 * callback. PopScene unloads the newest recorded scene. GetLoadingProgress gives 1 for a loaded
 * scene, the async progress while it is queued, and 0 otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SceneLoader : BehaviourEx
{
	List<string> _loadedScenes = new List<string>();
	List<SceneLoading> _loadingList = new List<SceneLoading>();

	//切换到场景场景
	public void PushScene(string sceneName, System.Action<string> callback)
	{
		SceneLoading loading = new SceneLoading();
		loading.scene = sceneName;
		AsyncOperation loadingOP = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
		loading.async = loadingOP;
		loading.callback = callback;
		// New loads go to the front and LocalUpdate takes from the back, so completions are
		// handled in request order even if a later load finishes first.
		_loadingList.Insert(0, loading);
	}

	//退回到上个场景
	public bool PopScene()
	{
		if (_loadedScenes.Count > 0)
		{
			// Only scenes AddLoadedScene accepted are popped, newest first; the unload is started,
			// not awaited.
			SceneManager.UnloadSceneAsync(_loadedScenes[_loadedScenes.Count - 1]);
			_loadedScenes.RemoveAt(_loadedScenes.Count - 1);
			return true;
		}
		return false;
	}

	public Scene GetScene(string sceneName)
	{
		return SceneManager.GetSceneByName(sceneName);
	}

	public float GetLoadingProgress(string sceneName)
	{
		if(SceneManager.GetSceneByName(sceneName).isLoaded)
		{
			return 1;
		}

		foreach(var loading in _loadingList)
		{
			if(loading.scene == sceneName)
			{
				return loading.async.progress;
			}
		}
		return 0;
	}
	
	protected override void LocalUpdate (float deltaTime)
	{
		if(_loadingList.Count > 0)
		{
			// Only the oldest queued load is checked, so at most one completion is handled per
			// frame.
			SceneLoading loading = _loadingList[_loadingList.Count - 1];
			if (loading.async.isDone)
			{
				AddLoadedScene(loading.scene);
				// The entry is dropped and the callback still runs even when AddLoadedScene
				// rejects the scene.
				_loadingList.RemoveAt(_loadingList.Count - 1);

				if (loading.callback != null)
					loading.callback(loading.scene);
			}
		}
	}

	protected bool AddLoadedScene(string scene)
	{
		Scene s = SceneManager.GetSceneByName(scene);
		// A name that does not resolve to a loaded scene is neither recorded nor made active, so
		// PopScene will never unload it.
		if(s.IsValid() && s.isLoaded)
		{
			//push new scene to the loading scene list so that some other loading functions can read the progress
			_loadedScenes.Add(scene);
			SceneManager.SetActiveScene(s);
			return true;
		}
		Log.Warn("Scene {0} seams loaded, but SceneManager doen't think so.", scene);
		return false;
	}

	private class SceneLoading
	{
		public string scene;
		public AsyncOperation async;
		public System.Action<string> callback;
	}
}
