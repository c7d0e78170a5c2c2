/*
 * Runs the hero selection screen for an endless level. It lists a UIHeroHead for each unlocked
 * character and shows the stats of the hero picked through the UpdateChosseHero event. The four
 * Change methods clamp a purchased attribute level between zero and EndlessBuyAttrListCount.
 * UpdateEnchantment turns those levels into a total coin price and into GameManager's static
 * endless bonuses. Each frame the panel checks the chosen hero's wait time to swap the start
 * button for a warning, and StartEndlessLevel spends the price, records the run in save data and
 * loads the Game scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIEndlessChooseHeroPanel : UIPanel
{
    public Text CharacterNameText;
    public Text CharacterDesText;
    public Text AtkText;
    public Text DefText;
    public Text MagicDefText;
    public Text HpText;

    public Text AddAtkText;
    public Text AddDefText;
    public Text AddMagicDefText;
    public Text AddHpText;
    public Text PriceText;
    public Transform ScrollGridTransform;

    public GameObject StartButton;
    public GameObject WarningText;

    public GameObject AtkAddButton;
    public GameObject AtkMinusButton;
    public GameObject DefAddButton;
    public GameObject DefMinusButton;
    public GameObject HpAddButton;
    public GameObject HpMinusButton;
    public GameObject MDefAddButton;
    public GameObject MDefMinusButton;

    /// <summary>
    /// CharacterInfo data index of the hero whose stats are shown.
    /// </summary>
    private int _currentHero;
    /// <summary>
    /// Purchased levels per attribute, each kept from 0 to EndlessBuyAttrListCount; level n takes
    /// its price from table row n - 1.
    /// </summary>
    private int _currentAddAtk;
    private int _currentAddDef;
    private int _currentAddHp;
    private int _currentAddMDef;
    /// <summary>
    /// Sum of the four attribute prices, recomputed by UpdateEnchantment.
    /// </summary>
    private int _currentPrice;

    /// <summary>
    /// Set once a run starts, which stops Update from toggling the start button.
    /// </summary>
    private bool _startGame;

    private List<UIHeroHead> HeroList = new List<UIHeroHead>();

    private void Awake()
    {
        GameEventDispatcher.Instance.Register(EventNames.UpdateChosseHero, UpdateChosseHero, 200);

        _currentHero = 0;
        _currentAddAtk = 0;
        _currentAddDef = 0;
        _currentAddHp = 0;
        _currentAddMDef = 0;
        _currentPrice = 0;
        _startGame = false;

        // Draws prices and button tints for the zeroed levels, which also resets GameManager's
        // endless bonuses to zero.
        UpdateEnchantment();

        // Heads are created only for characters the save data has unlocked, each given its data
        // index and key.
        for (int i = 0; i < DataManager.Instance.CharacterListCount; i++)
        {
            CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(i);
            if (!SaveDataManager.Instance.HaveUnlockCharacter(info.key)) continue;

            UnityEngine.Object _object = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("HeroHead");
            GameObject _head = Instantiate(_object) as GameObject;
            _head.transform.SetParent(ScrollGridTransform);

            UIHeroHead head = _head.GetComponent<UIHeroHead>();
            head.Init(i, info.key);
            HeroList.Add(head);
        }

        // Beyond six heads the grid widens by 170 for each extra pair, using integer division. For
        // example, 9 heads give (9 - 6 + 1) / 2 * 170 = 340, and 8 heads give 3 / 2 * 170 = 170.
        if (HeroList.Count > 6)
        {
            ScrollGridTransform.GetComponent<RectTransform>().sizeDelta = new Vector2((HeroList.Count - 6 + 1) / 2 * 170, 300);
        }

        // Selects the first listed hero, which sets GameManager.EndlessChooseHero and fills the
        // stats through UpdateChosseHero.
        HeroList[0].OnClick();
    }

    private void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateChosseHero, UpdateChosseHero);
    }

    /// <summary>
    /// Handles a head's click: it clears every selection mark, then shows the name, skill text and
    /// stats for the character at data index args.Int(0). The clicked head shows its own mark after
    /// this returns.
    /// </summary>
    public bool UpdateChosseHero(EventArgs args)
    {
        for (int i = 0; i < HeroList.Count; i++)
        {
            HeroList[i].HideSelectedImage();
        }

        _currentHero = args.Int(0);
        CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(_currentHero);

        int level = SaveDataManager.Instance.GetCharacterLevel(info.key);

        CharacterNameText.text = L10n.Table[info.Name] + ", " + L10n.Table[info.Title];
        CharacterDesText.text = L10n.Table[info.SkillDes];
        // Each stat is the base value plus the bonus for the character level stored in save data.
        AtkText.text = "" + (info.baseAtk + info.GetLevelAddAtk(level));
        DefText.text = "" + (info.baseDef + info.GetLevelAddDef(level));
        MagicDefText.text = "" + (info.baseMagicDef + info.GetLevelAddMDef(level));
        HpText.text = "" + (info.baseHP + info.GetLevelAddHp(level));

        return false;
    }

    /// <summary>
    /// Polls the wait time of GameManager.EndlessChooseHero every frame. While that time is still
    /// in the future, the start button is hidden and the warning is shown.
    /// </summary>
    private void Update()
    {
        if (_startGame) return;

        DateTime waitDate = SaveDataManager.Instance.GetHeroWaitTime(GameManager.EndlessChooseHero);
        if (waitDate > DateTime.Now)
        {
            StartButton.SetActive(false);
            WarningText.SetActive(true);
        }
        else
        {
            StartButton.SetActive(true);
            WarningText.SetActive(false);
        }
    }

    public void ClosePanel()
    {
        Close();
    }

    #region Enchantment Change

    /// <summary>
    /// Adds num (negative to lower) and clamps the result to 0 through EndlessBuyAttrListCount. For
    /// example, with a count of 5, level 4 plus 3 becomes 5. The three methods below do the same
    /// for their own attributes.
    /// </summary>
    public void ChangeAtk(int num)
    {
        _currentAddAtk += num;
        if (_currentAddAtk < 0) _currentAddAtk = 0;
        if (_currentAddAtk > DataManager.Instance.EndlessBuyAttrListCount) _currentAddAtk = DataManager.Instance.EndlessBuyAttrListCount;

        UpdateEnchantment();
    }

    public void ChangeDef(int num)
    {
        _currentAddDef += num;
        if (_currentAddDef < 0) _currentAddDef = 0;
        if (_currentAddDef > DataManager.Instance.EndlessBuyAttrListCount) _currentAddDef = DataManager.Instance.EndlessBuyAttrListCount;

        UpdateEnchantment();
    }

    public void ChangeHp(int num)
    {
        _currentAddHp += num;
        if (_currentAddHp < 0) _currentAddHp = 0;
        if (_currentAddHp > DataManager.Instance.EndlessBuyAttrListCount) _currentAddHp = DataManager.Instance.EndlessBuyAttrListCount;

        UpdateEnchantment();
    }

    public void ChangeMagicDef(int num)
    {
        _currentAddMDef += num;
        if (_currentAddMDef < 0) _currentAddMDef = 0;
        if (_currentAddMDef > DataManager.Instance.EndlessBuyAttrListCount) _currentAddMDef = DataManager.Instance.EndlessBuyAttrListCount;

        UpdateEnchantment();
    }

    /// <summary>
    /// Recomputes the price and bonuses from the four levels. Level n costs the matching price
    /// field of EndlessBuyAttrInfo row n - 1, and the four prices are summed. For example, attack 2
    /// and defence 1 cost row 1's AtkPrice plus row 0's DefPrice.
    /// </summary>
    public void UpdateEnchantment()
    {
        

        AddAtkText.text = "" + _currentAddAtk;
        AddDefText.text = "" + _currentAddDef;
        AddMagicDefText.text = "" + _currentAddMDef;

        // Hp is the one attribute whose bonus comes from the table. Its text and
        // GameManager.EndlessAddHp default to 0 and take HpPoint of row n - 1 once a level is
        // bought. Attack, defence and magic defence pass the level count itself.
        AddHpText.text = "0";

        GameManager.EndlessAddHp = 0;

        _currentPrice = 0;
        if (_currentAddAtk > 0)
        {
            EndlessBuyAttrInfo atkInfo = DataManager.Instance.GetData<EndlessBuyAttrInfo>(_currentAddAtk - 1);
            _currentPrice += atkInfo.AtkPrice;
        }
        if (_currentAddDef > 0)
        {
            EndlessBuyAttrInfo defInfo = DataManager.Instance.GetData<EndlessBuyAttrInfo>(_currentAddDef - 1);
            _currentPrice += defInfo.DefPrice;
        }
        if (_currentAddHp > 0)
        {
            EndlessBuyAttrInfo hpInfo = DataManager.Instance.GetData<EndlessBuyAttrInfo>(_currentAddHp - 1);
            _currentPrice += hpInfo.HpPrice;

            AddHpText.text = "" + hpInfo.HpPoint;
            GameManager.EndlessAddHp = hpInfo.HpPoint;
        }
        if (_currentAddMDef > 0)
        {
            EndlessBuyAttrInfo mDefInfo = DataManager.Instance.GetData<EndlessBuyAttrInfo>(_currentAddMDef - 1);
            _currentPrice += mDefInfo.MDefPrice;
        }

        GameManager.EndlessAddAtk = _currentAddAtk;
        GameManager.EndlessAddDef = _currentAddDef;
        GameManager.EndlessAddMDef = _currentAddMDef;

        PriceText.text = "" + _currentPrice;

        // Minus buttons dim at level 0 and plus buttons dim at the maximum; the dimming is only a
        // colour, and the clamping in the Change methods keeps the bounds.
        Color disableColor = new Color(0.6f, 0.6f, 0.6f);

        AtkMinusButton.GetComponent<Image>().color = (_currentAddAtk != 0) ? Color.white : disableColor;
        AtkAddButton.GetComponent<Image>().color = (_currentAddAtk != DataManager.Instance.EndlessBuyAttrListCount) ? Color.white : disableColor;

        DefMinusButton.GetComponent<Image>().color = (_currentAddDef != 0) ? Color.white : disableColor;
        DefAddButton.GetComponent<Image>().color = (_currentAddDef != DataManager.Instance.EndlessBuyAttrListCount) ? Color.white : disableColor;

        MDefMinusButton.GetComponent<Image>().color = (_currentAddMDef != 0) ? Color.white : disableColor;
        MDefAddButton.GetComponent<Image>().color = (_currentAddMDef != DataManager.Instance.EndlessBuyAttrListCount) ? Color.white : disableColor;

        HpMinusButton.GetComponent<Image>().color = (_currentAddHp != 0) ? Color.white : disableColor;
        HpAddButton.GetComponent<Image>().color = (_currentAddHp != DataManager.Instance.EndlessBuyAttrListCount) ? Color.white : disableColor;
    }

    #endregion

    public void StartEndlessLevel()
    {
        // Refuses to start while the chosen hero is still waiting, repeating the check Update uses
        // for the button.
        DateTime waitDate = SaveDataManager.Instance.GetHeroWaitTime(GameManager.EndlessChooseHero);
        if (waitDate > DateTime.Now)
        {
            return;
        }

        // With enough coins, the price is spent and the hero key and its CharacterInfo Cooldown go
        // to save data. The endless flags are then set and the Game scene loads, while _startGame
        // stops Update from touching the buttons.
        if (SaveDataManager.Instance.TotalCoins >= _currentPrice)
        {
            _startGame = true;
            SaveDataManager.Instance.ChangeCoins(-_currentPrice);

            int index = DataManager.Instance.GetId<CharacterInfo>(GameManager.EndlessChooseHero);
            CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(index);
            SaveDataManager.Instance.StartEndlessLevel(GameManager.EndlessChooseHero, info.Cooldown);

            GameManager.IsEndlessLevel = true;
            GameManager.IsTutorialLevel = false;
            SceneManager.LoadScene("Game");
        }
        else
        {
            // Otherwise a message box offers the shop, with CloseMessageBox as the second
            // callback.
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"],
                    UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
        }
    }
}
