/*
 * Drives the title scene. Awake fits the orthographic camera to a fixed visible width, starts the
 * ad SDK, shows the Chinese or English logo by the saved language and spawns the loading prefab
 * from an asset bundle that is already loaded. Start plays the title music, shows the canvas,
 * prefetches an incentivized ad and labels the current language. The public methods are UI
 * callbacks that change scene, open panels or switch language; SelectLanguage saves the choice
 * before it refreshes the logo and label. Update offers a quit prompt on Escape when no UI is
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class GameMain : MonoBehaviour
{
    public Camera MainCamera;
    public GameObject CanvasObj;
    
    public GameObject LogoEn;
    public GameObject LogoCn;
    public GameObject ChooseLanguagePanel;
    public Text LanguageText;

    void Awake()
    {
        // Orthographic size is half the visible height, so the visible width is 2 × size ×
        // width/height = 24.56 units on any screen; at 1920×1080 the size is 1080×12.28/1920 ≈
        // 6.91.
        MainCamera.orthographicSize = Screen.height * 12.28f / Screen.width;
  
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        LogoCn.SetActive(false);
        LogoEn.SetActive(false);
        if (SaveDataManager.Instance.GetLanguageType () == "chs") {
            LogoCn.SetActive (true);
        } else {
            LogoEn.SetActive (true);
        }
        // GameManager.myLoadedAssetBundle must already be loaded before this Awake runs.
        GameObject LoadingObj = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("Loading");
        Instantiate(LoadingObj);
    }

    // Use this for initialization
    void Start()
    {
        GameSoundManager.Instance.PlayMusic("title");
        CanvasObj.SetActive(true);

        HZIncentivizedAd.Fetch();


        if (SaveDataManager.Instance.GetLanguageType () == "chs") {
            this.LanguageText.text = L10n.Table ["ids_lang_chs"];
        } else if (SaveDataManager.Instance.GetLanguageType () == "cht") {
            this.LanguageText.text = L10n.Table ["ids_lang_cht"];
        } else if (SaveDataManager.Instance.GetLanguageType () == "fr") {
            this.LanguageText.text = L10n.Table ["ids_lang_fr"];
        } else if (SaveDataManager.Instance.GetLanguageType () == "de") {
            this.LanguageText.text = L10n.Table ["ids_lang_de"];
        }else if (SaveDataManager.Instance.GetLanguageType () == "ru") {
            this.LanguageText.text = L10n.Table ["ids_lang_ru"];
        }else {
            this.LanguageText.text = L10n.Table ["ids_lang_en"];
        }
    }


    void Update() {
        // The prompt opens only when no other UI is counted as open, so Escape never stacks it
        // over another panel.
        if (Input.GetKeyDown (KeyCode.Escape) && UIManager.Instance.GetCurUICount () == 0) {
            UIManager.Instance.OpenMessageBox (L10n.Table ["ids_quit_game_title"],
                                              L10n.Table ["ids_quit_game_des"], 
                                              L10n.Table ["ids_quit"],
                                              L10n.Table ["ids_wait"],
                                             QuitGame, BackToGame);
        }
    }

    public void BackToGame(){
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
    }

    public void QuitGame(){
        Application.Quit();
    }

    public void StartGame()
    {

        // Players who haven't finished the InGameLevel tutorial see the Comic scene first instead
        // of going to Town.
        if (SaveDataManager.Instance.HaveFinishTutorial("InGameLevel"))   UnityEngine.SceneManagement.SceneManager.LoadScene("Town");
        else {
            StartComic();   // start comic first
        }
    }

    public void StartComic()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Comic");
    }

    public void StartTutorial()
    {
        // The static flag is set before Game loads so that scene can read it.
        GameManager.IsTutorialLevel = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }

    public void OpenSetting()
    {
        UIManager.Instance.DisplayUI(UINames.UI_SETTING_PANEL);
    }

    public void OpenChooseLanguage()
    {
        ChooseLanguagePanel.SetActive(true);
    }

  


    public void CloseChooseLanguage()
    {
        ChooseLanguagePanel.SetActive(false);
    }

    public void SelectLanguage(string lang)
    {
        // The language is saved and the table switched only when it changes; the panel, logo and
        // label refresh run in every case.
        if (lang != SaveDataManager.Instance.GetLanguageType())
        {
            SaveDataManager.Instance.SetPresetLanguage(lang);
            L10n.Table.Language = lang;
        }
        ChooseLanguagePanel.SetActive(false);
        LogoCn.SetActive(false);
        LogoEn.SetActive(false);
        
        // The logo follows the lang argument, while the label below follows the saved language.
        if(lang == "chs"){
            LogoCn.SetActive(true);
        }else{
            LogoEn.SetActive(true);
        }

      	// Mirrors the chain in Start, and any code not listed falls back to English; adding a
      	// language means extending both chains.
      	if(SaveDataManager.Instance.GetLanguageType () == "chs"){
            LanguageText.text = L10n.Table ["ids_lang_chs"];
        }else if (SaveDataManager.Instance.GetLanguageType () == "cht")
        {
            LanguageText.text = L10n.Table["ids_lang_cht"];
        }else if (SaveDataManager.Instance.GetLanguageType () == "fr")
        {
            LanguageText.text = L10n.Table["ids_lang_fr"];
        }else if (SaveDataManager.Instance.GetLanguageType () == "de")
        {
            LanguageText.text = L10n.Table["ids_lang_de"];
        }else if (SaveDataManager.Instance.GetLanguageType () == "ru")
        {
            LanguageText.text = L10n.Table["ids_lang_ru"];
        }else{
            LanguageText.text = L10n.Table["ids_lang_en"];
        }
    }
}
