/*
 * Samples frame rate and memory from an Update call made once per frame. It uses unscaled time, so
 * timeScale changes do not skew the rate. FPS is recomputed about each second from frames counted
 * over elapsed time. Memory is refreshed about every five seconds from the Android
 * ActivityManager's total PSS for this process, shown in megabytes.
 */
using UnityEngine;

public class FPSMemChecker
{
	public float _fpsUpdateTime = 1.0f;
	public float _memUpdateTime = 5.0f;
	private int _frameCounter = 0;
	private float _fpsTimer = 0;
	private float _memTimer = 0;
	private int _fpsRecord;
	private int _memRecord = 0;

	public int FPS
	{
		get
		{
			return _fpsRecord;
		}
	}

	public int MEM
	{
		get
		{
			return _memRecord;
		}
	}

	public void Update()
	{
		_fpsTimer += Time.unscaledDeltaTime;
		_memTimer += Time.unscaledDeltaTime;
		_frameCounter ++;

		if (_fpsTimer >= _fpsUpdateTime)
		{
			// E.g. 58 frames over 1.02 s gives round(56.86) = 57.
			_fpsRecord = Mathf.RoundToInt(_frameCounter / _fpsTimer);
			_frameCounter = 0;
			_fpsTimer = 0;
		}

		if (_memTimer >= _memUpdateTime)
		{
			_memRecord = FPSMemChecker.GetCurrentMemoryBytes() / 1024 / 1024; //MB
			_memTimer = 0;
		}
	}

	static bool inited = false;
	static AndroidJavaObject activityManager;
	static int[] pids;

	static int GetCurrentMemoryBytes()
	{
		// The Java objects are looked up once and cached in statics shared by all instances; later
		// calls only repeat the memory query.
		if (!inited)
		{
			inited = true;
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activityManager = activity.Call<AndroidJavaObject>("getSystemService", "activity");
			AndroidJavaClass process = new AndroidJavaClass("android.os.Process");
			int pid = process.CallStatic<int>("myPid");
			pids = new int[] { pid };
		}
		AndroidJavaObject[] memoryInfoArray = activityManager.Call<AndroidJavaObject[]>("getProcessMemoryInfo", pids);
		// getTotalPss reports kilobytes, so it is scaled to bytes here and divided down to
		// megabytes in Update.
		return 1024 * memoryInfoArray[0].Call<int>("getTotalPss");
	}
}
