/*
 * Plays from the title into the town and checks the panels it opens: hero purchase and upgrades,
 * the mission entrance, endless setup with hero cooldowns, the town and level cheats, the rate
 * prompt, the credits and the package. Expected numbers are read from the game's tables through
 * Row, Int and Setting rather than written in, so most checks follow the table data. TownSave
 * seeds a save, optionally edited by an action, and several tests replay the same folder so later
 * runs build on earlier saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static GameRun;

// Heroes, missions, endless setup, cheats, rate, credits and package: the panels the town's home,
// entrances and HUD open, reached from the title as a player reaches them, through the start program.
public class TownPanelTests
{
    /// <summary>
    /// Sixty frames on the title, then Start and 30 frames for the town to load.
    /// </summary>
    const string ToTown = "frames 60\nsend GameMain StartGame\nframes 30\n";

    /// <summary>
    /// Reads an integer field from the row with the given key in a table.
    /// </summary>
    static int Int(string table, string key, string field)
    {
        return Row(table, key).GetProperty(field).GetInt32();
    }

    /// <summary>
    /// BasicSettingList keeps its values as strings, so the value is parsed to an integer.
    /// </summary>
    static int Setting(string key)
    {
        return int.Parse(Row("BasicSettingList", key).GetProperty("Value").GetString());
    }

    [Fact]
    public void HeroesAreBoughtWithCoinsOrDiamondsUpgradedWithDiamondsAndSelected()
    {
        // The save gets 100 diamonds, the amount the costs below are taken from.
        string folder = TownSave(save => ES2.Save(100, Tag(save, "TotalDiamonds")));
        int coins = Setting("BaseCoin"), diamonds = 100;
        int maidCoins = Int("CharacterList", "maid", "UnlockCoins"), knightDiamonds = Int("CharacterList", "knight", "UnlockDiamond");
        int up1 = Int("CharacterList", "maid", "UpgradeCost0"), up2 = Int("CharacterList", "maid", "UpgradeCost1");
        int up3 = Int("CharacterList", "maid", "UpgradeCost2");
        // The diamonds left after two upgrades and the knight must not cover the third upgrade, so
        // that upgrade shows "Not enough diamonds." instead of leveling the maid up.
        Assert.True(diamonds - up1 - up2 - knightDiamonds < up3);

        // Maid is bought with coins and upgraded twice, knight is bought with diamonds, and the
        // maid's third upgrade is refused before she is selected.
        string output = GameRun.Play(ToTown + "tap Home\nframes 2\n"
            + "send UIMaid(Clone) Click\nsend SelectCharacterPanel CoinBuyCharacter\nsend MessageBox ClickYes\nsend QuestWinPanel OnClick\n"
            + "send SelectCharacterPanel UpgradeCharacter\nsend QuestWinPanel OnClick\nsend SelectCharacterPanel UpgradeCharacter\nsend QuestWinPanel OnClick\n"
            + "send UIKnight(Clone) Click\nsend SelectCharacterPanel BuyCharacter\nsend MessageBox ClickYes\nsend QuestWinPanel OnClick\n"
            + "send UIMaid(Clone) Click\nsend SelectCharacterPanel UpgradeCharacter\nsend MessageBox ClickNo\n"
            + "send SelectCharacterPanel SelectCharacter\nframes 2\n", folder);

        string panel = "text UIManager/Canvas/SelectCharacterPanel/";
        InOrder(output, "scene Town", "new SelectCharacterPanel", "new UIShepherd", "new UIMaid", "new UIKnight",
                panel + "CharacterNameText: Maid, the Swift", panel + "LockObj/TwoButtons/CoinText: " + maidCoins,
                "new MessageBox", "text UIManager/Canvas/TownHud/goldText: " + (coins - maidCoins),
                "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/QuestNameText: Maid has joined you!",
                panel + "UnlockObj/UpgradeObject/UpgradeCostText: " + up2, "text UIManager/Canvas/TownHud/diamondText: " + (diamonds - up1),
                "text UIManager/Canvas/QuestWinPanel/QuestNameText: Maid leveled up!",
                "text UIManager/Canvas/TownHud/diamondText: " + (diamonds - up1 - up2),
                panel + "CharacterNameText: Knight, the Brave", panel + "LockObj/OneButton/CoinText0: " + knightDiamonds,
                "text UIManager/Canvas/TownHud/diamondText: " + (diamonds - up1 - up2 - knightDiamonds),
                "text UIManager/Canvas/QuestWinPanel/QuestNameText: Knight has joined you!",
                "new MessageBox", "text UIManager/Canvas/MessageBox/DesText: Not enough diamonds.",
                "text UIManager/Canvas/TownHud/playerAtkText: " + (Int("CharacterList", "maid", "baseAtk") + 2 * Int("CharacterList", "maid", "UpAtkInc")));
        Assert.DoesNotContain("exception", output);
        Assert.DoesNotContain("error no active object", output);

        Assert.Equal(coins - maidCoins, Saved(folder, "TotalCoins").GetInt32());
        Assert.Equal(diamonds - up1 - up2 - knightDiamonds, Saved(folder, "TotalDiamonds").GetInt32());
        Assert.Equal(new[] { "shepherd", "maid", "knight" }, JsonSerializer.Deserialize<string[]>(Saved(folder, "UnlockCharacter")));
        // Two upgrades leave the maid at level 2.
        Assert.Equal(2, Saved(folder, "CharacterLevel").GetProperty("maid").GetInt32());
        Assert.Equal("maid", Saved(folder, "CurrentSelectCharacter").GetString());

        // The ad trial: offered once the trial quest is passed and the host has a video ready; the host's "closeVideoAd
        // true" lends the hero for the next run without paying for it.
        string trial = TownSave(save => ES2.Save(new List<string> { Row("CharacterList", "maid").GetProperty("TrailQuest").GetString() }, Tag(save, "FinishQuest")));
        string tried = GameRun.Play(ToTown + "send GameADManager loadVideoAd true\ntap Home\nframes 2\nsend UIMaid(Clone) Click\n"
            + "send obj_tempUnlock OnSubmit\nframes 5\nsend GameADManager closeVideoAd true\nframes 2\n", trial);
        InOrder(tried, "new SelectCharacterPanel", panel + "CharacterNameText: Maid, the Swift", "sound close",
                "text UIManager/Canvas/TownHud/playerAtkText: " + Int("CharacterList", "maid", "baseAtk"));
        // The trial shows base attack, since the lent hero is not upgraded.
        Assert.DoesNotContain("exception", tried);
        Assert.DoesNotContain("error no active object", tried);
        Assert.Equal(new[] { "maid" }, JsonSerializer.Deserialize<string[]>(Saved(trial, "TempUnlockCharacter")));
        Assert.Equal("maid", Saved(trial, "CurrentSelectCharacter").GetString());
        // The maid stays out of the unlocked list, and coins and diamonds stay at the base values,
        // so the trial is free.
        Assert.Equal(new[] { "shepherd" }, JsonSerializer.Deserialize<string[]>(Saved(trial, "UnlockCharacter")));
        Assert.Equal(Setting("BaseCoin"), Saved(trial, "TotalCoins").GetInt32());
        Assert.Equal(Setting("BaseDiamond"), Saved(trial, "TotalDiamonds").GetInt32());
    }

    [Fact]
    public void TheEntranceListsMissionsAnItemQuestTakesItsItemsAndALevelQuestStartsTheGame()
    {
        // The item quest (the special side level, pinned to slot 1) with three loaves in stock: two are handed in.
        string folder = TownSave(save =>
        {
            // One product stack, bread, whose level counts start at 3 loaves.
            ES2.Save(1, Tag(save, "ProductItemListCount"));
            ES2.Save("bread", Tag(save, "ProductItemListName0"));
            ES2.Save(new[] { 3, 0, 0, 0 }, Tag(save, "ProductItemListLvNum0"));
        });
        JsonElement bread = Row("QuestList", "side_item_bread");
        // Expected totals after the delivery: base coins and food plus the quest's rewards.
        int coins = Setting("BaseCoin") + bread.GetProperty("RewardCoin").GetInt32();
        int food = Setting("BaseFood") + bread.GetProperty("RewardFood").GetInt32();
        string output = GameRun.Play(ToTown + "tap Entrance\nframes 2\nsend Mission1 SelectMe\nframes 2\nsend QuestPanel ClickButton\nframes 2\n"
            + "send QuestWinPanel OnClick\nframes 2\ntap Entrance\nframes 2\nsend Mission1 SelectMe\nframes 2\nsend QuestPanel ClickButton\nframes 2\n", folder);

        InOrder(output, "scene Town", "new MissionPanel", "text MissionPanel(Clone)/MissionName: Green Fields", "new QuestPanel",
                "text UIManager/Canvas/QuestPanel/QuestNameText: Hungry Neighbor", "text UIManager/Canvas/QuestPanel/Button/ButtonText: Deliver",
                "new IconImage", "text UIManager/Canvas/QuestPanel/Reward1/RewardText1: " + bread.GetProperty("RewardCoin").GetInt32(),
                "text UIManager/Canvas/QuestPanel/Reward2/RewardText2: " + bread.GetProperty("RewardFood").GetInt32(),
                "text UIManager/Canvas/TownHud/foodText: " + food, "text UIManager/Canvas/TownHud/goldText: " + coins, "new QuestWinPanel",
                "text UIManager/Canvas/QuestWinPanel/RewardText1: " + bread.GetProperty("RewardCoin").GetInt32(),
                "new MissionPanel", "new QuestPanel", "new MessageBox", "text UIManager/Canvas/MessageBox/DesText: Need Bread");
        NoException(output);
        Assert.Equal(coins, Saved(folder, "TotalCoins").GetInt32());
        Assert.Equal(food, Saved(folder, "TotalFood").GetInt32());
        // Two of the three loaves were handed in, leaving 1.
        Assert.Equal(new[] { 1, 0, 0, 0 }, JsonSerializer.Deserialize<int[]>(Saved(folder, "ProductItemListLvNum0")));
        Assert.Equal("side_item_bread", Saved(folder, "MissionKey0").GetString());
        // The other three slots are compared sorted, since their order is not checked.
        Assert.Equal(new[] { "side_dynamic_01", "side_grass_01", "side_grass_02" },
                     new[] { 1, 2, 3 }.Select(i => Saved(folder, "MissionKey" + i).GetString()).OrderBy(k => k));

        // A side quest won a moment ago waits for its refresh time; the main quest starts its level. The empty slot
        // draws the one side quest that no slot keeps.
        string waiting = TownSave(save =>
        {
            ES2.Save("side_item_bread", Tag(save, "MissionKey0"));
            ES2.Save("side_grass_01", Tag(save, "MissionKey1"));
            ES2.Save(string.Empty, Tag(save, "MissionKey2"));
            ES2.Save("side_dynamic_01", Tag(save, "MissionKey3"));
            // Slot 1 refreshes 2 hours 30 seconds from now, so its timer shows "2:0"; the empty
            // slot 2 draws the one side quest no other slot keeps.
            ES2.Save(DateTime.Now, Tag(save, "MissionRefreshTime0"));
            ES2.Save(DateTime.Now.AddHours(2).AddSeconds(30), Tag(save, "MissionRefreshTime1"));
            ES2.Save(DateTime.Now, Tag(save, "MissionRefreshTime2"));
            ES2.Save(DateTime.Now, Tag(save, "MissionRefreshTime3"));
        });
        string started = GameRun.Play(ToTown + "tap Entrance\nframes 2\nsend Mission2 SelectMe\nframes 2\nsend Mission0 SelectMe\nframes 2\n"
            + "send QuestPanel ClickButton\nframes 5\n", waiting);

        InOrder(started, "scene Town", "new MissionPanel", "text MissionPanel(Clone)/Mission2/RefreshObj/TimeText: 2:0", "new QuestPanel",
                "text UIManager/Canvas/QuestPanel/QuestNameText: Green Fields", "text UIManager/Canvas/QuestPanel/Button/ButtonText: Go",
                "new Enemy_Pig", "text UIManager/Canvas/QuestPanel/Reward1/RewardText1: " + Int("QuestList", "main01", "RewardCoin"),
                "scene Game", "text UIManager/Canvas/Hud/levelIDText: 1 / " + Row("QuestList", "main01").GetProperty("QuestTargetPara")[1].GetString(),
                "analytics quest_start value=main01");
        // Selecting the waiting slot 2 opens no quest panel; only slot 0's main quest does.
        Assert.Equal(1, started.Split("new QuestPanel").Length - 1);
        Assert.DoesNotContain("exception", started);
        Assert.DoesNotContain("error no active object", started);
        Assert.Equal("side_grass_01", Saved(waiting, "MissionKey1").GetString());
        Assert.Equal("side_grass_02", Saved(waiting, "MissionKey2").GetString());
        // Starting the level records the StartLevel and OpenMission tutorial steps.
        List<string> steps = JsonSerializer.Deserialize<List<string>>(Saved(waiting, "FinishTutorialStep"));
        Assert.Contains("StartLevel", steps);
        Assert.Contains("OpenMission", steps);
    }

    /// <summary>
    /// Builds a save action for endless mode: five main quests done, two heroes unlocked,
    /// difficulty 2 passed, and a hero cooldown table when one is given.
    /// </summary>
    static Action<string> EndlessOpen(Dictionary<string, DateTime> cooldown)
    {
        return save =>
        {
            ES2.Save(new List<string> { "main01", "main02", "main03", "main04", "main05" }, Tag(save, "FinishQuest"));
            ES2.Save(new List<string> { "shepherd", "maid" }, Tag(save, "UnlockCharacter"));
            ES2.Save(2, Tag(save, "PassEndlessDifficult"));
            if (cooldown != null) ES2.Save(cooldown, Tag(save, "HeroCDTime"));
        };
    }

    [Fact]
    public void EndlessSetupPicksDifficultyHeroAndBoughtAttributesThenStartsTheRunAndTheHeroCoolsDown()
    {
        string folder = TownSave(EndlessOpen(null));
        int coins = Setting("BaseCoin");
        // Expected cost: attack bought up to level 3, one point of HP and one of defense; magic
        // defense is added then removed.
        int price = Int("EndlessBuyAttrList", "3", "AtkPrice") + Int("EndlessBuyAttrList", "1", "HpPrice") + Int("EndlessBuyAttrList", "1", "DefPrice");
        // Difficulty starts at 3, is raised and then lowered, ending at 2; attack goes 1, 2, then
        // a step of 9 shows 3, so the count stops at 3.
        string output = GameRun.Play(ToTown + "tap Entrance2\nframes 2\nsend StartEndlessPanel ChangeDifficult 1\nsend StartEndlessPanel ChangeDifficult -1\n"
            + "send StartEndlessPanel SetupTeam\nframes 2\nsend HeroHead(Clone) OnClick\n"
            + "send EndlessChooseHeroPanel ChangeAtk 1\nsend EndlessChooseHeroPanel ChangeAtk 1\nsend EndlessChooseHeroPanel ChangeHp 1\n"
            + "send EndlessChooseHeroPanel ChangeDef 1\nsend EndlessChooseHeroPanel ChangeMagicDef 1\nsend EndlessChooseHeroPanel ChangeMagicDef -1\n"
            + "send EndlessChooseHeroPanel ChangeAtk 9\nsend EndlessChooseHeroPanel StartEndlessLevel\nframes 5\n", folder);
        DateTime started = DateTime.Now;

        string choose = "text UIManager/Canvas/EndlessChooseHeroPanel/";
        // Difficulty 3 shows a diamond reward and difficulty 2 a coin reward, each times the
        // difficulty.
        InOrder(output, "scene Town", "new StartEndlessPanel", "text StartEndlessPanel(Clone)/DifficultText: 3",
                "text StartEndlessPanel(Clone)/Reward/RewardText: " + 3 * Setting("EndlessRewardDiamond"),
                "text UIManager/Canvas/StartEndlessPanel/DifficultText: 2", "text UIManager/Canvas/StartEndlessPanel/Reward/RewardText: " + 2 * Setting("EndlessRewardCoin"),
                "new EndlessChooseHeroPanel", "new HeroHead", "new HeroHead", "text EndlessChooseHeroPanel(Clone)/CharacterNameText: Shepherd, the Wanderer",
                choose + "CharacterNameText: Maid, the Swift", choose + "Atk/AddAtkText: 2", choose + "PriceText: " + Int("EndlessBuyAttrList", "2", "AtkPrice"),
                choose + "Hp/AddHpText: " + Int("EndlessBuyAttrList", "1", "HpPoint"), choose + "MDef/AddMagicDefText: 1", choose + "MDef/AddMagicDefText: 0",
                choose + "Atk/AddAtkText: 3", choose + "PriceText: " + price, "scene Game");
        // One head for each unlocked hero, shepherd and maid.
        Assert.Equal(2, output.Split("new HeroHead").Length - 1);
        Assert.DoesNotContain("exception", output);
        Assert.Equal(coins - price, Saved(folder, "TotalCoins").GetInt32());
        DateTime ready = Saved(folder, "HeroCDTime").GetProperty("maid").GetDateTime();
        int cooldown = Int("CharacterList", "maid", "Cooldown");
        // Maid's ready time must lie within the last minute before start plus her Cooldown
        // minutes.
        Assert.InRange(ready, started.AddMinutes(cooldown - 1), started.AddMinutes(cooldown));

        // A hero still cooling down cannot start a run; another hero can.
        string cooling = TownSave(EndlessOpen(new Dictionary<string, DateTime> { { "shepherd", DateTime.Now.AddMinutes(20) } }));
        string refused = GameRun.Play(ToTown + "tap Entrance2\nframes 2\nsend StartEndlessPanel SetupTeam\nframes 2\n"
            + "send EndlessChooseHeroPanel ChangeAtk 1\nsend EndlessChooseHeroPanel StartEndlessLevel\nframes 5\n", cooling);
        // The price was shown, but the run did not start and no coins were spent.
        Assert.Contains("\n" + choose + "PriceText: " + Int("EndlessBuyAttrList", "1", "AtkPrice") + "\n", refused);
        Assert.DoesNotContain("scene Game", refused);
        Assert.Equal(coins, Saved(cooling, "TotalCoins").GetInt32());
        string other = GameRun.Play(ToTown + "tap Entrance2\nframes 2\nsend StartEndlessPanel SetupTeam\nframes 2\nsend HeroHead(Clone) OnClick\n"
            + "send EndlessChooseHeroPanel StartEndlessLevel\nframes 5\n", cooling);
        // Choosing the maid starts the run; her bought price is 0, so coins stay the same and she
        // gets a cooldown.
        InOrder(other, "new EndlessChooseHeroPanel", choose + "CharacterNameText: Maid, the Swift", "scene Game");
        Assert.Equal(coins, Saved(cooling, "TotalCoins").GetInt32());
        Assert.True(Saved(cooling, "HeroCDTime").TryGetProperty("maid", out _));

        // Before the fifth main quest the second entrance only tells so.
        string early = GameRun.Play(ToTown + "tap Entrance2\nframes 2\n", TownSave());
        InOrder(early, "scene Town", "new MessageBox", "text UIManager/Canvas/MessageBox/DesText: Finish the fifth main quest to open endless mode.");
        Assert.DoesNotContain("new StartEndlessPanel", early);
    }

    [Fact]
    public void TheTownCheatsAddResourcesAndFinishOrders()
    {
        string folder = TownSave(save =>
        {
            // One cook order for bread, due in three hours.
            ES2.Save(1, Tag(save, "CookOrderItemListCount"));
            ES2.Save("bread", Tag(save, "CookOrderItemListName0"));
            ES2.Save(0, Tag(save, "CookOrderItemListIndex0"));
            ES2.Save(DateTime.Now.AddHours(3), Tag(save, "CookOrderItemListDateTime0"));
        });
        string output = GameRun.Play(ToTown + "send TownHud OpenCheatPanel\nframes 2\nsend CheatPanel AddCoinInTown 1000\nsend CheatPanel AddWoodInTown 5\n"
            + "send CheatPanel AddMetalInTown 6\nsend CheatPanel AddSilkInTown 7\nsend CheatPanel AddFoodInTown 8\nsend CheatPanel AddGemInTown 9\n"
            + "send CheatPanel AddAllInTown\nsend CheatPanel AddDiamond\nsend CheatPanel FinishAllOrderItem\nsend CheatPanel ClosePanel\nframes 2\n"
            + "send CheatPanel AddDiamond\n", folder);
        DateTime finished = DateTime.Now;

        string hud = "text UIManager/Canvas/TownHud/";
        // Coins and each resource show the amounts added one by one; AddAllInTown then raises wood
        // by 100, so wood reads base + 105, and coins end at base + 11000.
        InOrder(output, "scene Town", "new CheatPanel", hud + "goldText: " + (Setting("BaseCoin") + 1000), hud + "woodText: " + (Setting("BaseWood") + 5),
                hud + "metalText: " + (Setting("BaseMetal") + 6), hud + "silkText: " + (Setting("BaseSilk") + 7), hud + "foodText: " + (Setting("BaseFood") + 8),
                hud + "gemText: " + (Setting("BaseGem") + 9), hud + "woodText: " + (Setting("BaseWood") + 105), hud + "goldText: " + (Setting("BaseCoin") + 11000),
                "error no active object CheatPanel");
        Assert.DoesNotContain("exception", output);
        Assert.Equal(Setting("BaseCoin") + 11000, Saved(folder, "TotalCoins").GetInt32());
        // Only the AddDiamond before the close counts: 100 diamonds.
        Assert.Equal(Setting("BaseDiamond") + 100, Saved(folder, "TotalDiamonds").GetInt32());
        Assert.Equal(Setting("BaseWood") + 105, Saved(folder, "TotalWood").GetInt32());
        // Each resource is its own amount plus 100 from AddAllInTown: metal 6 + 100, silk 7 + 100,
        // food 8 + 100.
        Assert.Equal(Setting("BaseMetal") + 106, Saved(folder, "TotalMetal").GetInt32());
        Assert.Equal(Setting("BaseSilk") + 107, Saved(folder, "TotalSilk").GetInt32());
        Assert.Equal(Setting("BaseFood") + 108, Saved(folder, "TotalFood").GetInt32());
        // FinishAllOrderItem moved the order's time to now or earlier.
        Assert.True(Saved(folder, "CookOrderItemListDateTime0").GetDateTime() <= finished);
    }

    /// <summary>From the town's entrance into the next main quest's level ("Game").</summary>
    const string ToLevel = "tap Entrance\nframes 2\nsend Mission0 SelectMe\nframes 2\nsend QuestPanel ClickButton\nframes 10\n";

    [Fact]
    public void TheLevelCheatsChangeTheHeroItemsAndLootAndWinTheLevel()
    {
        string folder = TownSave();
        // Cheats change the hero and items, go to the next level, show all and win.
        string output = GameRun.Play(ToTown + ToLevel + "send Hud OpenCheatPanel\nframes 2\nsend CheatPanel AddDiamond\nsend CheatPanel AddCoin 50\n"
            + "send CheatPanel ReduceHp\nsend CheatPanel AddAttack\nsend CheatPanel ReduceDefense\nsend CheatPanel AddKey 2\nsend CheatPanel AddAll\n"
            + "send CheatPanel AddBleedBuff\nsend CheatPanel SetCanDrag\nsend CheatPanel NextLevel\nframes 5\nsend CheatPanel ShowAll\nframes 2\n"
            + "send Hud OpenCheatPanel\nframes 2\nsend CheatPanel GameWin\nframes 5\n", folder);

        string hud = "text UIManager/Canvas/Hud/";
        int atk = Int("CharacterList", "shepherd", "baseAtk"), def = Int("CharacterList", "shepherd", "baseDef");
        int hp = Int("CharacterList", "shepherd", "baseHP");
        // The cheats take 10 HP off, add 10 attack, take 1 defense off, give 2 keys, add 10 wood
        // and 10 gems, and move to level 2 of 2.
        InOrder(output, "scene Game", "new Hud", hud + "levelIDText: 1 / " + Row("QuestList", "main01").GetProperty("QuestTargetPara")[1].GetString(),
                "new CheatPanel", hud + "DiamondText: " + (Setting("BaseDiamond") + 100), hud + "goldText: 50",
                hud + "playerHpText: " + (hp - 10) + " / " + hp, hud + "playerAtkText: " + (atk + 10), hud + "playerDefText: " + (def - 1),
                hud + "itemNumText[0]: 2", hud + "woodText: 10", hud + "gemText: 10", "sound bleed", hud + "levelIDText: 2 / 2", "new CheatPanel",
                "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/ResText[0]: 50", "text UIManager/Canvas/QuestWinPanel/ResText[1]: 10");
        Assert.DoesNotContain("exception", output);
        Assert.DoesNotContain("error no active object", output);
        JsonElement main01 = Row("QuestList", "main01");
        // Coins are base plus main01's reward plus the 50 from the cheat.
        Assert.Equal(Setting("BaseCoin") + main01.GetProperty("RewardCoin").GetInt32() + 50, Saved(folder, "TotalCoins").GetInt32());
        Assert.Equal(Setting("BaseDiamond") + 100 + main01.GetProperty("RewardDiamond").GetInt32(), Saved(folder, "TotalDiamonds").GetInt32());
        Assert.Equal(Setting("BaseWood") + main01.GetProperty("RewardWood").GetInt32() + 10, Saved(folder, "TotalWood").GetInt32());
        // Gems are the 10 from the cheat.
        Assert.Equal(Setting("BaseGem") + 10, Saved(folder, "TotalGem").GetInt32());
        Assert.Contains("main01", JsonSerializer.Deserialize<List<string>>(Saved(folder, "FinishQuest")));
    }

    [Fact]
    public void RatePromptAfterTheFourthMainQuestCreditsFromTheSettingsAndThePackageInALevel()
    {
        // Three finished main quests make main04 the next level.
        string folder = TownSave(save => ES2.Save(new List<string> { "main01", "main02", "main03" }, Tag(save, "FinishQuest")));
        // Two keys from the cheats are listed in the package, described and thrown away; the game is left mid-level.
        string output = GameRun.Play(ToTown + ToLevel + "send Hud OpenCheatPanel\nframes 2\nsend CheatPanel AddKey 2\nsend CheatPanel ClosePanel\n"
            + "send Hud OpenPackagePanel\nframes 2\nsend PackagePanel SelectProp 0\nsend PackagePanel ThrowAwayProp\n"
            + "send PackagePanel ClosePanel\nframes 2\nsend PackagePanel ClosePanel\nquit\n", folder);
        InOrder(output, "scene Game", "analytics quest_start value=main04", "new PackagePanel", "text UIManager/Canvas/PackagePanel/Item0/numText: 2",
                "text UIManager/Canvas/PackagePanel/PropDesText: Des: key    Count: 2", "log [Debug] Use Prop: key 2",
                "error no active object PackagePanel");
        Assert.DoesNotContain("exception", output);
        // Throwing the keys away empties the in-game item list.
        Assert.Equal(0, Saved(folder, "InGamPropListCount").GetInt32());

        // The town resumes the kept run, which is won.
        output = GameRun.Play(ToTown + "send MessageBox ClickYes\nframes 10\nsend Hud OpenCheatPanel\nframes 2\nsend CheatPanel GameWin\nframes 5\n"
            + "send QuestWinPanel OnClick\nframes 40\nsend RatePanel GiveStar 3\nsend RatePanel RateUs\nframes 2\nsend RatePanel RateUs\n"
            + "send TownHud OpenSettingPanel\nframes 2\nsend SettingPanel OpenUI CreditsPanel\nseconds 30\nsend CreditsPanel ClosePanel\nframes 2\n"
            + "send CreditsPanel ClosePanel\n", folder);

        InOrder(output, "scene Game", "new QuestWinPanel", "analytics quest_success value=main04", "scene Town", "new TownHud", "new RatePanel",
                "sound close", "error no active object RatePanel", "new SettingPanel", "new CreditsPanel", "sound close",
                "error no active object CreditsPanel");
        // The rate prompt appears once; the second RateUs finds it closed.
        Assert.Equal(1, output.Split("new RatePanel").Length - 1);
        Assert.DoesNotContain("exception", output);
        JsonElement main04 = Row("QuestList", "main04");
        // Coins and diamonds are base plus main04's reward.
        Assert.Equal(Setting("BaseCoin") + main04.GetProperty("RewardCoin").GetInt32(), Saved(folder, "TotalCoins").GetInt32());
        Assert.Equal(Setting("BaseDiamond") + main04.GetProperty("RewardDiamond").GetInt32(), Saved(folder, "TotalDiamonds").GetInt32());

        // Back in town once more: the prompt was shown once and does not come again.
        string again = GameRun.Play(ToTown + "frames 10\n", folder);
        InOrder(again, "scene Town", "new TownHud");
        Assert.DoesNotContain("new RatePanel", again);
    }
}
