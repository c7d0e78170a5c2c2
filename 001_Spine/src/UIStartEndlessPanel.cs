/*
 * Lets the player pick an endless-mode difficulty from 1 up to one above the highest passed
 * difficulty, and shows that choice's reward before going on to hero selection. Awake and
 * ChangeDifficult share _currentDifficult. Both set the arrow buttons, reward icon and reward text
 * in the same way. SetupTeam hands the chosen value on through a static GameManager field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStartEndlessPanel : UIPanel
{
	public Text BestScoreText;
	public Text DifficultText;
	public Text RewardText;
    public GameObject CoinImage;
    public GameObject DiamondImage; 
    public GameObject LeftButton; 
    public GameObject RightButton;
    /// <summary>
    /// Selected difficulty; ChangeDifficult keeps it within 1 to PassEndlessDifficult + 1.
    /// </summary>
    int _currentDifficult;

	// Use this for initialization
	void Awake()
    {
        // Opening the panel records this tutorial step, which ends the town HUD's endless-mode
        // hint.
        SaveDataManager.Instance.AddFinishTutorial("OpenEndlessPanel");

        // Starts one above the highest passed difficulty, which is already the top choice, so the
        // right arrow starts hidden.
        _currentDifficult = SaveDataManager.Instance.PassEndlessDifficult+1;
        if (_currentDifficult == 1)
            LeftButton.SetActive(false);
        RightButton.SetActive(false);

        BestScoreText.text = "" + SaveDataManager.Instance.BestEndlessScore;
        DifficultText.text = "" + _currentDifficult;
        
        // A passed difficulty pays coins and the unbeaten one pays diamonds, each worth the
        // setting's value times the difficulty. When the panel opens, this test is always false.
        if (SaveDataManager.Instance.PassEndlessDifficult >= _currentDifficult)
        {
            DiamondImage.SetActive(false);
            RewardText.text = "" + (DataManager.Instance.GetData<BasicSettingInfo>(
                                        DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardCoin")).GetValue() * _currentDifficult);
        }
        else
        {
            CoinImage.SetActive(false);
            RewardText.text = "" + (DataManager.Instance.GetData<BasicSettingInfo>(
                                        DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardDiamond")).GetValue() * _currentDifficult);
        }


        
	}

    public void ClosePanel()
    {
        Close();
    }

    public void ChangeDifficult(int num)
    {
        // Every arrow and icon is shown again first, so one hidden by an earlier step doesn't stay
        // hidden.
        LeftButton.SetActive(true);
        RightButton.SetActive(true);
        CoinImage.SetActive(true);
        DiamondImage.SetActive(true);
        _currentDifficult += num;
        if (_currentDifficult <= 1)
        {
            _currentDifficult = 1;
            LeftButton.SetActive(false);
        }
        // Example with PassEndlessDifficult 2: pressing right from 3 clamps back to 3 and hides
        // the right arrow, while pressing left from 3 gives 2, which pays coins.
        if (_currentDifficult >= SaveDataManager.Instance.PassEndlessDifficult+1)
        {
            _currentDifficult = SaveDataManager.Instance.PassEndlessDifficult + 1;
            RightButton.SetActive(false);
        }
         DifficultText.text = "" + _currentDifficult;   
     
        if (SaveDataManager.Instance.PassEndlessDifficult >= _currentDifficult)
        {
            DiamondImage.SetActive(false);
            RewardText.text = "" + (DataManager.Instance.GetData<BasicSettingInfo>(
                                        DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardCoin")).GetValue() * _currentDifficult);
        }
        else
        {
            CoinImage.SetActive(false);
            RewardText.text = "" + (DataManager.Instance.GetData<BasicSettingInfo>(
                                        DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardDiamond")).GetValue() * _currentDifficult);
        }
    }
    
    public void SetupTeam()
    {
        // Stored in a static field before the panel closes, so the value outlives this panel.
        GameManager.CurrentEndlessDifficult = _currentDifficult;
        ClosePanel();
        UIManager.Instance.DisplayUI(UINames.UI_ENDLESS_CHOOSEHERO_PANEL);
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

}
