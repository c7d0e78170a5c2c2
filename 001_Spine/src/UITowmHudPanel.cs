/*
 * Drives the town's heads-up display: resource counts and fill bars, the selected character's
 * stats and portrait, a time-limited offer button, a rewarded-ad button, a building-coin button,
 * and a speech bubble for tutorial hints and tips. Three events registered in Awake and removed in
 * OnDestroy refresh it from outside, and Start fires the first refresh itself. Each frame, Update
 * handles the back key and the IsIPhoneX layout, recounts the visible buttons to pad their grid,
 * and picks the bubble text. _justClickAD locks the ad button from a click until the UpdateTownAd
 * event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UITowmHudPanel : MonoBehaviour
{
    public Text woodText;
    public Text metalText;
    public Text silkText;
    public Text foodText;
    public Text gemText;
    public Text goldText;
    public Text diamondText;


    public Text playerHpText;
    public Text playerEpText;
    public Text playerAtkText;
    public Text playerDefText;
    public Text playerMagicDefText;
    public Image[] ResFill;

    public GameObject[] CharacterHead;
    public GameObject PlayerDataObj;
    public GameObject SettingButton;
    public GameObject OfferIapButton;
    public Text OfferTimeText;

    public GameObject TalkObject;
    public Text TalkText;
    /// <summary>
    /// Seconds spent in the tip branch of Update since Start; the tip stays up for the first 5.
    /// </summary>
    float _townTime;
    /// <summary>
    /// Tip keys for L10n.Table; Start picks one at random for the whole visit.
    /// </summary>
    string[] _tipString = new string[9]{
        "ids_tips_battle_01",
        "ids_tips_battle_02",
        "ids_tips_battle_03",
        "ids_tips_town_01",
        "ids_tips_town_02",
        "ids_tips_town_03",
        "ids_tips_town_04",
        "ids_tips_battle_04",
        "ids_tips_battle_05"
    };
    int _tipIndex;


    void Awake()
    {
        // The same three handlers are removed in OnDestroy.
        GameEventDispatcher.Instance.Register(EventNames.UpdateTownHud, UpdateTownHud, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdateTownHudTex, UpdateTownHudTex, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdateTownAd, UpdateTownAd, 200);

        if (UIManager.Instance.IsIPhoneX)
            SettingButton.transform.localScale = new Vector3(2f, 2f, 2f);

        IniOfferIAP();

        if (AdShowButton != null)
        {
            Button btn = AdShowButton.GetComponent<Button>();
            // Removing runtime listeners first leaves ClickADShowButton as the only listener added
            // from code.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(ClickADShowButton);
        }

        if (BuildCoinButton != null)
        {
            Button btn = BuildCoinButton.GetComponent<Button>();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(ClickBuildCoinButton);
        }
    }

    void IniOfferIAP()
    {
        // The offer lasts two days from StartPlayTime; a start 36 hours ago leaves 12 hours on the
        // countdown. After that window, an offer dated today counts down to the next midnight
        // instead. If neither holds, the button is left as it is.
        System.TimeSpan ts = SaveDataManager.Instance.StartPlayTime.AddDays(2) - System.DateTime.Now;
        if (ts.TotalSeconds > 0)
        {
            OfferIapButton.SetActive(true);
            OfferTimeText.text = GameManager.Instance.GetTimeStr((float)ts.TotalSeconds);
            // First tick after one second, then every second, through UpdateOfferTime.
            InvokeRepeating("UpdateOfferTime", 1f, 1f);
        }
        else if (SaveDataManager.Instance.LastOfferDate == System.DateTime.Now.Date)
        {
            OfferIapButton.SetActive(true);
            ts = System.DateTime.Now.Date.AddDays(1) - System.DateTime.Now;
            OfferTimeText.text = GameManager.Instance.GetTimeStr((float)ts.TotalSeconds);
            InvokeRepeating("UpdateOfferTime", 1f, 1f);
        }

    }

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateTownHud, UpdateTownHud);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateTownHudTex, UpdateTownHudTex);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateTownAd, UpdateTownAd);
    }

    // Use this for initialization
    void Start()
    {
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        _townTime = 0;
        // Range with int bounds excludes the top value, so the index is 0 to 8.
        _tipIndex = UnityEngine.Random.Range(0, _tipString.Length);
        // Grows the bubble from nothing over half a second.
        iTween.ScaleFrom(TalkObject, Vector3.zero, 0.5f);
    }

    public void BackToGame()
    {
        // The quit dialog's wait action; it only closes the message box.
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
    }

    public void QuitGame()
    {
        Application.Quit();
    }


    public GameObject AdShowButton;
    public GameObject BuildCoinButton;
    public Transform transButtonGrid;
    /// <summary>
    /// Visible buttons this frame; Update resets and recounts it before SetButtonGrid uses it.
    /// </summary>
    private int showButtonCount;
    private HorizontalLayoutGroup horizonGrip;

    void IniADShowButton()
    {
        // Skipped while a click is pending, so the button that ClickADShowButton hid stays hidden
        // until the flag is cleared.
        if (AdShowButton != null && !_justClickAD)
        {
            ShopInfo getInfo = DataManager.Instance.GetADShowInfo();
            bool hasAdOffer = getInfo != null;
            if (hasAdOffer) showButtonCount++;
            if (AdShowButton.activeSelf != hasAdOffer) AdShowButton.SetActive(hasAdOffer);
        }
    }

    void IniBuildGetButton()
    {
        if (BuildCoinButton != null)
        {
            // Shown only while GameManager.getCoinBuildList has at least one entry.
            if (GameManager.getCoinBuildList != null && GameManager.getCoinBuildList.Count > 0)
            {
                BuildCoinButton.SetActive(true);
                showButtonCount++;
            }
            else
                BuildCoinButton.SetActive(false);
        }
    }

    void SetButtonGrid()
    {
        if (transButtonGrid != null)
        {
            if (horizonGrip == null)
                horizonGrip = transButtonGrid.GetComponent<HorizontalLayoutGroup>();
            if (horizonGrip != null)
            {
                // Left padding by visible count: 0 or 1 button gives 0, 2 give -100, 3 give -200,
                // and any higher count falls back to 0.
                switch (showButtonCount)
                {
                    case 0: horizonGrip.padding.left = 0; break;
                    case 1: horizonGrip.padding.left = 0; break;
                    case 2: horizonGrip.padding.left = -100; break;
                    case 3: horizonGrip.padding.left = -200; break;
                    default: horizonGrip.padding.left = 0; break;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The quit dialog opens only when exactly one UI is open.
            if (UIManager.Instance.GetCurUICount() == 1)
                UIManager.Instance.OpenMessageBox(
                L10n.Table["ids_quit_game_title"],
                L10n.Table["ids_quit_game_des"],
                L10n.Table["ids_quit"],
                L10n.Table["ids_wait"],
                QuitGame, BackToGame);
        }

        if (UIManager.Instance.IsIPhoneX)
        {
            // Landscape left puts PlayerDataObj at x 60 instead of 0 and the button grid at x 2402
            // instead of 2302.
            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                PlayerDataObj.transform.localPosition = new Vector3(60f, PlayerDataObj.transform.localPosition.y, 0);
                if (transButtonGrid != null)
                    transButtonGrid.transform.localPosition = new Vector3(2402, 958, 0);
            }
            else
            {
                PlayerDataObj.transform.localPosition = new Vector3(0f, PlayerDataObj.transform.localPosition.y, 0);
                if (transButtonGrid != null)
                    transButtonGrid.transform.localPosition = new Vector3(2302, 958, 0);
            }
        }

        // Order matters: the offer button is counted first, the ad and building buttons add to the
        // count, and only then is the grid padded.
        showButtonCount = 0;
        if (OfferIapButton.activeSelf)
            showButtonCount++;
        IniADShowButton();
        IniBuildGetButton();
        SetButtonGrid();

        // Tutorial hints take the first unfinished step in this chain, and tips run only when no
        // step applies. Three of the four hint branches hide the bubble while more than one UI is
        // open.
        if (!SaveDataManager.Instance.HaveFinishTutorial("UpgradeRecipe"))
        {
            if (UIManager.Instance.GetCurUICount() <= 1)
            {
                TalkObject.SetActive(true);
                if (!SaveDataManager.Instance.HaveFinishTutorial("UnlockBuilding"))
                    TalkText.text = L10n.Table["tutorial_town_01"];
                else
                    TalkText.text = L10n.Table["tutorial_town_02"];
            }
            else
                TalkObject.SetActive(false);
        }
        else if (!SaveDataManager.Instance.HaveFinishTutorial("OpenQuestPanel"))
        {
            // This hint is also hidden while the mission panel is showing.
            if (!UIManager.Instance.IsShowing(UINames.UI_MISSION_PANEL) && UIManager.Instance.GetCurUICount() <= 1)
            {
                TalkObject.SetActive(true);
                TalkText.text = L10n.Table["tutorial_town_03"];
            }
            else
                TalkObject.SetActive(false);
        }
        else if (!SaveDataManager.Instance.HaveFinishTutorial("SwitchCharacter") &&
                 SaveDataManager.Instance.HaveUnlockCharacter("maid"))
        {
            if (UIManager.Instance.GetCurUICount() <= 1)
            {
                TalkObject.SetActive(true);
                TalkText.text = L10n.Table["tutorial_town_04"];
            }
            else
                TalkObject.SetActive(false);
        }
        else if (!SaveDataManager.Instance.HaveFinishTutorial("OpenEndlessPanel") &&
                 SaveDataManager.Instance.HavePassLevel("main05"))
        {
            // Unlike the other hints, this one shows whatever else is open.
            TalkObject.SetActive(true);
            TalkText.text = L10n.Table["tutorial_town_05"];
        }
        else
        {
            if (_townTime < 5f)
            {
                TalkObject.SetActive(true);
                TalkText.text = L10n.Table[_tipString[_tipIndex]];
            }
            _townTime += Time.deltaTime;
            // True on exactly one frame, the one where _townTime crosses 5. From 4.98 with a 0.033
            // step it becomes 5.013, and 5.013 - 0.033 is below 5, so the bubble shrinks once. The
            // timer only advances while this branch runs.
            if (_townTime >= 5f && _townTime - Time.deltaTime < 5f)
            {
                iTween.ScaleTo(TalkObject, Vector3.zero, 0.5f);
            }
        }
    }

    void UpdateOfferTime()
    {
        // Uses the same two windows as IniOfferIAP; once both have passed, the offer button hides,
        // which also drops it from Update's button count.
        System.TimeSpan ts = SaveDataManager.Instance.StartPlayTime.AddDays(2) - System.DateTime.Now;
        if (ts.TotalSeconds > 0)
            OfferTimeText.text = GameManager.Instance.GetTimeStr((float)ts.TotalSeconds);
        else
        {
            if (SaveDataManager.Instance.LastOfferDate == System.DateTime.Now.Date)
            {
                ts = System.DateTime.Now.Date.AddDays(1) - System.DateTime.Now;
                OfferTimeText.text = GameManager.Instance.GetTimeStr((float)ts.TotalSeconds);
            }
            else
                OfferIapButton.SetActive(false);
        }
    }

    public void OpenSettingPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_SETTING_PANEL);
    }

    public void OpenCheatPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_CHEAT_PANEL);
    }

    public void OpenIAPPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_IAP_PANEL);
    }

    public void OpenShopPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_SHOP_PANEL);
    }

    public void OpenOfferPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_Offer_PANEL);
    }

    bool _justClickAD = false;
    public void ClickADShowButton()
    {
        // Repeated clicks are ignored until UpdateTownAd or the no-ad path clears the flag.
        if (_justClickAD)
            return;

        _justClickAD = true;
        AdShowButton.SetActive(false);
        if (Heyzap.HZIncentivizedAd.IsAvailable() && GameADManager.Instance.CheckHeyzapState(true))
        {
            ShopInfo getInfo = DataManager.Instance.GetADShowInfo();
            // FunctionPara holds entries split by ';', each of the form type,amount,weight split
            // by ','; the weights add up to the range of the roll.
            string[] items = getInfo.FunctionPara.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[,] getType = new string[items.Length, 3];
            int totalWeight = 0;

            int resultIndex = 0;
            for (int i = 0; i < items.Length; i++)
            {
                string[] elements = items[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                getType[i, 0] = elements[0];
                getType[i, 1] = elements[1];
                getType[i, 2] = elements[2];
                totalWeight += int.Parse(elements[2]);
            }

            // Weighted pick: with coin,100,3;diamond,5,1 the total is 4. A roll of 0 to 2 is below
            // 3 and picks the first entry; a roll of 3 minus 3 leaves 0, which is below 1, so it
            // picks the second.
            int random = UnityEngine.Random.Range(0, totalWeight);
            for (int i = 0; i < items.Length; i++)
            {
                if (random < int.Parse(getType[i, 2]))
                {
                    resultIndex = i;
                    break;
                }
                else
                    random -= int.Parse(getType[i, 2]);
            }

            // The pick is stored in static GameManager fields before the ad starts.
            GameManager.AdRewardType = getType[resultIndex, 0];
            GameManager.AdRewardNum = int.Parse(getType[resultIndex, 1]);

            GameSoundManager.Instance.StopMusic();
            GameADManager.Instance.PlayHeyZapDefault();
        }
        else
        {
            Log.Debug("No availbale Ads");
            // With no ad, the flag is cleared so IniADShowButton can show the button again next
            // frame.
            _justClickAD = false;
        }
    }

    public void ClickBuildCoinButton()
    {
        UIManager.Instance.DisplayUI(UINames.UI_GETBUILD_COIN);
    }
    #region GameEvent
    public bool UpdateTownHud(EventArgs args)
    {
        // Stats are refreshed first, through the same handler the UpdateTownHudTex event uses.
        UpdateTownHudTex(null);

        int id = DataManager.Instance.GetId<CharacterInfo>(SaveDataManager.Instance.CurrentSelectCharacter);
        CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(id);

        woodText.text = "" + SaveDataManager.Instance.TotalWood;
        metalText.text = "" + SaveDataManager.Instance.TotalMetal;
        silkText.text = "" + SaveDataManager.Instance.TotalSilk;
        foodText.text = "" + SaveDataManager.Instance.TotalFood;
        gemText.text = "" + SaveDataManager.Instance.TotalGem;
        goldText.text = "" + SaveDataManager.Instance.TotalCoins;
        diamondText.text = "" + SaveDataManager.Instance.TotalDiamonds;
        // Each bar is the stock over its storage capacity: 300 wood with a capacity of 1000 fills
        // to 0.3.
        ResFill[0].fillAmount = (float)SaveDataManager.Instance.TotalWood / (float)SaveDataManager.Instance.GetHomeStorage("wood_storage");
        ResFill[1].fillAmount = (float)SaveDataManager.Instance.TotalMetal / (float)SaveDataManager.Instance.GetHomeStorage("metal_storage");
        ResFill[2].fillAmount = (float)SaveDataManager.Instance.TotalSilk / (float)SaveDataManager.Instance.GetHomeStorage("silk_storage");
        ResFill[3].fillAmount = (float)SaveDataManager.Instance.TotalFood / (float)SaveDataManager.Instance.GetHomeStorage("food_storage");
        ResFill[4].fillAmount = (float)SaveDataManager.Instance.TotalGem / (float)SaveDataManager.Instance.GetHomeStorage("gem_storage");

        // Only the portrait whose GameObject name equals the selected character's key stays
        // active.
        for (int i = 0; i < CharacterHead.Length; i++)
            CharacterHead[i].SetActive(CharacterHead[i].name == info.key);

        // Also refreshes the offer countdown, so it is current right after any HUD event.
        UpdateOfferTime();
        return false;
    }

    bool UpdateTownHudTex(EventArgs args)
    {
		int id = DataManager.Instance.GetId<CharacterInfo>(SaveDataManager.Instance.CurrentSelectCharacter);
		CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(id);
		int level = SaveDataManager.Instance.GetCharacterLevel(info.key);
		// The shrine level is offset by one before it is passed to GetStatueAddWind.
		int shrineLv = SaveDataManager.Instance.GetTownBuildingLevel("Shrine") + 1;

		// Each stat adds base, building bonus and character-level bonus. Magic defense uses the
		// wind statue bonus and GetBuildingAllAdd(3) in place of a single building bonus.
		int showHp = info.baseHP + SaveDataManager.Instance.GetBuildingAddHp() + info.GetLevelAddHp(level);
		int showEp = info.baseEP + info.GetLevelAddEp(level);
		int showAtk = info.baseAtk + SaveDataManager.Instance.GetBuildingAddAtk() + info.GetLevelAddAtk(level);
		int showDef = info.baseDef + SaveDataManager.Instance.GetBuildingAddDef() + info.GetLevelAddDef(level);
		int showMagicDef = info.baseMagicDef +
			SaveDataManager.Instance.GetStatueAddWind(shrineLv)
			+ info.GetLevelAddMDef(level)
			+ SaveDataManager.Instance.GetBuildingAllAdd(3);

		string petKey = SaveDataManager.PetSaveManager.LoadCurOptionPet();
        // A null key skips the pet bonus; otherwise every shown stat gains the current pet's
        // matching value.
        if (petKey != null)
        {
            PetInfo m_info = SaveDataManager.PetSaveManager.GetInfoFromListByID(petKey);
            showHp += m_info.showHp;
            showEp += m_info.showEP;
            showAtk += m_info.showAtk;
            showDef += m_info.showDef;
            showMagicDef += m_info.showMagicDef;
        }
        playerHpText.text = "" + (showHp);
        playerEpText.text = "" + (showEp);
        playerAtkText.text = "" + (showAtk);
        playerDefText.text = "" + (showDef);
        playerMagicDefText.text = "" + (showMagicDef);

        return false;
    }


    bool UpdateTownAd(EventArgs args)
    {
        // Clears the ad lock, so IniADShowButton can show the ad button again on the next frame.
        _justClickAD = false;
        return false;
    }
    #endregion
}
