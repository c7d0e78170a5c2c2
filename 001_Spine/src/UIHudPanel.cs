/*
 * Drives the in-level HUD: level progress, player stats and buff arrows, resources, the consumable
 * slots, equipment slots and the player and pet relic buttons. Awake subscribes its public bool
 * handlers to GameEventDispatcher events and OnDestroy removes the same eight subscriptions, so
 * refreshes arrive as dispatched events rather than being polled. Start fills the first view, and
 * Update polls every frame for the low-HP pulse, button greying, the Escape pause and iPhone X
 * layout. Item slots are tracked in parallel arrays written by UpdatePropPanel and read back
 * through _selectProp by ClickProp, UseProp and ThrowAwayProp. Relic buttons for player and pet
 * both go through SetPetReliceCommon, which either readies a targeted attack (hiding the HUD and
 * showing the cancel button) or runs the relic's action directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Inspector arrays are read by fixed index: ItemButton needs at least 14 entries, AtkChange and
/// DefChange two, DefChange1 and DefChange2 four, and equipImage four.
/// </summary>
public class UIHudPanel : UIPanel
{
    // 关卡进度ID
    public Text levelIDText;
    public GameObject[] CharacterHead;

    // 玩家资源
    public Text woodText;
    public Text metalText;
    public Text silkText;
    public Text foodText;
    public Text gemText;
    public Text goldText;
    public Text DiamondText;
    // 玩家Hp
    public Text playerHpText;
    public Text playerEpText;
    public Text playerAtkText;
    public Text playerDefText;
    public Text playerMagicDefText; // 玩家法术防御
    public Slider hpSlider;
    public Slider epSlider;
    public GameObject[] AtkChange;
    public GameObject[] DefChange;
    public GameObject[] DefChange1; // 移动状态下的增益减益效果
    public GameObject[] DefChange2; // 不移动状态下的增益减益效果
    public GameObject HpUp;
    public GameObject HpDown;

    // 玩家背包物品
    public GameObject[] ItemButton;
    /// <summary>
    /// Slot-by-star grid of the star1, star2 and star3 children of each item button, filled once in
    /// Awake so later refreshes avoid Transform.Find.
    /// </summary>
    private GameObject[,] _itemStar;
    /// <summary>
    /// Name of the prop shown in each slot, or "" for an empty slot; ClickProp treats "" as nothing
    /// to use.
    /// </summary>
    private string[] _itemName = new string[14];
    /// <summary>
    /// Star level per slot, taken from the research recipe star when the slot is filled and passed
    /// on when the prop is used or thrown away.
    /// </summary>
    private int[] _itemLv = new int[14];
    public Text[] itemNumText;
    public Image[] itemImage;

    // 玩家装备
    public Text[] equipText;
    public Image[] equipImage;
    public Image[] equipBg;

    public GameObject PropPanel;
    public GameObject CancelButton;

    // 泰拉
    public GameObject RelicButton;
    private Image _relicButtonImage;
    /// <summary>
    /// EP needed by the player relic; stays 0 when the player has no relic, so Update then always
    /// leaves the button white.
    /// </summary>
    private int _relicCost;
    public Image relicImage;
    public GameObject PetRelicButton;
    private Image _petRelicButtonImage;
    /// <summary>
    /// EP needed by the pet relic, compared in Update against the player's EP rather than any pet
    /// value.
    /// </summary>
    private int _petRelicCost;
    public RawImage petRelicImage;

    // 暂停按钮
    public GameObject PauseButton;

    // 制造按钮
    public GameObject CraftButton;

    // 教程
    public GameObject TutorialSkill;
    public GameObject TutorialCraft;
    public GameObject TutorialProp;

    // 玩家血量显示框
    public GameObject PlayerDataObj;

    // 装备区域
    public GameObject EquipPanel;

    // 头像
    private Image _headImage;
    public Image EffectImage;

    public Image CraftImage;

    // 记录使用的物品
    private int _selectProp;
    /// <summary>
    /// Saved by UseProp together with _useItemStar so CancelElementalAtk can give the same prop
    /// back if the targeted attack is cancelled.
    /// </summary>
    private string _usedItemName;
    private int _useItemStar;

    /// <summary>
    /// Alpha step applied once per frame, not scaled by frame time; its sign flips at 0 and 1 to
    /// make the red overlay pulse.
    /// </summary>
    private float _colorSpeed = 0.03f;

    /// <summary>
    /// Subscriptions happen here rather than in Start, so events dispatched before Start already
    /// reach this panel.
    /// </summary>
    void Awake()
    {
        GameEventDispatcher.Instance.Register(EventNames.EnterLevel, OnEnterLevel, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdatePlayerHud, UpdatePlayerHud, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdatePropPanel, UpdatePropPanel, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdatEquipPanel, UpdateEquip, 200);
        GameEventDispatcher.Instance.Register(EventNames.HideHud, HideHud, 200);
        GameEventDispatcher.Instance.Register(EventNames.ShowSkillTutorial, ShowSkillTutorial, 200);
        GameEventDispatcher.Instance.Register(EventNames.ShowCraftTutorial, ShowCraftTutorial, 200);
        GameEventDispatcher.Instance.Register(EventNames.ShowPropTutorial, ShowPropTutorial, 200);
        // Fixed at 14 slots; the loops over GamePackageCapacity stay inside these arrays only
        // while the capacity is at most 14.
        _itemStar = new GameObject[14, 3];
        for (int i = 0; i < 14; i++)
        {
            _itemStar[i, 0] = ItemButton[i].transform.Find("star1").gameObject;
            _itemStar[i, 1] = ItemButton[i].transform.Find("star2").gameObject;
            _itemStar[i, 2] = ItemButton[i].transform.Find("star3").gameObject;
        }

        // 左上角头像
        int tmpID = DataManager.Instance.GetId<CharacterInfo>(GameManager.IsEndlessLevel ? GameManager.EndlessChooseHero :
            SaveDataManager.Instance.CurrentSelectCharacter);
        // The portrait follows the endless-mode hero in endless levels and the saved selected
        // character otherwise.
        CharacterInfo data = DataManager.Instance.GetData<CharacterInfo>(tmpID);
        // Only the head whose GameObject name equals the character's key stays active, and its
        // Image becomes _headImage for Update.
        for (int i = 0; i < CharacterHead.Length; i++)
        {
            CharacterHead[i].SetActive(CharacterHead[i].name == data.key);
            if (CharacterHead[i].name == data.key)
            {
                _headImage = CharacterHead[i].GetComponent<Image>();
            }
        }
        //背景
        if (UIManager.Instance.IsIPhoneX)
        {
            // On iPhone X the red overlay gets a fixed 2436 by 1125 size.
            EffectImage.rectTransform.sizeDelta = new Vector2(2436, 1125f);
        }
        else
        {
            // Integer arithmetic, evaluated left to right: on a 2340 by 1080 screen the height is
            // 1920 * 1080 / 2340 = 886, truncated from 886.15; on a 1920 by 1080 screen it is
            // 1080.
            EffectImage.rectTransform.sizeDelta = new Vector2(1920, 1920 * Screen.height / Screen.width);
        }

        if (UIManager.Instance.IsIPhoneX)
        {
            PauseButton.transform.localScale = new Vector3(2.5f,2f,2f);
        }
    }

    /// <summary>
    /// Each Unregister mirrors a Register in Awake; adding an event in one place without the other
    /// leaves a handler pointing at a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.EnterLevel, OnEnterLevel);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdatePlayerHud, UpdatePlayerHud);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdatePropPanel, UpdatePropPanel);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdatEquipPanel, UpdateEquip);
        GameEventDispatcher.Instance.Unregister(EventNames.HideHud, HideHud);
        GameEventDispatcher.Instance.Unregister(EventNames.ShowSkillTutorial, ShowSkillTutorial);
        GameEventDispatcher.Instance.Unregister(EventNames.ShowCraftTutorial, ShowCraftTutorial);
        GameEventDispatcher.Instance.Unregister(EventNames.ShowPropTutorial, ShowPropTutorial);
    }

    // Use this for initialization
    void Start()
    {
        // 更新关卡进度ID
        if (GameManager.IsTutorialLevel)
        {
            // Tutorial levels always show a total of 2. The same three-way label logic is repeated
            // in OnEnterLevel, so both copies must change together.
            levelIDText.text = "" + ((LevelManager.Instance.GetCurrentLevel() + 1) + " / " + 2);
        }
        else if (GameManager.IsEndlessLevel)
        {
            // The numbers are added before the string joins in, so level index 4 shows "5 / N",
            // not "41 / N".
            levelIDText.text = "" + (LevelManager.Instance.GetCurrentLevel() + 1 + " / " +
                DataManager.Instance.EndlessListCount);
        }
        else
        {
            // Quest label is relative to the quest's start: current level 10 with QuestLevel 9
            // gives 10 - 9 + 2 = 3, and dynamic levels then subtract GetDynamicStartLevel.
            int ID = LevelManager.Instance.GetCurrentLevel() - GameManager.CurrentQuestLevelInfo.QuestLevel + 2;
            if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel())
            {
                ID -= (SaveDataManager.Instance.GetDynamicStartLevel());
            }
            levelIDText.text = "" + (ID + " / " + GameManager.CurrentQuestLevelInfo.QuestPassLevel());
        }

        // 更新物品栏
        for (int i = 0; i < SaveDataManager.Instance.GamePackageCapacity; i++)
        {
            // Slots up to GamePackageCapacity are shown empty; the UpdatePropPanel call right
            // after fills the ones that hold props.
            ItemButton[i].gameObject.SetActive(true);
            itemNumText[i].text = "";
            itemImage[i].gameObject.SetActive(false);
            _itemName[i] = "";
            _itemLv[i] = 0;
        }

        // 更新道具栏
        UpdatePropPanel(new EventArgs());
        // 更新装备栏
        UpdateEquip(new EventArgs());
        // 更新泰拉栏
        _relicButtonImage = RelicButton.GetComponent<Image>();
        // An empty Relic string means no relic, so the button is hidden; otherwise its icon comes
        // from the loaded asset bundle and its EP cost from RelicsInfo.
        if (LevelManager.Instance.GetPlayer().Relic == "")
        {
            RelicButton.SetActive(false);
        }
        else
        {
            int tmpID = DataManager.Instance.GetId<RelicsInfo>(LevelManager.Instance.GetPlayer().Relic);
            // The player relic uses a Sprite found by the RelicsInfo iconName, while the pet relic
            // below loads a Texture2D from the pet controller's RelicIcon into a RawImage.
            Sprite tmpIcon = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(DataManager.Instance.GetData<RelicsInfo>(tmpID).iconName);
            relicImage.sprite = tmpIcon;
            _relicCost = DataManager.Instance.GetData<RelicsInfo>(tmpID).EpCost;
        }
        // 宠物泰拉更新
        if (PetRelicButton != null)
        {
            // The pet button may be unassigned in the scene, hence the null check; its Image is
            // cached even when the button ends up hidden.
            _petRelicButtonImage = PetRelicButton.GetComponent<Image>();
            if (LevelManager.Instance.GetPetController() != null)
            {
                if (LevelManager.Instance.GetPetController().Relic == "")
                {
                    PetRelicButton.SetActive(false);
                }
                else
                {
                    int tmpID = DataManager.Instance.GetId<RelicsInfo>(LevelManager.Instance.GetPetController().Relic);
                    Texture2D tmpIcon = GameManager.myLoadedAssetBundle.LoadAsset<Texture2D>(LevelManager.Instance.GetPetController().RelicIcon);
                    petRelicImage.texture = tmpIcon;
                    _petRelicCost = DataManager.Instance.GetData<RelicsInfo>(tmpID).EpCost;
                    PetRelicButton.SetActive(true);
                }
            }
            else
            {
                PetRelicButton.SetActive(false);
            }
            // 新手教程关卡宠物泰拉隐藏
            if (GameManager.IsTutorialLevel)
            {
                // Applied after the pet checks so tutorial levels hide the pet relic whatever the
                // pet setup is.
                PetRelicButton.SetActive(false);
            }
        }

        // 新手教程关卡
        if (GameManager.IsTutorialLevel)
        {
            // This runs after UpdatePropPanel, which may have switched RelicButton on, so tutorial
            // levels end up with it hidden; ShowSkillTutorial and ShowCraftTutorial switch relic
            // and craft back on later.
            PauseButton.SetActive(false);
            CraftButton.SetActive(false);
            RelicButton.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 血量低于20%，红色特效闪烁
        Player tmpPlayer = LevelManager.Instance.GetPlayer();
        // Pulses when HP is at or below a fifth of GetMaxHp, e.g. max 100 pulses at 20 or less.
        if (tmpPlayer.ActorHP <= (tmpPlayer.GetMaxHp()) / 5)
        {
            EffectImage.gameObject.SetActive(true);
            float tmpAlpha = EffectImage.color.a;
            // At step 0.03 an alpha of 0.99 goes to 1.02, is clamped to 1 and the step becomes
            // -0.03, so the overlay fades back down on the next frames.
            tmpAlpha += _colorSpeed;
            if (tmpAlpha > 1.0f)
            {
                tmpAlpha = 1.0f;
                _colorSpeed *= -1;
            }
            else if (tmpAlpha < 0.0f)
            {
                tmpAlpha = 0.0f;
                _colorSpeed *= -1;
            }
            // Only the alpha changes here; the overlay is always pure red.
            EffectImage.color = new Color(1.0f, 0, 0, tmpAlpha);
        }
        else
        {
            // The portrait is reset to white whenever HP is above the threshold.
            _headImage.color = Color.white;
            EffectImage.gameObject.SetActive(false);
        }
        // EP不足时按钮变灰
        if (LevelManager.Instance.GetPlayer().ActorEP < _relicCost)
        {
            // The button stays clickable while grey; SetPetReliceCommon checks EP again and opens
            // the relics panel when it is short.
            _relicButtonImage.color = Color.gray;
        }
        else
        {
            _relicButtonImage.color = Color.white;
        }
        // 宠物泰拉EP不足时按钮变灰
        if (LevelManager.Instance.GetPetController() != null)
        {
            // Pet greying runs only while a pet controller exists, since _petRelicButtonImage is
            // set only when PetRelicButton is assigned.
            if (LevelManager.Instance.GetPlayer().ActorEP < _petRelicCost)
            {
                _petRelicButtonImage.color = Color.gray;
            }
            else
            {
                _petRelicButtonImage.color = Color.white;
            }
        }
        // 制造按钮
        if (LevelManager.Instance.CanCraftItem())
        {
            // Only the icon tint follows CanCraftItem; the craft button itself stays active.
            CraftImage.color = Color.white;
        }
        else
        {
            CraftImage.color = Color.gray;
        }
        // ESC退出
        if (Input.GetKeyDown(KeyCode.Escape) && UIManager.Instance.GetCurUICount() == 0)
        {
            // 新手教程关卡ESC键无功能
            if (!GameManager.IsTutorialLevel)
            {
                // Escape pauses only when UIManager.GetCurUICount() is 0, and never in a tutorial
                // level.
                PauseGame();
            }
        }

        // The layout is applied every frame, so it follows the device when it rotates between
        // LandscapeRight and the other orientation.
        if (UIManager.Instance.IsIPhoneX)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                //将界面下移
                PlayerDataObj.transform.localPosition = new Vector3(60, -95, 0);
                // In LandscapeRight the prop panel, cancel button and prop tutorial sit 100 units
                // further right than in the other branch, and the stats box moves to (60, -95).
                EquipPanel.transform.localPosition = new Vector3(100, 1080, 0);

                PropPanel.transform.localPosition = new Vector3(2436, 512.5f, 0);
                CancelButton.transform.localPosition = new Vector3(2300, 845f, 0);

                if (TutorialProp.activeSelf)
                {
                    TutorialProp.transform.localPosition = new Vector3(2223, 909f, 0);
                }
            }
            else
            {

                // Values for every orientation other than LandscapeRight; keep both branches in
                // step when moving HUD parts.
                PlayerDataObj.transform.localPosition = new Vector3(0f, -75, 0);
                EquipPanel.transform.localPosition = new Vector3(0f, 1120, 0);

                PropPanel.transform.localPosition = new Vector3(2336f, 512.5f, 0);
                CancelButton.transform.localPosition = new Vector3(2200f, 845f, 0);


                if (TutorialProp.activeSelf)
                {
                    TutorialProp.transform.localPosition = new Vector3(2123f, 909f, 0);
                }
            }
        }
    }

    // 显示技能教程
    public bool ShowSkillTutorial(EventArgs args)
    {
        // Relic button is hidden at Start on tutorial levels and shown again here with its
        // tutorial.
        RelicButton.SetActive(true);
        TutorialSkill.SetActive(true);
        return false;
    }

    // 显示制作教程
    public bool ShowCraftTutorial(EventArgs args)
    {
        CraftButton.SetActive(true);
        TutorialCraft.SetActive(true);
        return false;
    }

    // 显示物品使用教程
    public bool ShowPropTutorial(EventArgs args)
    {
        // The prop tutorial shows only until "UseProp" is recorded as finished; ClickProp hides it
        // again.
        if (!SaveDataManager.Instance.HaveFinishTutorial("UseProp"))
        {
            TutorialProp.SetActive(true);
        }
        return false;
    }

    /* 隐藏血条 */
    public bool HideHud(EventArgs args)
    {
        // Switches the HUD into targeting mode: props and relics are hidden and only CancelButton
        // is left, which UpdatePropPanel reverses. PetRelicButton is used here without the null
        // check Start has.
        PropPanel.SetActive(false);
        RelicButton.SetActive(false);
        PetRelicButton.SetActive(false);
        // CancelButton is the one way back while a targeted prop or relic attack is pending; it
        // leads to CancelElementalAtk.
        CancelButton.SetActive(true);
        return false;
    }
    /* 更新关卡 */
    public bool OnEnterLevel(EventArgs args)
    {
        // 布局刷新
        if (GameManager.IsTutorialLevel)
        {
            // Same label rules as Start, run again each time a new level is entered.
            levelIDText.text = "" + ((LevelManager.Instance.GetCurrentLevel() + 1) + " / " + 2);
        }
        else if (GameManager.IsEndlessLevel)
        {
            levelIDText.text = "" + (LevelManager.Instance.GetCurrentLevel() + 1 + " / " +
                DataManager.Instance.EndlessListCount);
        }
        else
        {
            // Quest offset and dynamic start are applied in the same order as in Start.
            int ID = LevelManager.Instance.GetCurrentLevel() - GameManager.CurrentQuestLevelInfo.QuestLevel + 2;
            if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel())
            {
                ID -= (SaveDataManager.Instance.GetDynamicStartLevel());
            }
            levelIDText.text = "" + (ID + " / " + GameManager.CurrentQuestLevelInfo.QuestPassLevel());
        }
        return false;
    }
    /* 更新玩家生命值 */
    public bool UpdatePlayerHud(EventArgs args)
    {
        // Refreshes every stat, resource and buff marker in one pass on each UpdatePlayerHud
        // event.
        Player tmpPlayer = LevelManager.Instance.GetPlayer();
        playerHpText.text = tmpPlayer.ActorHP + " / " + tmpPlayer.GetMaxHp();
        playerEpText.text = tmpPlayer.ActorEP + " / " + tmpPlayer.ActorMaxEp;
        // Multiplying by 1.0f makes the division floating point: 30 HP of 120 gives 0.25 rather
        // than 0.
        hpSlider.value = (tmpPlayer.ActorHP * 1.0f) / tmpPlayer.GetMaxHp();
        epSlider.value = (tmpPlayer.ActorEP * 1.0f) / tmpPlayer.ActorMaxEp;
        playerAtkText.text = "" + tmpPlayer.GetPlayerAttack();
        playerDefText.text = "" + tmpPlayer.GetPlayerDefine();
        playerMagicDefText.text = "" + tmpPlayer.ActorMagicDefense;
        woodText.text = "" + LevelManager.Instance.GetLevelWood();
        metalText.text = "" + LevelManager.Instance.GetLevelMetal();
        silkText.text = "" + LevelManager.Instance.GetLevelSilk();
        foodText.text = "" + LevelManager.Instance.GetLevelFood();
        gemText.text = "" + LevelManager.Instance.GetLevelGem();
        goldText.text = "" + LevelManager.Instance.GetLevelCoin();
        DiamondText.text = "" + SaveDataManager.Instance.TotalDiamonds;

        // All markers are cleared first so a buff that has ended leaves no stale arrow.
        AtkChange[0].SetActive(false);
        AtkChange[1].SetActive(false);
        DefChange[0].SetActive(false);
        DefChange[1].SetActive(false);
        // DefChange2 is indexed with DefChange1's length, so it must be at least as long.
        for (int i = 0; i < DefChange1.Length; i++)
        {
            DefChange1[i].SetActive(false);
            DefChange2[i].SetActive(false);
        }

        // AtkChange[0] marks a positive attack buff and AtkChange[1] a negative one; zero shows
        // neither.
        if (CombatBuffManager.Instance.GetAtkBuff() > 0.0f)
        {
            AtkChange[0].SetActive(true);
        }
        else if (CombatBuffManager.Instance.GetAtkBuff() < 0.0f)
        {
            AtkChange[1].SetActive(true);
        }

        // Records whether a base defence marker is shown, so the elemental marker below goes into
        // DefChange2 when it is and DefChange1 when it is not.
        bool baseChange = false;
        if (CombatBuffManager.Instance.GetDefBuff() > 0.0f)
        {
            DefChange[0].SetActive(true);
            baseChange = true;
        }
        else if (CombatBuffManager.Instance.GetDefBuff() < 0.0f)
        {
            DefChange[1].SetActive(true);
            baseChange = true;
        }

        // Only the first positive element in the order Earth, Fire, Water, Wind gets a marker, at
        // index 0 to 3; a later element with a buff is not shown.
        if (CombatBuffManager.Instance.GetEleDefBuff("Earth") > 0)
        {
            if (baseChange)
            {
                DefChange2[0].SetActive(true);
            }
            else
            {
                DefChange1[0].SetActive(true);
            }
        }
        else if (CombatBuffManager.Instance.GetEleDefBuff("Fire") > 0)
        {
            if (baseChange)
            {
                DefChange2[1].SetActive(true);
            }
            else
            {
                DefChange1[1].SetActive(true);
            }
        }
        else if (CombatBuffManager.Instance.GetEleDefBuff("Water") > 0)
        {
            if (baseChange)
            {
                DefChange2[2].SetActive(true);
            }
            else
            {
                DefChange1[2].SetActive(true);
            }
        }
        else if (CombatBuffManager.Instance.GetEleDefBuff("Wind") > 0)
        {
            if (baseChange)
            {
                DefChange2[3].SetActive(true);
            }
            else
            {
                DefChange1[3].SetActive(true);
            }
        }

        // Both arrows are cleared, then at most one is set from the comparison below.
        HpDown.SetActive(false);
        HpUp.SetActive(false);
        // A GetMaxHp below the ActorMaxHp value shows HpDown, one above it shows HpUp, and equal
        // values show neither.
        if (LevelManager.Instance.GetPlayer().ActorMaxHp > LevelManager.Instance.GetPlayer().GetMaxHp())
        {
            HpDown.SetActive(true);
        }
        else if (LevelManager.Instance.GetPlayer().ActorMaxHp < LevelManager.Instance.GetPlayer().GetMaxHp())
        {
            HpUp.SetActive(true);
        }
        return false;
    }
    /* 打开制造界面 */
    public void OpenCraftPanel()
    {
        // Opening the craft panel also dismisses the craft tutorial shown by ShowCraftTutorial.
        TutorialCraft.SetActive(false);
        UIManager.Instance.DisplayUI(UINames.UI_CRAFT_PANEL);
    }
    /* 打开背包界面 */
    public void OpenPackagePanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_PACKAGE_PANEL);
    }
    /* 随时中断游戏 */
    public void PauseGame()
    {
        // Labels are pulled from L10n by key, and the callbacks are passed in the same order as
        // the ids_quit and ids_wait labels.
        UIManager.Instance.OpenMessageBox(
            "" + L10n.Table["ids_quit_title"],
            "" + L10n.Table["ids_quit_des"],
            "" + L10n.Table["ids_quit"],
            "" + L10n.Table["ids_wait"],
            QuitQuest,
            BackToGame
        );
    }
    /* 继续游戏 */
    public void BackToGame()
    {
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
    }
    /* 退出任务 */
    public void QuitQuest()
    {
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
        // The message box is closed before GameOver runs.
        LevelManager.Instance.GameOver();
    }
    /* 重来游戏 */
    public void ResetGame()
    {
        // Same close-then-act order as QuitQuest, but restarts through LevelManager.ResetGame.
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
        LevelManager.Instance.ResetGame();
    }
    /* 使用道具 */
    public void ClickProp(int index)
    {
        // Any prop click dismisses the prop tutorial, even on an empty slot.
        TutorialProp.SetActive(false);

        // Slots cleared by Start or UpdatePropPanel hold "", so clicking them does nothing.
        if (_itemName[index] != "")
        {
            // Stored before the panel opens because UseProp and ThrowAwayProp only run later, as
            // its callbacks.
            _selectProp = index;
            int tmpID = DataManager.Instance.GetId<ItemInfo>(_itemName[index]);
            ItemInfo tmpPropInfo = DataManager.Instance.GetData<ItemInfo>(tmpID);
            // The panel gets the localized name and description, whether a use action exists, and
            // the two callbacks.
            GameObject obj = UIManager.Instance.DisplayUI(UINames.UI_USEPROP_PANEL);
            UIUsePropPanel panel = obj.GetComponent<UIUsePropPanel>();
            panel.Init(L10n.Table[tmpPropInfo.ItemName],
                L10n.Table[tmpPropInfo.ItemDes],
                LevelPropsManager.Instance.HaveUseAction(_itemName[index]),
                UseProp,
                ThrowAwayProp);
        }
    }

    public void ClickWeaponEquip()
    {
        if (LevelEquipManager.Instance.WeaponEquip != null)
        {
        }
    }
    public void ClickShieldEquip()
    {
        if (LevelEquipManager.Instance.ShieldEquip != null)
        {
        }
    }
    public void ClickArmorEquip()
    {
        if (LevelEquipManager.Instance.ArmorEquip != null)
        {
        }
    }
    public void ClickToolsEquip()
    {
        if (LevelEquipManager.Instance.ToolsEquip != null)
        {
        }
    }

    /* 使用道具 */
    public void UseProp()
    {
        // Without a registered use action the click is only logged and nothing is used.
        if (LevelPropsManager.Instance.HaveUseAction(_itemName[_selectProp]))
        {
            // Name and star are saved before DoUseAction so CancelElementalAtk can return this
            // exact prop if the use turns into a targeted attack that gets cancelled.
            _usedItemName = _itemName[_selectProp];
            _useItemStar = _itemLv[_selectProp];
            LevelPropsManager.Instance.DoUseAction(_itemName[_selectProp], _itemLv[_selectProp]);
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            // When the action leaves the level in elemental-attack mode, the HUD switches to
            // targeting mode through a direct call, not through the dispatcher.
            if (LevelManager.Instance.IsElementalAtk)
            {
                HideHud(new EventArgs());
            }
        }
        else
        {
            Log.Error("Can not find action: " + _itemName[_selectProp]);
        }
    }
    // 抛弃道具
    public void ThrowAwayProp()
    {
        // Acts on the slot recorded by ClickProp, passing a count of 1 and that slot's star level.
        LevelPropsManager.Instance.UseProp(_itemName[_selectProp], 1, _itemLv[_selectProp]);
    }

    /* 设置指定物品 */
    public void SetItem(int index, string name)
    {
        // Icons are read from Resources under "Icon/" plus the icon name.
        Sprite tmpIcon = Resources.Load<Sprite>("Icon/" + name);
        itemImage[index].sprite = tmpIcon;
        // The image is sized to the sprite's own pixel rect, so icons show at native size rather
        // than stretched to the slot.
        itemImage[index].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tmpIcon.rect.width, tmpIcon.rect.height);
    }
    /* 更新道具 */
    public bool UpdatePropPanel(EventArgs args)
    {
        // idx is the next free slot; one prop can fill several slots when its count goes past
        // maxStack.
        int idx = 0;
        // Slots follow the order of GetPropList.
        List<ProductItem> tmpList = LevelPropsManager.Instance.GetPropList();
        for (int i = 0; i < tmpList.Count; i++)
        {
            string tmpName = tmpList[i].name;
            int tmpID = DataManager.Instance.GetId<ItemInfo>(tmpName);
            ItemInfo tmpPropInfo = DataManager.Instance.GetData<ItemInfo>(tmpID);
            int count = LevelPropsManager.Instance.GetPropCount(tmpName);
            // Ceiling division: count 7 with maxStack 3 gives (7 + 2) / 3 = 3 slots; count 6 gives
            // 2; count 0 gives none.
            int splitCount = (count + tmpPropInfo.maxStack - 1) / tmpPropInfo.maxStack;
            for (int j = 0; j < splitCount; j++)
            {
                // Stacks past capacity are skipped and never shown.
                if (idx >= SaveDataManager.Instance.GamePackageCapacity)
                {
                    continue;
                }
                _itemName[idx] = tmpName;
                itemImage[idx].gameObject.SetActive(true);
                // All stacks of one prop share its research recipe star, shown as 1 to 3
                // cumulative star icons.
                int star= SaveDataManager.Instance.GetResearchRecipeStar(tmpPropInfo.key);
                _itemLv[idx] = star;
                _itemStar[idx, 2].SetActive(star >= 3);
                _itemStar[idx, 1].SetActive(star >= 2);
                _itemStar[idx, 0].SetActive(star >= 1);
                SetItem(idx, tmpPropInfo.iconName);
                // For maxStack 1 each slot is a single unit and the count text stays blank.
                if (tmpPropInfo.maxStack > 1)
                {
                    // 多组堆叠
                    if (count > tmpPropInfo.maxStack)
                    {
                        // Full stacks show maxStack and reduce count: 7 with maxStack 3 shows 3, 3
                        // and then 1; 6 shows 3 and 3, since 3 is not greater than 3.
                        itemNumText[idx].text = "" + tmpPropInfo.maxStack;
                        count -= tmpPropInfo.maxStack;
                    }
                    else // 不足堆叠
                    {
                        itemNumText[idx].text = "" + count;
                    }
                }
                else
                {
                    itemNumText[idx].text = "";
                }
                idx++;
            }
        }

        // Slots after the last filled one are reset, so props used up since the last refresh
        // disappear.
        for (int i = idx; i < SaveDataManager.Instance.GamePackageCapacity; i++)
        {
            _itemName[i] = "";
            _itemLv[i] = 0;
            itemNumText[i].text = "";
            itemImage[i].gameObject.SetActive(false);
            _itemStar[i, 2].SetActive(false);
            _itemStar[i, 1].SetActive(false);
            _itemStar[i, 0].SetActive(false);
        }

        // Also undoes HideHud: the prop panel comes back and the cancel button goes away.
        PropPanel.SetActive(true);
        CancelButton.SetActive(false);
        // Relic buttons come back only if the relic string is set and "UseSkill" is finished, the
        // flag ShowRelicsPanel records.
        if (LevelManager.Instance.GetPlayer().Relic != ""
            && SaveDataManager.Instance.HaveFinishTutorial("UseSkill"))
        {
            RelicButton.SetActive(true);
        }
        if (LevelManager.Instance.GetPetController() != null
            && LevelManager.Instance.GetPetController().Relic != ""
            && SaveDataManager.Instance.HaveFinishTutorial("UseSkill"))
        {
            PetRelicButton.SetActive(true);
        }
        return false;
    }
    /* 更新装备 */
    public bool UpdateEquip(EventArgs args)
    {
        // All slots are reset to background-only before the current equipment is drawn, so removed
        // gear leaves no icon; equipBg must be at least as long as equipImage.
        for (int i = 0; i < equipText.Length; i++)
        {
            equipText[i].text = "";
        }
        for (int i = 0; i < equipImage.Length; i++)
        {
            equipImage[i].gameObject.SetActive(false);
            equipBg[i].gameObject.SetActive(true);
        }
        // Fixed slots: 0 weapon, 1 shield, 2 armor, 3 tools, each showing its icon at native size
        // and its durability as text.
        if (LevelEquipManager.Instance.WeaponEquip != null)
        {
            equipImage[0].gameObject.SetActive(true);
            equipBg[0].gameObject.SetActive(false);
            Sprite tmpIcon = Resources.Load<Sprite>("Icon/" + LevelEquipManager.Instance.WeaponEquip.iconName);
            equipImage[0].sprite = tmpIcon;
            equipImage[0].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tmpIcon.rect.width, tmpIcon.rect.height);
            equipText[0].text = "" + LevelEquipManager.Instance.WeaponEquip.Durability;
        }
        if (LevelEquipManager.Instance.ShieldEquip != null)
        {
            equipImage[1].gameObject.SetActive(true);
            equipBg[1].gameObject.SetActive(false);
            Sprite tmpIcon = Resources.Load<Sprite>("Icon/" + LevelEquipManager.Instance.ShieldEquip.iconName);
            equipImage[1].sprite = tmpIcon;
            equipImage[1].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tmpIcon.rect.width, tmpIcon.rect.height);
            equipText[1].text = "" + LevelEquipManager.Instance.ShieldEquip.Durability;
        }
        if (LevelEquipManager.Instance.ArmorEquip != null)
        {
            equipImage[2].gameObject.SetActive(true);
            equipBg[2].gameObject.SetActive(false);
            Sprite tmpIcon = Resources.Load<Sprite>("Icon/" + LevelEquipManager.Instance.ArmorEquip.iconName);
            equipImage[2].sprite = tmpIcon;
            equipImage[2].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tmpIcon.rect.width, tmpIcon.rect.height);
            equipText[2].text = "" + LevelEquipManager.Instance.ArmorEquip.Durability;
        }
        if (LevelEquipManager.Instance.ToolsEquip != null)
        {
            equipImage[3].gameObject.SetActive(true);
            equipBg[3].gameObject.SetActive(false);
            Sprite tmpIcon = Resources.Load<Sprite>("Icon/" + LevelEquipManager.Instance.ToolsEquip.iconName);
            equipImage[3].sprite = tmpIcon;
            equipImage[3].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tmpIcon.rect.width, tmpIcon.rect.height);
            equipText[3].text = "" + LevelEquipManager.Instance.ToolsEquip.Durability;
        }
        return false;
    }
    /* 取消元素攻击 */
    public void CancelElementalAtk()
    {
        // Clears the pet's skill flag, set in SetPetReliceCommon, so a cancelled pet relic attack
        // is not left marked as in use.
        if (LevelManager.Instance.GetPetController() != null)
        {
            LevelManager.Instance.GetPetController().juseUseSkill = false;
        }
        // Invoke looks the method up by name string after 0.05 seconds, so renaming
        // ElementalAtkFinish on LevelManager breaks this call without a compile error.
        LevelManager.Instance.Invoke("ElementalAtkFinish", 0.05f);
        // A cancelled prop attack returns one unit of the prop saved in UseProp with its star; a
        // cancelled relic attack returns nothing.
        if (!LevelManager.Instance.IsRelicAtk)
        {
            LevelPropsManager.Instance.AddProp(_usedItemName, 1, _useItemStar, true);
        }
    }
    /* 打开作弊器界面 */
    public void OpenCheatPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_CHEAT_PANEL);
    }

    // 打开泰拉角色遗物界面
    public void ShowRelicsPanel()
    {
        // Clicking the player relic clears its tutorial and records "UseSkill", which
        // UpdatePropPanel needs before showing relic buttons again.
        TutorialSkill.SetActive(false);
        SaveDataManager.Instance.AddFinishTutorial("UseSkill");
        SetPetReliceCommon(LevelManager.Instance.GetPlayer().Relic, false);
    }

    // 打开泰拉角色遗物界面
    public void ShowPetRelicsPanel()
    {
        // Relies on a pet controller existing, which holds while the pet button is shown because
        // Start and UpdatePropPanel show it only when one exists.
        SetPetReliceCommon(LevelManager.Instance.GetPetController().Relic, true);
    }

    /// <summary>
    /// Shared by both relic buttons; petUse only chooses whether the pet's flag and animation are
    /// involved, since EP is always checked against the player.
    /// </summary>
    private void SetPetReliceCommon(string reliceID, bool petUse)
    {
        // The relic string is turned into a RelicsInfo record, whose EpCost, Function,
        // FunctionPara and needTarget drive the rest.
        int tmpID = DataManager.Instance.GetId<RelicsInfo>(reliceID);
        RelicsInfo tmpInfo = DataManager.Instance.GetData<RelicsInfo>(tmpID);
        //EP满足条件下释放泰拉尔技能
        if (LevelManager.Instance.GetPlayer().ActorEP >= tmpInfo.EpCost)
        {
            // Packaging relics are checked against capacity before any EP is spent or action is
            // run.
            int tmpMax = SaveDataManager.Instance.GamePackageCapacity;
            bool noSpace = false;
            // 噬魂
            if (tmpInfo.Function == "GetItemFromGroup" && LevelPropsManager.Instance.GetPackageOccupy() + int.Parse(tmpInfo.FunctionPara[1]) > tmpMax)
            {
                // For GetItemFromGroup FunctionPara[1] is the number of items it adds: occupancy
                // 12 plus 3 exceeds capacity 14, so it stops.
                noSpace = true;
            }
            // 炼金术
            if (tmpInfo.Function == "GetItemFromRecipe" && LevelPropsManager.Instance.GetPackageOccupy() + int.Parse(tmpInfo.FunctionPara[0]) > tmpMax)
            {
                // For GetItemFromRecipe the item count is FunctionPara[0] instead.
                noSpace = true;
            }
            // When the pack would overflow, only an inventory-full box is shown and the relic does
            // nothing.
            if (noSpace)
            {
                UIManager.Instance.OpenMessageBox("", L10n.Table["ids_inventory_full"]);
                return;
            }
            // Targeted relics do not change EP here; they hand EpCost to ElementalAtkReady and
            // then dispatch HideHud to enter targeting mode. Untargeted ones take the EP with
            // ChangeEP first and then run the action at once.
            if (tmpInfo.needTarget)
            {
                // 批宠物使用技能标记
                if (petUse)
                {
                    // Marks the pet as the skill user; CancelElementalAtk clears this flag.
                    LevelManager.Instance.GetPetController().juseUseSkill = true;
                }

                // Each branch reads FunctionPara in its own layout before calling
                // ElementalAtkReady.
                int tmpDamage = 0;
                // 本劫
                if (tmpInfo.Function == "AtkChangeEnemy")
                {
                    // Floats are parsed with InvariantCulture so values such as "1.5" read the
                    // same under locales that use a decimal comma.
                    float tmpDuration = float.Parse(tmpInfo.FunctionPara[0], CultureInfo.InvariantCulture);
                    tmpDamage = int.Parse(tmpInfo.FunctionPara[1]);
                    LevelManager.Instance.ElementalAtkReady(
                        tmpInfo.Function,
                        tmpDamage,
                        true,
                        tmpInfo.EpCost,
                        tmpDuration,
                        0);
                }
                else if (tmpInfo.Function == "LeechAndCurseAtk")
                {
                    // Layout here: [0] and [1] give the damage range, [2] a rate, [3] a turn
                    // count.
                    float tmpRate = float.Parse(tmpInfo.FunctionPara[2], CultureInfo.InvariantCulture);
                    int tmpTurn = int.Parse(tmpInfo.FunctionPara[3]);
                    // Integer Random.Range excludes its maximum, so the + 1 makes the range
                    // inclusive: "5" and "8" yield 5 to 8.
                    tmpDamage = UnityEngine.Random.Range(int.Parse(tmpInfo.FunctionPara[0]), int.Parse(tmpInfo.FunctionPara[1]) + 1);
                    LevelManager.Instance.ElementalAtkReady(
                        tmpInfo.Function,
                        tmpDamage,
                        true,
                        tmpInfo.EpCost,
                        tmpRate,
                        tmpTurn);
                }
                else if (tmpInfo.Function == "AttackWithPet")
                {
                    // Damage scales with the pet's AddAtk, falling back to 1 when there is no pet
                    // controller.
                    float tmpMin = float.Parse(tmpInfo.FunctionPara[0], CultureInfo.InvariantCulture);
                    float tmpMaxRate = float.Parse(tmpInfo.FunctionPara[1], CultureInfo.InvariantCulture);
                    int tmpPetAtk = 1;
                    if (LevelManager.Instance.GetPetController() != null)
                    {
                        tmpPetAtk = LevelManager.Instance.GetPetController().AddAtk;
                    }
                    // Float Random.Range; AddAtk 40 with a roll of 1.25 gives 50, and the cast
                    // truncates any fraction.
                    float tmpRandomRate = UnityEngine.Random.Range(tmpMin, tmpMaxRate);
                    tmpDamage = (int)(tmpPetAtk * tmpRandomRate);
                    LevelManager.Instance.ElementalAtkReady(
                        tmpInfo.Function,
                        tmpDamage,
                        true,
                        tmpInfo.EpCost,
                        0,
                        0);
                }
                else
                {
                    // Other targeted functions take an inclusive integer damage range from
                    // FunctionPara[0] and [1].
                    tmpDamage = UnityEngine.Random.Range(int.Parse(tmpInfo.FunctionPara[0]), int.Parse(tmpInfo.FunctionPara[1]) + 1);
                    // 大部分伤害只传伤害值
                    LevelManager.Instance.ElementalAtkReady(
                        tmpInfo.Function,
                        tmpDamage,
                        true,
                        tmpInfo.EpCost,
                        0,
                        0);
                }
                // 隐藏血条下面的部分，取消元素攻击
                GameEventDispatcher.Instance.Call(EventNames.HideHud, new EventArgs());
            }
            else
            {
                // 泰拉玩家管理
                LevelManager.Instance.GetPlayer().ChangeEP(-tmpInfo.EpCost);
                // Untargeted relics run through levelActionManager with the raw FunctionPara
                // strings, and a pet user also plays its skill animation.
                levelActionManager.Instance.DoAction(tmpInfo.Function, tmpInfo.FunctionPara);
                if (petUse)
                {
                    LevelManager.Instance.GetPetController().PlaySkillAnimation();
                }
            }
        }
        else
        {
            // With too little EP nothing is used; the relics panel opens for this relic instead.
            Log.Debug("Not have enough EP!");
            GameObject obj = UIManager.Instance.DisplayUI(UINames.UI_RELICS_PANEL);
            UIRelicsPanel panel = obj.GetComponent<UIRelicsPanel>();
            panel.Init(reliceID);
        }
    }

    /* 打开道具商店界面 */
    public void OpenIAPPanel()
    {
        UIManager.Instance.DisplayUI(UINames.UI_IAP_PANEL);
    }
}
