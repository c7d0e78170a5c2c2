/*
 * Sets up the comic scene: sizes the camera to the screen, starts music, instantiates the comic
 * prefab and logs an analytics event. After 15 seconds, or on a tap while the hint shows, it flags
 * the tutorial and loads Game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ComicScene : MonoBehaviour {

	public Camera MainCamera;
	public Text HintText;

	void Awake() {
		// E.g. a 1920x1080 landscape screen gives 1080*12.28/1920 ≈ 6.91; wider screens fall below
		// and are raised to the 6.8 floor.
		MainCamera.orthographicSize = Screen.height*12.28f/Screen.width; // init comic camara
		if (MainCamera.orthographicSize<6.8f) {
			MainCamera.orthographicSize = 6.8f;
		}
		GameSoundManager.Instance.PlayMusic ("grass");

		GameObject go = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> ("comic_scene");
		Instantiate (go);

		AnalyticeManager.SendEvent (AnalyticeEvent.play_comic);
	}

	void Start () 
	{
		Invoke ("GotoTutorial", 15f);	
	}

	public void GotoTutorial() {
		GameManager.IsTutorialLevel = true;
		SceneManager.LoadScene ("Game");
	}
	public void onClick() {
		// The first tap only shows the hint; a tap after that skips ahead.
		if(HintText.gameObject.activeSelf) {
			GotoTutorial();
		} else {
			HintText.gameObject.SetActive(true);
		}
	}
}
