/*
 * Runs the character selection screen. Awake creates one button per character from the loaded
 * asset bundle, then raises the ChooseCharacter event for the saved character. ChooseCharacter is
 * both the event handler and the only place that sets SelectIndex. It draws the stats and shows
 * one of four layouts: locked, trial-unlocked, upgradable or max level. The buy, upgrade and trial
 * handlers read SelectIndex, change save data and then raise the event again to redraw. Update
 * drives the arrow buttons from the group's x position and counts down the trial cooldown. The
 * event handler is registered in Awake and unregistered in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectCharacterPanel : UIPanel
{
    /// <summary>
    /// 人物按照列の集合
    /// </summary>
    public GameObject CharacterGroup;
    public GameObject LeftButton;
    public GameObject RightButton;
    public Transform[] PagePos;
    /// <summary>
    /// 当前页面
    /// </summary>
    private int _currentPage = 0;

    //右上普通状态
    public Text CharacterNameText = null;
    public Text CharacterDesText = null;
    public Text AtkText = null;
    public Text DefText = null;
    public Text MagicDefText = null;
    public Text HpText = null;
    public Text EpText = null;

    //右上升级状态
    public Text AtkText2 = null;
    public Text DefText2 = null;
    public Text MagicDefText2 = null;
    public Text HpText2 = null;
    public Text EpText2 = null;
    public Text CharacterDesText2 = null;
    public GameObject UpgradeTextObj;
    public GameObject ArrowObject;

    //右上未解锁状态
    public GameObject LockObj;
    public GameObject UnlockObj;
    public GameObject OneButton;
    public GameObject TwoButtons;
    public GameObject NeedCoin;
    public GameObject NeedDiamond;
    public Text CoinText0;
    public Text CoinText = null;
    public Text DiamondText = null;

    //右上已解锁状态
    public GameObject UpgradeObject;
    public GameObject MaxLevelObject;
    public Text LevelText = null;
    public Text UpgradeCostText = null;
    public Text LockDesText;

    //tutorial
    public GameObject TutorialObject;
    public GameObject TutorialObject2;

    public GameObject tipForPet;

    public GameObject obj_tempUnlock;
    public Text tex_tempUnlock;

    public GameObject obj_tempSelect;
    public Text tex_tempCDTime;

    /// <summary>
    /// Index into the CharacterInfo data list of the character being shown. Only ChooseCharacter
    /// writes it, and every buy, upgrade and trial handler reads it.
    /// </summary>
    private int SelectIndex;

    /// <summary>
    /// While true, Update lowers _tempTimeCount once per second. ChooseCharacter clears the flag on
    /// every selection and sets it only when a trial cooldown is still running.
    /// </summary>
    private bool _tempTick = false;
    private float _tempTimeCount = 0f;

    /// <summary>
    /// Frame time gathered since the last one-second tick. It is reset to zero on each tick, so any
    /// fraction of a second past the tick is dropped.
    /// </summary>
    private float _updateTickDelta = 0f;

    /// <summary>
    /// Localized format strings, cached once. The time format receives a formatted time string and
    /// the unlock format receives a quest name.
    /// </summary>
    private string _l10TempTime;
    private string _l10TempUnlock;
    void Awake()
    {
        // Read before the event call below, because ChooseCharacter formats with these strings.
        _l10TempTime = L10n.Table["ids_try_character_next"];
        _l10TempUnlock = L10n.Table["ids_try_character_unlock"];

        // Registering before the Call further down lets the initial selection reach
        // ChooseCharacter.
        GameEventDispatcher.Instance.Register(EventNames.ChooseCharacter, ChooseCharacter, 200);
        LeftButton.SetActive(false);
        RightButton.SetActive(true);
        // Buttons are created in data order, and button i is initialised with i. That is the same
        // index ChooseCharacter receives and stores in SelectIndex. Each prefab is looked up by
        // "UI" plus the character's prefab name.
        for (int i = 0; i < DataManager.Instance.CharacterListCount; i++)
        {
            CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(i);
            Object prefabObject = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("UI" + info.prefab);
            GameObject characterButton = Instantiate(prefabObject) as GameObject;
            characterButton.transform.SetParent(CharacterGroup.transform);
            UICharacterButton ubtn = characterButton.GetComponent<UICharacterButton>();
            ubtn.Init(i);
        }
        // Turns the saved character key into its list index, which is the form the event argument
        // uses.
        int index = DataManager.Instance.GetId<CharacterInfo>(SaveDataManager.Instance.CurrentSelectCharacter);
        //选中當前角色
        GameEventDispatcher.Instance.Call(EventNames.ChooseCharacter, new EventArgs1Int(index));

        // The switch tutorial starts only if it is unfinished and "maid" is unlocked. Otherwise
        // the group is scrolled so the selected button is in view.
        if (!SaveDataManager.Instance.HaveFinishTutorial("SwitchCharacter") && SaveDataManager.Instance.HaveUnlockCharacter("maid"))
        {
            TutorialObject.SetActive(true);
        }
        else
        {
            // SelectIndex here is the value ChooseCharacter set. Indices 0 to 2 keep the default
            // position. For SelectIndex 5, x = 2350 - 245 * 3 = 1615.
            if (SelectIndex > 2)
            {
                CharacterGroup.transform.localPosition = new Vector3(2350 - 245 * (SelectIndex - 2), 0, 0);
            }
        }
        // The pet hint appears when at least one egg is saved.
        if (SaveDataManager.PetSaveManager.PetEgg > 0)
        {
            this.tipForPet.SetActive(true);
        }

        // The trial unlock button is optional, so it is wired only when assigned.
        if (obj_tempUnlock)
        {
            Button btn = obj_tempUnlock.GetComponent<Button>();
            btn.onClick.AddListener(ClickTempUnlock);
        }
    }
    void Update()
    {
        //控制箭头左右显示
        if (CharacterGroup.transform.localPosition.x >= 2200)
        {
            LeftButton.SetActive(false);
        }
        else
        {
            LeftButton.SetActive(true);
        }
        if (CharacterGroup.transform.localPosition.x <= -2200)
        {
            RightButton.SetActive(false);
        }
        else
        {
            RightButton.SetActive(true);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.Close();
        }
        // The countdown runs only when the label exists. For example, with _tempTimeCount at 90
        // the text refreshes each second, and after 90 ticks the flag clears and the trial unlock
        // button appears.
        if (_tempTick)
        {
            if (tex_tempCDTime)
            {
                _updateTickDelta += Time.deltaTime;
                if (_updateTickDelta >= 1f)
                {
                    _updateTickDelta = 0f;
                    _tempTimeCount -= 1;
                    string strTime = GameManager.Instance.GetTimeStr(_tempTimeCount);
                    tex_tempCDTime.text = string.Format(_l10TempTime, strTime);
                    if (_tempTimeCount <= 0f)
                    {
                        _tempTick = false;
                        if (obj_tempUnlock)
                        {
                            obj_tempUnlock.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Removes the handler so the dispatcher no longer calls into this panel after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.ChooseCharacter, ChooseCharacter);
    }
    //地图左移
    public void GroupMoveLeft()
    {
    }
    //地图向右移
    public void GroupMoveRight()
    {
    }

    //选中角色の后续步骤
    public bool ChooseCharacter(EventArgs args)
    {
        // Stops any countdown left from the previously shown character before the new one is
        // drawn.
        _tempTick = false;
        _updateTickDelta = 0f;
        SelectIndex = args.Int(0);
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);

        // Both relic records are looked up up front, but only the unlocked branch uses them, for
        // its descriptions.
        int relic1_index = DataManager.Instance.GetId<RelicsInfo>(Info.Relic1);
        RelicsInfo relic1_info = DataManager.Instance.GetData<RelicsInfo>(relic1_index);
        int relic2_index = DataManager.Instance.GetId<RelicsInfo>(Info.Relic2);
        RelicsInfo relic2_info = DataManager.Instance.GetData<RelicsInfo>(relic2_index);

        int characterLevel = SaveDataManager.Instance.GetCharacterLevel(Info.key);

        CharacterNameText.text = L10n.Table[Info.Name] + ", " + L10n.Table[Info.Title];
        CharacterDesText.text = L10n.Table[Info.SkillDes];
        // Each stat shown is the base value plus the bonus for the saved level.
        AtkText.text = string.Empty + (Info.baseAtk + Info.GetLevelAddAtk(characterLevel));
        DefText.text = string.Empty + (Info.baseDef + Info.GetLevelAddDef(characterLevel));
        MagicDefText.text = string.Empty + (Info.baseMagicDef + Info.GetLevelAddMDef(characterLevel));
        HpText.text = string.Empty + (Info.baseHP + Info.GetLevelAddHp(characterLevel));
        EpText.text = string.Empty + (Info.baseEP + Info.GetLevelAddEp(characterLevel));

        // All trial widgets are hidden first, and each branch below turns back on only the ones it
        // needs. Every one of them is null-checked because each is optional.
        if (tex_tempUnlock)
        {
            tex_tempUnlock.gameObject.SetActive(false);
        }

        if (obj_tempUnlock)
        {
            obj_tempUnlock.SetActive(false);
        }

        if (obj_tempSelect)
        {
            obj_tempSelect.SetActive(false);
        }

        if (tex_tempCDTime)
        {
            tex_tempCDTime.gameObject.SetActive(false);
        }

        // True when any character is already trial-unlocked. In that case no new trial is offered
        // below.
        bool hasTempUnlock = SaveDataManager.Instance.TempUnlockCharacterCount > 0;

        if (!SaveDataManager.Instance.HaveUnlockCharacter(Info.key))
        {
            CharacterDesText2.gameObject.SetActive(false);
            UpgradeTextObj.SetActive(false);
            ArrowObject.SetActive(false);
            UnlockObj.SetActive(false);
            OneButton.SetActive(false);
            TwoButtons.SetActive(false);
            NeedCoin.SetActive(false);
            NeedDiamond.SetActive(false);
            // A character on trial skips the price display and offers the select button instead.
            if (SaveDataManager.Instance.HaveTempUnlockCharacter(Info.key))
            {
                LockObj.SetActive(false);
                if (obj_tempSelect)
                {
                    obj_tempSelect.SetActive(true);
                }
                if (tex_tempUnlock)
                {
                    tex_tempUnlock.gameObject.SetActive(true);
                }
            }
            else
            {
                LockObj.SetActive(true);
                // Price layout: a coin price of 0 shows a single diamond price, a diamond price of
                // 0 shows a single coin price, and two non-zero prices show two buttons. If both
                // prices are 0, the first branch wins and shows a diamond price of 0.
                if (Info.UnlockCoins == 0)
                {
                    OneButton.SetActive(true);
                    NeedDiamond.SetActive(true);
                    CoinText0.text = string.Empty + Info.UnlockDiamond;
                }
                else if (Info.UnlockDiamond == 0)
                {
                    OneButton.SetActive(true);
                    NeedCoin.SetActive(true);
                    CoinText0.text = string.Empty + Info.UnlockCoins;
                }
                else
                {
                    TwoButtons.SetActive(true);
                    CoinText.text = string.Empty + Info.UnlockCoins;
                    DiamondText.text = string.Empty + Info.UnlockDiamond;
                }
                LockDesText.text = L10n.Table[Info.UnlockDes];
                // A trial is offered only when neither tutorial overlay is up, no other trial is
                // active and the character allows trials.
                if (!TutorialObject.activeSelf && !TutorialObject2.activeSelf && !hasTempUnlock && Info._canTempUnlock)
                {
                    // If the trial quest is passed, the code checks the cooldown. If not, the
                    // label names the quest still to be passed.
                    bool hadPass = SaveDataManager.Instance.HavePassLevel(Info.TrailQuest);
                    if (hadPass)
                    {
                        float curCD = SaveDataManager.Instance.GetTempUnlockCharacterTime(Info.key);

                        bool testState = false;
                        // The ad manager's availability check gates both the unlock button and the
                        // countdown.
                        if (GameADManager.Instance.CheckHeyzapState(true) || testState)
                        {
                            // Once the stored value reaches Info.Cooldown, the trial button shows
                            // straight away.
                            if (curCD >= Info.Cooldown)
                            {
                                if (obj_tempUnlock)
                                {
                                    obj_tempUnlock.SetActive(true);
                                }
                            }
                            else
                            {
                                if (tex_tempCDTime)
                                {
                                    // The difference is multiplied by 60 into the units that
                                    // Update lowers by 1 each second. For example, Cooldown 30 and
                                    // curCD 20 give 600 ticks.
                                    _tempTimeCount = (Info.Cooldown - curCD) * 60;
                                    string strTime = GameManager.Instance.GetTimeStr(_tempTimeCount);
                                    tex_tempCDTime.text = string.Format(_l10TempTime, strTime);
                                    tex_tempCDTime.gameObject.SetActive(true);
                                    _tempTick = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        bool testState = false;
                        if (tex_tempCDTime && (GameADManager.Instance.CheckHeyzapState(true) || testState))
                        {
                            // The trial quest key is turned into an index so its localized name
                            // can be read.
                            int questIndex = DataManager.Instance.GetId<QuestLevelInfo>(Info.TrailQuest);
                            QuestLevelInfo questInfo = DataManager.Instance.GetData<QuestLevelInfo>(questIndex);

                            string questName = L10n.Table[questInfo.QuestNameIds];
                            tex_tempCDTime.text = string.Format(_l10TempUnlock, questName);
                            tex_tempCDTime.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        else
        {
            LockObj.SetActive(false);
            UnlockObj.SetActive(true);
            UpgradeObject.SetActive(false);
            MaxLevelObject.SetActive(false);
            // Level 5 or higher counts as max. The relic2 description replaces the skill text and
            // the max-level marker shows.
            if (characterLevel >= 5)
            {
                CharacterDesText.text = L10n.Table[relic2_info.DesIds];
                ArrowObject.SetActive(false);

                MaxLevelObject.SetActive(true);
                UpgradeTextObj.SetActive(false);
                CharacterDesText2.gameObject.SetActive(false);
            }
            else
            {
                // Below max, the first line shows relic1 and the second line holds relic2 for a
                // preview.
                CharacterDesText.text = L10n.Table[relic1_info.DesIds];
                CharacterDesText2.text = L10n.Table[relic2_info.DesIds];

                // At level 4 the next level is the max, so the relic2 preview shows instead of
                // next-level stats.
                if (characterLevel >= 4)
                {
                    CharacterDesText2.gameObject.SetActive(true);
                    UpgradeTextObj.SetActive(false);
                }
                else
                {
                    CharacterDesText2.gameObject.SetActive(false);
                    UpgradeTextObj.SetActive(true);
                    // Next-level stats are computed with the same formula as above, at
                    // characterLevel + 1.
                    AtkText2.text = string.Empty + (Info.baseAtk + Info.GetLevelAddAtk(characterLevel + 1));
                    DefText2.text = string.Empty + (Info.baseDef + Info.GetLevelAddDef(characterLevel + 1));
                    MagicDefText2.text = string.Empty + (Info.baseMagicDef + Info.GetLevelAddMDef(characterLevel + 1));
                    HpText2.text = string.Empty + (Info.baseHP + Info.GetLevelAddHp(characterLevel + 1));
                    EpText2.text = string.Empty + (Info.baseEP + Info.GetLevelAddEp(characterLevel + 1));
                }

                ArrowObject.SetActive(true);
                UpgradeObject.SetActive(true);
                // With saved level 2, the cost is GetUpgradeCost(3) and the label is formatted
                // with 3 and 4.
                UpgradeCostText.text = string.Empty + Info.GetUpgradeCost(characterLevel + 1);
                LevelText.text = string.Format(L10n.Table["ids_character_ui_lv"], characterLevel + 1, characterLevel + 2);
            }
        }

        // Each selection moves the tutorial from its first step to its second. Awake turns on the
        // first step only after its own ChooseCharacter call, so the move happens on a later
        // selection.
        if (TutorialObject.activeSelf)
        {
            TutorialObject.SetActive(false);
            TutorialObject2.SetActive(true);
        }

        return false;
    }

    //切換角色
    public void SelectCharacter()
    {
        // Selecting index 0 does not mark the switch tutorial finished, while any other index
        // does.
        TutorialObject2.SetActive(false);
        if (SelectIndex > 0) SaveDataManager.Instance.AddFinishTutorial("SwitchCharacter");

        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);

        // The key is saved before the panel closes, so the town reads the new choice when it
        // updates.
        SaveDataManager.Instance.SaveSelectCharacter(Info.key);

        ClosePanel();
        GameTown.Instance.UpdateCharacter();
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }

    private void ClickTempUnlock()
    {
        // Plays the tagged ad only if the ad manager reports it available. The result arrives in
        // TempUnlockCall.
        if (GameADManager.Instance.CheckHeyzapState(true))
        {
            GameADManager.Instance.PlayHeyzapWithTag("UnlockTemp", TempUnlockCall);
        }
    }

    private void TempUnlockCall(bool success)
    {
        // On success the trial unlock is recorded and the character is selected at once. On
        // failure the panel just closes.
        if (success)
        {
            CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);

            SaveDataManager.Instance.AddTempUnlockCharacter(Info.key);

            SelectCharacter();
        }
        else
        {
            this.ClosePanel();
        }
    }

    //购买角色
    public void BuyCharacter()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        // A character with both prices set goes through the coin path here.
        if (Info.UnlockCoins > 0)
            CoinBuyCharacter();
        else
            DiamondBuyCharacter();
    }

    public void CoinBuyCharacter()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        // Opens a confirmation box showing the price. The actual purchase happens only in the
        // confirm callback.
        UIManager.Instance.OpenMessageBox(string.Empty, string.Format(L10n.Table["ids_buy_char"], Info.UnlockCoins), ConfirmCoinBuy, CancelBuy);
    }

    public void DiamondBuyCharacter()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        UIManager.Instance.OpenMessageBox(string.Empty, string.Format(L10n.Table["ids_buy_char_diamond"], Info.UnlockDiamond), ConfirmDiamondBuy, CancelBuy);
    }

    public void ConfirmCoinBuy()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        // Coins are deducted and the character unlocked only if the full price is affordable. The
        // confirm box is then closed and ChooseCharacter is raised again so the unlocked layout is
        // drawn.
        if (SaveDataManager.Instance.TotalCoins >= Info.UnlockCoins)
        {
            SaveDataManager.Instance.ChangeCoins(-Info.UnlockCoins);
            SaveDataManager.Instance.AddUnlockCharacter(Info.key);
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            GameEventDispatcher.Instance.Call(EventNames.ChooseCharacter, new EventArgs1Int(SelectIndex));
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            AnalyticeManager.SendEvent(AnalyticeEvent.sc_use_unlock_char
                , new AnalyticeEventParam(AnalyticeEvent.value, Info.UnlockCoins)
                , new AnalyticeEventParam(AnalyticeEvent.hero_id, Info.key));

            // Shows the purchase result panel and then checks the ownership achievement.
            GameObject quest_win = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
            var quest_win_panel = quest_win.GetComponent<UIQuestWinPanel>();
            quest_win_panel.InitCharacterPurchase(L10n.Table[Info.Name], Info.key);
            GameManager.Instance.CheckOwnCharAchievement();
        }
        else
        {
            // The confirm box is closed before a second box opens that offers the shop.
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
        }
    }

    public void ConfirmDiamondBuy()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        // Same flow as ConfirmCoinBuy, but with diamonds, and a shortfall offers the in-app
        // purchase panel.
        if (SaveDataManager.Instance.TotalDiamonds >= Info.UnlockDiamond)
        {
            SaveDataManager.Instance.ChangeDiamonds(-Info.UnlockDiamond);
            SaveDataManager.Instance.AddUnlockCharacter(Info.key);
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            GameEventDispatcher.Instance.Call(EventNames.ChooseCharacter, new EventArgs1Int(SelectIndex));
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_use_hero_unlock
                , new AnalyticeEventParam(AnalyticeEvent.value, Info.UnlockDiamond)
                , new AnalyticeEventParam(AnalyticeEvent.hero_id, Info.key));

            GameObject quest_win = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
            var quest_win_panel = quest_win.GetComponent<UIQuestWinPanel>();
            quest_win_panel.InitCharacterPurchase(L10n.Table[Info.Name], Info.key);
            GameManager.Instance.CheckOwnCharAchievement();
        }
        else
        {
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_diamond"], UIManager.Instance.OpenIapPanel, UIManager.Instance.CloseMessageBox);
        }
    }

    public void CancelBuy()
    {
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
    }

    //升级角色
    public void UpgradeCharacter()
    {
        CharacterInfo Info = DataManager.Instance.GetData<CharacterInfo>(SelectIndex);
        int characterLevel = SaveDataManager.Instance.GetCharacterLevel(Info.key);
        // The price is for the next level. ChooseCharacter shows the upgrade controls only below
        // level 5.
        int upgradeCost = Info.GetUpgradeCost(characterLevel + 1);
        if (SaveDataManager.Instance.TotalDiamonds >= upgradeCost)
        {
            SaveDataManager.Instance.ChangeDiamonds(-upgradeCost);
            SaveDataManager.Instance.UpgradeCharacterLevel(Info.key, characterLevel + 1);
            // Raising the event again redraws the panel at the new level.
            GameEventDispatcher.Instance.Call(EventNames.ChooseCharacter, new EventArgs1Int(SelectIndex));
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_use_hero_upg
                , new AnalyticeEventParam(AnalyticeEvent.value, upgradeCost)
                , new AnalyticeEventParam(AnalyticeEvent.hero_id, Info.key));
            
            GameObject quest_win = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
            var quest_win_panel = quest_win.GetComponent<UIQuestWinPanel>();
            quest_win_panel.InitCharacterUpgrade(L10n.Table[Info.Name], Info.key);
            GameManager.Instance.CheckMaxoutCharAchievement();
        }
        else
        {
            // No confirm box is opened on this path, so none is closed before the error box.
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_diamond"], UIManager.Instance.OpenIapPanel, UIManager.Instance.CloseMessageBox);
        }
    }

    public void ClosePanel()
    {
        this.Close();
    }

    public void ClickCheckPet()
    {
        // Closes this panel before opening the pet selection panel.
        this.Close();

        UIManager.Instance.DisplayUI(UINames.UI_SELECT_PET);
    }
}
