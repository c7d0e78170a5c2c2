/*
 * Drives a reward popup that many screens reuse. Most Init variants hide every title icon and turn
 * one on. They then either fill up to four reward slots through SetItem or hide the rewards block,
 * and schedule three star effects by name with staggered delays. The quest-level Init may also
 * offer an ad bonus; when the UpdateLevelWinPanel event arrives, Update rolls the coin figure up
 * to the boosted total. _isLevelWin, set by most entry points, decides whether OnClick returns to
 * town and whether Escape may close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;

public class UIQuestWinPanel : UIPanel
{
    #region field
    public UnityEngine.UI.Text TitleText;
    public UnityEngine.UI.Text QuestNameText;
    public UnityEngine.UI.Text ButtonText;

    /// <summary>
    /// Each array holds one icon per reward type, indexed as the Init methods use them: 0 coin, 1
    /// wood, 2 metal, 3 silk, 4 food or eggs, 5 gem, 6 diamond. Slots 1 to 3 fill in order; slot 4
    /// is also the one that single-reward panels use.
    /// </summary>
    public GameObject[] RewardItem1;
    public GameObject[] RewardItem2;
    public GameObject[] RewardItem3;
    public GameObject[] RewardItem4;

    public Transform Reward1;
    public Transform Reward2;
    public Transform Reward1AndReward2Group;
    public Transform Reward3;
    public Transform Reward4;
    
    public UnityEngine.UI.Text RewardText1;
    public UnityEngine.UI.Text RewardText2;
    public UnityEngine.UI.Text RewardText3;
    public UnityEngine.UI.Text RewardText4;

    //Endless
    public GameObject EndlessDiamondObject;
    public GameObject EndlessCoinObject;
    public UnityEngine.UI.Text ScoreText;
    public UnityEngine.UI.Text ScoreText2;
    public UnityEngine.UI.Text EndlessEggText;

    public GameObject StarParticle1;
    public GameObject StarParticle2;
    public GameObject StarParticle3;

    public UnityEngine.UI.Text[] ResText;
    public GameObject ResObject;
    public GameObject RewardsObject;
    public GameObject [] CharacterHead;

    //ICON
    public GameObject[] TitleIcon;
    public RectTransform btn_Ok;

    //Ads
    public GameObject AdObject;
    public UnityEngine.UI.Text AdCoins;
    public GameObject EffectIcon;

    /// <summary>
    /// The OK button's layout position is captured in Awake and restored whenever the ad button is
    /// hidden.
    /// </summary>
    private Vector3 originalVec = Vector3.zero;
    /// <summary>
    /// True for quest, tutorial and endless results. OnClick then goes back to town from the Game
    /// scene, and Escape will not close the panel.
    /// </summary>
    private bool _isLevelWin = false;
    //for adjust text size later
    private int firstInfoTextLength;
    /// <summary>
    /// Both fields are estimated widths for slots 1 and 2, passed to AdjustTwoItemShow. Init sets
    /// them only for the reward types it finds, so otherwise they keep their previous values.
    /// </summary>
    private int secondInfoTextLength;

	/// <summary>
	/// Coin roll state: while _playIconEffect is set, Update moves _currentCoin toward _targetCoin
	/// each frame.
	/// </summary>
	bool _playIconEffect = false;

	int _currentCoin = 0;
	int _targetCoin = 0;
	#endregion


	#region progress

    void Awake()
    {
		originalVec = btn_Ok.localPosition;
        // Registered here and removed in OnDestroy so the dispatcher does not call into a
        // destroyed panel.
        GameEventDispatcher.Instance.Register(EventNames.UpdateLevelWinPanel, UpdateLevelWinPanel, 200);
    }

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateLevelWinPanel, UpdateLevelWinPanel);
    }

	public bool UpdateLevelWinPanel(EventArgs args)
	{
		// Hides the ad button and puts OK back in its saved place before the roll starts.
		SetAddButton(false);

		_currentCoin = GameManager.CurrentQuestLevelInfo.RewardCoin + LevelManager.Instance.GetLevelCoin();
		// With 100 coins and LevelWinAdRate 0.5 the roll goes from 100 to 150; the cast drops any
		// fraction.
		_targetCoin = (int)((1.0f+LevelManager.Instance.LevelWinAdRate) * _currentCoin);
		_playIconEffect = true;
		EffectIcon.SetActive(true);
		GameSoundManager.Instance.PlayLoopEffectSound("coin_roll");

		return false;
	}

	void Update()
	{
		if(_playIconEffect)
		{
			// Once the target is reached the loop sound is stopped and the roll ends.
			if(_currentCoin < _targetCoin)
			{
				int iDiff = _targetCoin - _currentCoin;
				// Each frame adds a twentieth of the gap plus one, so the step is at least 1 and
				// never larger than the gap. From 100 to 150 the first step is 3 (to 103), and the
				// roll lands exactly on the target.
				int iDiv = iDiff / 20 + 1;
				_currentCoin += iDiv;

				// Shows " * N" after the amount only when the save data's coin multiple is above
				// 1.
				RewardText1.text = string.Format("{0}{1}{2}", string.Empty, _currentCoin, SaveDataManager.Instance.CoinMultiple > 1 ? (" * " + SaveDataManager.Instance.CoinMultiple) : string.Empty);
			}
			else
			{
				GameSoundManager.Instance.StopEffectSound();
				_playIconEffect = false;
				EffectIcon.SetActive(false);
			}
		}
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the panel only outside the Game scene and only for non-level results,
            // leaving level wins to OnClick.
            if (SceneManager.GetActiveScene().name != "Game" && !_isLevelWin)
            {
                Close();
            }
        }
	}

    public void EndlessInit()
    {
        // Both rewards scale with the endless difficulty; which one is shown depends on whether
        // that difficulty was already passed.
        int iDiamond = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardDiamond")).GetValue() * GameManager.CurrentEndlessDifficult;
        int iCoin = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardCoin")).GetValue() * GameManager.CurrentEndlessDifficult;

        // This reads the passed difficulty before SavePassEndlessDifficult below updates it. The
        // first clear of a difficulty therefore shows diamonds, and later clears show coins.
        if(SaveDataManager.Instance.PassEndlessDifficult >= GameManager.CurrentEndlessDifficult)
        {
            RewardText1.text = string.Empty + iCoin;
            EndlessDiamondObject.SetActive(false);
            EndlessCoinObject.SetActive(true);
        }
        else
        {
            RewardText1.text = string.Empty + iDiamond;
            EndlessDiamondObject.SetActive(true);
            EndlessCoinObject.SetActive(false);
        }

        RewardText2.text = string.Empty + LevelManager.Instance.GetLevelCoin();

        _isLevelWin = true;

		int iValue = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessLevelScore")).GetValue();
		// The level score counts the current level plus one: with EndlessLevelScore 10 and level 2
		// this part is 30. The other three parts multiply their setting by explored cells, kills
		// and level coins.
		int iScoreLevel = iValue * (LevelManager.Instance.GetEndlessCurrentLevel() + 1);

		iValue = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessExploreScore")).GetValue();
		int iScoreExplore = iValue * LevelManager.Instance.GetExploreCell();

		iValue = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessHuntScore")).GetValue();
		int iScoreHunt = iValue * LevelManager.Instance.GetKillEnemy();

		iValue = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessCoinScore")).GetValue();
		int iScoreCoin = iValue * LevelManager.Instance.GetLevelCoin();

		int totalScore = iScoreLevel + iScoreExplore + iScoreHunt + iScoreCoin;

        EndlessEggText.text = LevelManager.Instance.GetLevelFood().ToString();

        // Labels here and values in ScoreText2 are joined by newlines in the same order, so each
        // row lines up.
        ScoreText.text = string.Empty + L10n.Table["ids_score_level"] + "\n" +  L10n.Table["ids_score_explore"] + "\n" +  L10n.Table["ids_score_hunt"] + "\n" +  L10n.Table["ids_score_coin"] + "\n" +  L10n.Table["ids_score_total"];
    
		ScoreText2.text = string.Empty + iScoreLevel + "\n" + iScoreExplore + "\n" + iScoreHunt + "\n" + iScoreCoin + "\n" + totalScore;

		// Saving comes after the score is displayed; nothing in this method adds coins or
		// diamonds.
		SaveDataManager.Instance.SaveBestEndlessScore(totalScore);
        SaveDataManager.Instance.SavePassEndlessDifficult(GameManager.CurrentEndlessDifficult);
    }

	public void HandleScoreReported(bool success) 
	{
		Debug.Log ("*** HandleScoreReported: success = " + success);
    }

    /// <summary>
    /// Opens the leaderboard only for an authenticated local user; otherwise the call does nothing.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated) {
            Social.ShowLeaderboardUI ();
        }
    }

    /// <summary>
    /// Builds the quest-victory layout. Each non-zero reward takes the next free slot in the order
    /// coin, diamond, wood, metal, silk, gem, food. The level's resource totals, the star effects
    /// and possibly the ad bonus offer follow.
    /// </summary>
    public void Init(QuestLevelInfo info, bool showRes = true)
    {
        HideAllIcon();
        TitleIcon[3].SetActive(true);
        _isLevelWin = true;

        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_victory"];
        int itemIndex = 0;
        bool multyCoin = false;
        // showRes is false when no level runs (an item quest handed in from town): no level coin or food then.
        int levelCoin = showRes ? LevelManager.Instance.GetLevelCoin() : 0;
        int levelFood = showRes ? LevelManager.Instance.GetLevelFood() : 0;
        if (info.RewardCoin > 0 || levelCoin > 0)
        {
            SetItem(itemIndex, 0, string.Format("{0}{1}{2}", string.Empty, info.RewardCoin + levelCoin, SaveDataManager.Instance.CoinMultiple > 1 ? (" * " + SaveDataManager.Instance.CoinMultiple) : string.Empty));
            if (itemIndex == 0)
            {
              // Coin width is the real text length, so "120 * 2" gives 7. The other rewards below
              // use value / 10 + 1, so 250 gives 26, which AdjustTwoItemShow clamps to 6.
              firstInfoTextLength = string.Format("{0}{1}", info.RewardCoin + levelCoin, SaveDataManager.Instance.CoinMultiple > 1 ? (" * " + SaveDataManager.Instance.CoinMultiple) : string.Empty).Length;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardCoin / 10 + 1;
            }
            multyCoin = SaveDataManager.Instance.CoinMultiple > 1;
            itemIndex++;
        }
        if (info.RewardDiamond > 0)
        {
            SetItem(itemIndex, 6, string.Empty + info.RewardDiamond);
            if (itemIndex == 0)
            {
               firstInfoTextLength = info.RewardDiamond / 10 + 1;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardDiamond/10 + 1;
            }
            itemIndex++;
        }
        if (info.RewardWood > 0)
        {
            SetItem(itemIndex, 1, string.Empty + info.RewardWood);
            if (itemIndex == 0)
            {
                firstInfoTextLength = info.RewardWood / 10 + 1;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardWood/ 10 + 1;
            }
            itemIndex++;
        }
        if (info.RewardMetal > 0 )
        {
            SetItem(itemIndex, 2, string.Empty + info.RewardMetal);
            if (itemIndex == 0)
            {
                firstInfoTextLength = info.RewardMetal / 10 + 1;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardMetal/ 10 + 1;
            }
            itemIndex++;
        }
        if (info.RewardSilk > 0)
        {
            SetItem(itemIndex, 3, string.Empty + info.RewardSilk);
            if (itemIndex == 0)
            {
                firstInfoTextLength = info.RewardSilk / 10 + 1;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardSilk/ 10 + 1;
            }
            itemIndex++;
        }
        if (info.RewardGem > 0)
        {
            SetItem(itemIndex, 5, string.Empty + info.RewardGem);
            if (itemIndex == 0)
            {
                firstInfoTextLength = info.RewardGem / 10 + 1;
            }
            if (itemIndex == 1)
            {
                secondInfoTextLength = info.RewardGem / 10 + 1;
            }
            itemIndex++;
        }
        // Food takes a slot but sets no width estimate.
        if (levelFood > 0)
        {
            SetItem(itemIndex, 4, levelFood.ToString());

            itemIndex++;
        }
        // The two-item spacing runs for any non-empty result; exactly three items then switch to
        // the fixed three-item positions.
        if (itemIndex >= 1)
        {
            AdjustTwoItemShow(firstInfoTextLength, secondInfoTextLength);
            if (itemIndex == 3)
            {
                AdjustThreeItemShow(multyCoin);
            }
        }

        if (showRes)
        {
            // ResText order is coin, wood, metal, silk, food, gem.
            ResText[0].text = string.Empty + LevelManager.Instance.GetLevelCoin();
            ResText[1].text = string.Empty + LevelManager.Instance.GetLevelWood();
            ResText[2].text = string.Empty + LevelManager.Instance.GetLevelMetal();
            ResText[3].text = string.Empty + LevelManager.Instance.GetLevelSilk();
            ResText[4].text = string.Empty + LevelManager.Instance.GetLevelFood();
            ResText[5].text = string.Empty + LevelManager.Instance.GetLevelGem();
        } else {
            ResObject.SetActive(false);
        }

        // Invoke looks methods up by name, so renaming a ShowStar method silently stops its effect
        // without a compile error.
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
        // Without a level there is no level ad bonus to offer.
        if (!showRes)
        {
            return;
        }

		// Both settings are replaced by the GameManager values when those are above zero.
		float chance = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("LevelAdBonusChance")).GetFloatValue();
		LevelManager.Instance.LevelWinAdRate = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("LevelAdBonusRate")).GetFloatValue();

		if(GameManager.LevelAdBonusChance > 0.0f)
		{
			chance = GameManager.LevelAdBonusChance;
		}

		if(GameManager.LevelAdBonusRate > 0.0f)
		{
			LevelManager.Instance.LevelWinAdRate = GameManager.LevelAdBonusRate;
		}

		// Range with int bounds yields 0 to 99. A chance of 0.3 shows the offer for 30 of the 100
		// values, and a chance of 1 or more always does, as long as an incentivized ad is ready.
		int chanceDrop = UnityEngine.Random.Range(0, 100);
		if(Heyzap.HZIncentivizedAd.IsAvailable() && GameADManager.Instance.CheckHeyzapState(true) && chanceDrop < (chance * 100.0f))
		{
            SetAddButton(true);
		}

    }

	private void SetAddButton(bool activeState)
	{
		string adCoinsText = null;
		if(activeState)
		{
			// The label shows only the extra coins: 120 total coins at rate 0.5 gives "+60",
			// truncated toward zero.
			adCoinsText = "+" + ((int)((LevelManager.Instance.GetLevelCoin() + GameManager.CurrentQuestLevelInfo.RewardCoin) * LevelManager.Instance.LevelWinAdRate)).ToString();
          
            // OK moves to x 170 at its original height, beside the ad button; hiding the ad
            // restores the saved position.
            Vector3 btnOffset = Vector3.right * 170f + Vector3.up *originalVec.y;
            btn_Ok.localPosition = btnOffset;
		}
		else
		{
            btn_Ok.localPosition = originalVec;
            adCoinsText = null;
		}

		AdCoins.text = adCoinsText;
		AdObject.SetActive(activeState);

	}


	public void WatchAd()
	{
		// Runs only while an incentivized ad is available and CheckHeyzapState(true) allows it;
		// music stops before the ad plays.
		if(Heyzap.HZIncentivizedAd.IsAvailable() && GameADManager.Instance.CheckHeyzapState(true))
		{
			GameSoundManager.Instance.StopMusic();
			GameADManager.Instance.PlayHeyZapDefault();
		}
	}

    /// <summary>
    /// Tutorial reward: coin goes in slot 1 and diamond in slot 2, spaced from their value / 10 + 1
    /// estimates.
    /// </summary>
    public void InitTutorial(int coin, int diamond)
    {
        HideAllIcon();
        TitleIcon[3].SetActive(true);
        _isLevelWin = true;

        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_victory"];

        AdjustTwoItemShow(coin/10+1, diamond/10+1);
        SetItem(0, 0, string.Empty + coin);
        SetItem(1, 6, string.Empty + diamond);

        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);

    }

    /// <summary>
    /// This and the other single-reward panels use SetItem index 3, which shifts the slot left by
    /// text length.
    /// </summary>
    public void InitCoin(int coin)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        TitleText.text = string.Empty;
        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        SetItem(3, 0, string.Empty + coin);
        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }
    public void IniPetEgg(int eggs)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        TitleText.text = string.Empty;
        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        SetItem(3, 4, string.Empty + eggs);
        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    public void InitIAP(int diamond)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        TitleText.text = string.Empty;
        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        SetItem(3, 6, string.Empty + diamond);

        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }
    public void InitIAP(int diamond, int coins)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        TitleText.text = string.Empty;
        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        AdjustTwoItemShow(coins/10 +1, diamond/10+1);
        SetItem(0, 0, string.Empty + coins);
        SetItem(1, 6, string.Empty + diamond);


        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }


    /// <summary>
    /// With coins, the three items take the fixed three-item positions; without coins, eggs and
    /// diamond use the two-item spacing instead.
    /// </summary>
    public void IniIAPWithEgg(int diamond, int coins, int eggs){
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;
        TitleText.text = string.Empty;
        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];
       
        if (coins > 0)
        {
            AdjustThreeItemShow(false);
            SetItem(0, 0, coins.ToString());
            SetItem(1, 4, eggs.ToString());
            SetItem(2, 6, diamond.ToString());
        }
        else {
            
            AdjustTwoItemShow(eggs / 10 + 1, diamond / 10 + 1);
            SetItem(0, 4, eggs.ToString());
            SetItem(1, 6, diamond.ToString());
        }


        ResObject.SetActive(false);
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    /// <summary>
    /// Unlike the other entry points, this one also credits the amount: coin, diamond and food add
    /// to save data. Any other type shows and credits nothing.
    /// </summary>
    public void Init(string type, int num)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        if(type == "coin")
        {
            SetItem(3, 0, string.Empty + num);
            SaveDataManager.Instance.ChangeCoins(num);
        }
        else if(type == "diamond")
        {
            SetItem(3, 6, string.Empty + num);
            SaveDataManager.Instance.ChangeDiamonds(num);
        }
        else if (type == "food")
        {
            SetItem(3, 4, string.Empty + num);
            SaveDataManager.PetSaveManager.ChangePetEggNum(num);
        }


        QuestNameText.gameObject.SetActive(false);
        TitleText.text = L10n.Table["ids_dailygift"];
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    /// <summary>
    /// Shows the given text in the single coin slot under the daily-gift title; no amount is
    /// credited here.
    /// </summary>
    public void IniCoinStr(string strValue)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        _isLevelWin = false;

        QuestNameText.text = L10n.Table["ids_you_have_earned"];
        ButtonText.text = L10n.Table["ids_cool"];

        SetItem(3, 0, strValue);

        QuestNameText.gameObject.SetActive(false);
        TitleText.text = L10n.Table["ids_dailygift"];
        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    /// <summary>
    /// Upgrade notice with no rewards. The recipe flag picks title icon 4 instead of icon 0, and
    /// name is formatted into the localized template.
    /// </summary>
    public void InitUpgrade(string name,bool isRecipe = false)
    {
        HideAllIcon();
		
		Invoke("ShowStar1", 0.1f);
		Invoke("ShowStar2", 0.45f);
		Invoke("ShowStar3", 0.8f);

        if (isRecipe) {
            TitleIcon[4].SetActive(true);

        }
        else
        {
            TitleIcon[0].SetActive(true);
        }
        ButtonText.text = L10n.Table["ids_cool"];
        QuestNameText.text = string.Format(L10n.Table["ids_has_been_upgrade"], name);
        
        QuestNameText.alignment = TextAnchor.MiddleCenter;
        RewardsObject.SetActive(false);

    }

    public void InitUnlockRecipe(string name) {
        HideAllIcon();

        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);


        TitleIcon[4].SetActive(true);
        ButtonText.text = L10n.Table["ids_cool"];
        QuestNameText.text = string.Format(L10n.Table["ids_cheer_recipe_unlock"], name);

        QuestNameText.alignment = TextAnchor.MiddleCenter;
        RewardsObject.SetActive(false);

    }


    public void InitShopItem(string des)
    {
        HideAllIcon();
        TitleIcon[2].SetActive(true);
        ButtonText.text = L10n.Table["ids_cool"];
        QuestNameText.text = des;
        QuestNameText.alignment = TextAnchor.MiddleCenter;
        RewardsObject.SetActive(false);

        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    public void InitCharacterUpgrade(string name,string key) {
        HideAllIcon();
        TitleIcon[1].SetActive(true);
        ButtonText.text = L10n.Table["ids_cool"];

        QuestNameText.text = string.Format(L10n.Table["ids_char_levelup"], name);
        QuestNameText.alignment = TextAnchor.MiddleCenter;
        RewardsObject.SetActive(false);

        // Only the head whose GameObject name equals key is shown; if none matches, all heads are
        // hidden.
        for (int i = 0; i < CharacterHead.Length; i++) {
            if (CharacterHead[i].name == key) {
                CharacterHead[i].SetActive(true);
            }
            else {
                CharacterHead[i].SetActive(false);
            }
        }

        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }


    // confirm prompt for specific charaters
    public void InitCharacterPurchase(string name, string key)
    {


        // The unlock reminder is recorded in save data before the panel is drawn.
        SaveDataManager.Instance.AddReminderUnlockCharacter(key);

        HideAllIcon();
        TitleIcon[1].SetActive(true);
        ButtonText.text = L10n.Table["ids_cool"];

        QuestNameText.text = string.Format(L10n.Table["ids_char_unlock"], name);
        QuestNameText.alignment = TextAnchor.MiddleCenter;
        RewardsObject.SetActive(false);

        for (int i = 0; i < CharacterHead.Length; i++)
        {
            if (CharacterHead[i].name == key)
            {
                CharacterHead[i].SetActive(true);
            }
            else
            {
                CharacterHead[i].SetActive(false);
            }
        }

        Invoke("ShowStar1", 0.1f);
        Invoke("ShowStar2", 0.45f);
        Invoke("ShowStar3", 0.8f);
    }

    /// <summary>
    /// Every entry point except EndlessInit calls this first and then turns on one icon, so exactly
    /// one title icon shows.
    /// </summary>
    private void HideAllIcon()
    {
        for(int i = 0; i < TitleIcon.Length; i++)
        {
            TitleIcon[i].SetActive(false);
        }
    }

    private void ShowStar1()
    {
        StarParticle1.SetActive(true);
    }

    private void ShowStar2()
    {
        StarParticle2.SetActive(true);
    }

    private void ShowStar3()
    {
        StarParticle3.SetActive(true);
    }

    #endregion
    #region function
    /// <summary>
    /// Index 0 to 2 fill slots 1 to 3, index 3 fills the single-reward slot, and any other index
    /// does nothing. type picks the icon within the slot; the slot's other icons are not turned off
    /// here.
    /// </summary>
    public void SetItem(int index, int type, string text)
    {
        if (index == 0)
        {
            RewardItem1[type].SetActive(true);
            RewardText1.text = text;
        }
        else if (index == 1)
        {
            RewardItem2[type].SetActive(true);
            RewardText2.text = text;
        }
        else if (index == 2)
        {
            RewardItem3[type].SetActive(true);
            RewardText3.text = text;
        }
        else if (index == 3)
        {
            // Uses the clamped length minus one: "1500" gives 3 and moves Reward4 to x -55.5.
            // One-character or empty text leaves the position alone.
            int iLength = Mathf.Clamp(text.Length, 0, 6)-1;
            if (iLength > 0)
            {
                Reward4.localPosition = new Vector2(iLength * -18.5f, Reward4.localPosition.y);
            }

            RewardItem4[type].SetActive(true);
            RewardText4.text = text;
        }
    }

	public void OnClick()
    {
        // A level win in the Game scene returns to town. Every other case closes the win, quest
        // and mission panels and refreshes town buildings.
        if (SceneManager.GetActiveScene().name == "Game" && _isLevelWin)
        {
            LevelManager.Instance.BackToTown();
        }
        else
        {
			UIManager.Instance.CloseUI(UINames.UI_QUESTWIN_PANEL);
			UIManager.Instance.CloseUI(UINames.UI_QUEST_PANEL);
			UIManager.Instance.CloseUI(UINames.UI_MISSION_PANEL);

			GameEventDispatcher.Instance.Call(EventNames.UpdateTownBuilding, new EventArgs());			
            // Daily-gift results re-run the push schedule through PushManager.RegisterPush.
            if (GameManager.IsFromDailyGift)
            {
                PushManager.Instance.RegisterPush();
            }
        }
    }

    #endregion
    #region UI Logic
    /// <summary>
    /// adjust the two info item show
    /// </summary>
    public void AdjustTwoItemShow(int firstCount,int secondCount){

        // Counts are clamped to 0..6 and reduced by one, giving -1 to 5.
        int firstAdjust = Mathf.Clamp(firstCount, 0, 6)-1;
        int secondAdjust = Mathf.Clamp(secondCount, 0, 6)-1;
        if (firstAdjust > 0)
        {
            // Reward1 moves 15 left per unit above zero, taking its y from Reward4.
            Reward1.localPosition = new Vector2(firstAdjust * -15, Reward4.localPosition.y);
        }
      
        if (firstAdjust == secondAdjust)
        {
            return;
        }

        // The group shifts right by 8 per unit of difference when the first item is wider, and
        // left when the second is. Widths 4 and 2 give adjusts 3 and 1, so Reward1 goes to x -45
        // and the group to x 16. Equal widths leave the group where it is.
        if (firstAdjust > secondAdjust)
        {
          
            Reward1AndReward2Group.localPosition = new Vector2((firstAdjust - secondAdjust) * 8f, Reward1AndReward2Group.localPosition.y);
        }
        else if (firstAdjust < secondAdjust)
        {
          
            Reward1AndReward2Group.localPosition = new Vector2((secondAdjust - firstAdjust) * -8f, Reward1AndReward2Group.localPosition.y);
        }
    }

    // reward lay out
	void AdjustThreeItemShow(bool multyCoin)
	{
        // A multiplied coin label needs more room, so slot 1 sits further left and slot 2 at the
        // centre.
        if (multyCoin)
        {
            Reward2.localPosition = new Vector3(0, -70, 0);
            Reward1.localPosition = new Vector3(-185, -70, 0);
        }
        else {
            Reward2.localPosition = new Vector3(-24, -70, 0);
            Reward1.localPosition = new Vector3(-135, -70, 0);
        }
		
	}
    #endregion
}
