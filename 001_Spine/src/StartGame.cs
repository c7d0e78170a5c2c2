using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartGame : MonoBehaviour
{
    public Text PercentText;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(StartLoading("Main"));
	}

	IEnumerator StartLoading(string sceneName)
	{
		var displayProgress = 0;


		var bundleRequest = AssetBundle.LoadFromFileAsync (Path.Combine (Application.streamingAssetsPath, "game"));
		// Bundle progress fills 0% to 89% on screen. The loop stops at 0.9 and does not wait for
		// full completion.
		while (bundleRequest.progress < 0.9f)
		{
			displayProgress = (int)(bundleRequest.progress * 100);
			PercentText.text = "" + displayProgress + "%";
			yield return new WaitForEndOfFrame();
		}

		AsyncOperation op = Application.LoadLevelAsync (sceneName);
		// Activation is held back so that 100% can be drawn before the scene switches.
		op.allowSceneActivation = false;

		// AsyncOperation.progress is read-only and never greater than 0.9. Think 0~0.9 means 0% to 90% progress on
		// scene loading. In most cases isDone is not reliable.
		while (op.progress < 0.9f)
		{
			// Scene progress of 0 to 0.9 maps to 90% to 99%. For example, 0.5 shows 95%.
			displayProgress = 90 + (int)(op.progress * 10);
			PercentText.text = "" + displayProgress + "%";
			yield return new WaitForEndOfFrame();
		}


		displayProgress = 100;

        
		PercentText.text = "" + displayProgress + "%";
		yield return new WaitForEndOfFrame();
 
		// The bundle must be stored before activation. UICraftButton.Awake in the loaded scene
		// reads it.
		GameManager.myLoadedAssetBundle = bundleRequest.assetBundle;
		op.allowSceneActivation = true;
	}
}
