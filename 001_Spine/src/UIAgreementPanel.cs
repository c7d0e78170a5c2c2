/*
 * Shows an agreement screen whose play button is enabled only while a toggle is on. Accepting
 * closes the panel, saves true under "EULAAgree" with ES2, then calls SignInGooglePlay on the
 * GameManager instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAgreementPanel : UIPanel
{
	public Text tex_content;
	public Toggle toogleBtn;
	public Button btn_Play;
	
	public UIAgreementPanel()
    {

    }
	
    public void Awake()
    {
		toogleBtn.Select();
		// The button starts enabled whatever the toggle's initial value is, until the toggle first
		// changes.
		btn_Play.interactable = true;
		toogleBtn.onValueChanged.AddListener(OnChangeValue);
    }

    private void OnDestroy()
    {
        // Removes every listener on the toggle, not only the one added in Awake.
        toogleBtn.onValueChanged.RemoveAllListeners();
    }

    private void OnChangeValue(bool curValue)
    {
        btn_Play.interactable = curValue;
    }
	
	public void ClickBack()
    {
        Application.Quit();
    }

    public void ClickEULA()
    {
		string url = "https://www.studio.example/eula";
        Application.OpenURL(url);
    }

    public void ClickPrivacyPolicy()
    {
        string url = "https://www.studio.example/privacy-policy";
        Application.OpenURL(url);
    }
	
	public void ClickPlay()
    {
		Close();
		ES2.Save<bool>(true, "EULAAgree");
		GameManager.Instance.SignInGooglePlay();
    }
	
}
