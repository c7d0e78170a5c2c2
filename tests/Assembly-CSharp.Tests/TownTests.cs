/*
 * End-to-end tests of the town. Each test builds a save folder with TutorialsDoneSave, optionally
 * writing extra ES2 tags into it, and runs GameRun.Play with a text script of frame waits, sends
 * and taps. The test then checks the returned output log and the values left in the save. Output
 * lines such as "new X", "text path: value" and "log ..." are matched in sequence with InOrder or
 * singly with Assert.Contains, and NoException checks every run. Every script starts with
 * EnterTown, so the town scene exists before any interaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// The town, reached from the title (GameMain.StartGame) with tutorial "InGameLevel" finished.
public class TownTests
{
    /// <summary>
    /// Waits 40 frames on the title, triggers GameMain.StartGame, then waits 30 more frames so the
    /// town and its HUD are built before later commands run.
    /// </summary>
    const string EnterTown = "frames 40\nsend GameMain StartGame\nframes 30\n";


    /// <summary>
    /// Collects, in output order, every value the HUD's gold text was set to. Multiline lets ^ and
    /// $ match each log line, and the optional minus sign keeps a negative balance parseable. An
    /// output with no such lines gives an empty list, which tests compare by count.
    /// </summary>
    static List<int> Gold(string output)
    {
        List<int> values = new List<int>();
        foreach (Match m in Regex.Matches(output, @"^text UIManager/Canvas/TownHud/goldText: (-?\d+)$", RegexOptions.Multiline))
            values.Add(int.Parse(m.Groups[1].Value));
        return values;
    }

    /// <summary>
    /// Covers what entering the town shows from the save: resources, lock labels, the research
    /// timer, the resume prompt, the hero announcement and the remote announcement.
    /// </summary>
    [Fact]
    public void TownShowsTheSavedResourcesAndBuildingLevelsAndOffersToResumeARun()
    {
        // IsInGame marks a run in progress so the resume prompt appears. The blacksmith research
        // ends two hours and five minutes from now, which the timer bubble must show as 2h.
        string save = TutorialsDoneSave(f =>
        {
            ES2.Save(1234, Tag(f, "TotalCoins"));
            ES2.Save(77, Tag(f, "TotalWood"));
            ES2.Save(new List<string> { "main01" }, Tag(f, "FinishQuest"));
            ES2.Save(new Dictionary<string, int> { { "Atk1", 2 } }, Tag(f, "TownBuildingLevel"));
            ES2.Save(true, Tag(f, "IsInGame"));
            ES2.Save("axe", Tag(f, "BlackSmithCurrentResearch"));
            ES2.Save(DateTime.Now.AddHours(2).AddMinutes(5), Tag(f, "BlackSmithResearchEndTime"));
        });

        // ClickNo declines the resume prompt, and the test later expects IsInGame cleared in the
        // save. Tapping Atk1 then opens its upgrade panel, which shows 300 for the saved level 2.
        string output = GameRun.Play(EnterTown + "seconds 0.2\nsend MessageBox ClickNo\ntap Atk1/Building\nframes 2\n", save);

        InOrder(output, "scene Town", "new GameTown", "music home", "new TownHud",
                "text UIManager/Canvas/TownHud/woodText: 77", "text UIManager/Canvas/TownHud/goldText: 1234",
                "new MessageBox", "text UIManager/Canvas/MessageBox/TitleText: Continue",
                "text UIManager/Canvas/MessageBox/DesText: Resume your last adventure?",
                "new UpgradeBuildingPanel", "text UIManager/Canvas/UpgradeBuildingPanel/NameText: Attack Tower 1",
                "text UIManager/Canvas/UpgradeBuildingPanel/CoinText: 300");
        // Atk2 carries a lock label naming quest main02, while Atk1, with main01 finished and a
        // saved level, shows none.
        Assert.Contains("text GameTown(Clone)/Fg/Atk2/Building/LockText: main02", output);
        Assert.Contains("text GameTown(Clone)/Fg/Blacksmith/TimeText: 2h", output);   // the research timer bubble
        Assert.DoesNotContain("Atk1/Building/LockText", output);
        NoException(output);
        Assert.False(Load<bool>(save, "IsInGame"));

        // With no run to resume, a newly unlocked hero is announced once.
        string hero = TutorialsDoneSave(f => ES2.Save(new List<string> { "shepherd", "maid" }, Tag(f, "UnlockCharacter")));
        // Of the two unlocked heroes only maid is announced. The announcement records maid in
        // ReminderUnlockCharacter, which is why a second entry with the same save shows no
        // QuestWinPanel.
        string first = GameRun.Play(EnterTown, hero);
        InOrder(first, "new TownHud", "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/QuestNameText: Maid has joined you!");
        NoException(first);
        Assert.Equal(new List<string> { "maid" }, Load<List<string>>(hero, "ReminderUnlockCharacter"));
        Assert.DoesNotContain("new QuestWinPanel", GameRun.Play(EnterTown, hero));

        // The remote settings turn the announcement on: shown once, then not again within ShowAnnouncementCD hours.
        string news = TutorialsDoneSave(null), remote = Path.Combine(news, "remote.json");
        // The remote file turns the announcement on with English text. The second run reuses both
        // the save and the file, so it must find the cooldown still running and show no
        // MessageBox.
        File.WriteAllText(remote, "{\"IsShowAnnouncement\": true, \"AnnouncementDes_en\": \"New heroes this week!\"}");
        string shown = GameRun.Play(EnterTown, news, 0, "--remote", remote);
        InOrder(shown, "new TownHud", "new MessageBox", "text UIManager/Canvas/MessageBox/TitleText: Announcement",
                "text UIManager/Canvas/MessageBox/DesText: New heroes this week!");
        Assert.DoesNotContain("new MessageBox", GameRun.Play(EnterTown, news, 0, "--remote", remote));
    }

    /// <summary>
    /// Three buildings with due bonuses are collected through three different paths, each paying a
    /// level-1 table amount.
    /// </summary>
    [Fact]
    public void DueBuildingBonusesPayTheTablesCoinsAndRestartTheirTimers()
    {
        // One hour in the past, so all three building bonuses are already due when the town loads.
        DateTime due = DateTime.Now.AddHours(-1);
        string save = TutorialsDoneSave(f =>
        {
            ES2.Save(new List<string> { "main01" }, Tag(f, "FinishQuest"));
            ES2.Save(new Dictionary<string, int> { { "Atk1", 1 }, { "Def1", 1 }, { "Hp1", 1 } }, Tag(f, "TownBuildingLevel"));
            ES2.Save(new Dictionary<string, DateTime> { { "Atk1", due }, { "Def1", due }, { "Hp1", due } }, Tag(f, "BuildingBonusTime"));
        });

        // The coin bubble (BuildingBonus), a tap on the building (TownActor), then the HUD's collect-all for the rest.
        string output = GameRun.Play(EnterTown + "tap Atk1/Bonus\nframes 2\nsend QuestWinPanel OnClick\ntap Def1/Building\nframes 2\n" +
                                     "send TownHud/ButtonGrid/BuildCoinButton OnSubmit\nsend CollectAllCoinAd ClickGetCoin\nframes 2\n", save);

        NoException(output);
        // The bubble tap shows a QuestWinPanel and the building tap an Effect_Interact.
        // Collect-all passes through CollectAllCoinAd before its own QuestWinPanel.
        InOrder(output, "new QuestWinPanel", "new Effect_Interact", "new CollectAllCoinAd", "new QuestWinPanel");
        List<int> gold = Gold(output);
        // Four gold texts: the starting 500 and one per collected building. Each step is 20 or 40
        // because the bonus is drawn from those table entries, for example 500, 540, 560, 580.
        Assert.Equal(4, gold.Count);
        Assert.Equal(500, gold[0]);
        for (int i = 1; i < gold.Count; i++)
            Assert.Contains(gold[i] - gold[i - 1], new[] { 20, 40 });   // Lv1Bonus "coin,20,3;coin,40,1"
        // The last HUD value must match the saved total, so every payment shown is also stored.
        Assert.Equal(gold[3], Load<int>(save, "TotalCoins"));
        // Every collected building's timer restarts about an hour ahead. The 55-minute bound
        // leaves room for the time the run itself takes.
        foreach (DateTime next in Load<Dictionary<string, DateTime>>(save, "BuildingBonusTime").Values)
            Assert.True(next > DateTime.Now.AddMinutes(55));             // BonusInterval 60 minutes
    }

    /// <summary>
    /// Building new structures and upgrading an existing one each deduct the table cost and write
    /// the new level.
    /// </summary>
    [Fact]
    public void BuildingAndUpgradingPayTheTablesCostAndSaveTheLevel()
    {
        string save = TutorialsDoneSave(f =>
        {
            ES2.Save(new List<string> { "InGameLevel" }, Tag(f, "FinishTutorialStep"));
            ES2.Save(1000, Tag(f, "TotalCoins"));
            ES2.Save(new List<string> { "main01" }, Tag(f, "FinishQuest"));
            ES2.Save(new Dictionary<string, int> { { "Atk1", 1 } }, Tag(f, "TownBuildingLevel"));
        });

        // Three purchases happen in one run: a new Workshop (Craft), Atk1 from level 1 to 2, and a
        // new Shrine. Each is confirmed with OnButtonClick and its result panel dismissed before
        // the next tap.
        string output = GameRun.Play(EnterTown +
            "tap Craft/Building\nframes 2\nsend UpgradeBuildingPanel OnButtonClick\nsend QuestWinPanel OnClick\n" +
            "tap Atk1/Building\nframes 2\nsend UpgradeBuildingPanel OnButtonClick\nsend QuestWinPanel OnClick\n" +
            "tap Shrine/Building\nframes 2\nsend UpgradeBuildingPanel OnButtonClick\nsend QuestWinPanel OnClick\nframes 2\n", save);

        NoException(output);
        // The trace is 1000 - 100 = 900 after the Workshop. The Atk1 panel then shows 200, and
        // paying it leaves 700. The Shrine's 100 leaves 600.
        InOrder(output, "text UIManager/Canvas/UpgradeBuildingPanel/NameText: Workshop", "text UIManager/Canvas/TownHud/goldText: 900",
                "text UIManager/Canvas/UpgradeBuildingPanel/CoinText: 200", "text UIManager/Canvas/TownHud/goldText: 700",
                "text UIManager/Canvas/UpgradeBuildingPanel/NameText: Shrine", "text UIManager/Canvas/TownHud/goldText: 600");
        Assert.Equal(600, Load<int>(save, "TotalCoins"));   // Craft Lv1Cost 100, Atk1 Lv2Cost 200, shrine row "0" 100
        Dictionary<string, int> levels = Load<Dictionary<string, int>>(save, "TownBuildingLevel");
        Assert.Equal(1, levels["Craft"]);
        Assert.Equal(2, levels["Atk1"]);
        Assert.Equal(1, levels["Shrine"]);
        // Building records the UnlockBuilding tutorial step alongside the InGameLevel step already
        // saved.
        Assert.Contains("UnlockBuilding", Load<List<string>>(save, "FinishTutorialStep"));
        // Upgrading Atk1 also restarts its bonus timer about an hour ahead.
        Assert.True(Load<Dictionary<string, DateTime>>(save, "BuildingBonusTime")["Atk1"] > DateTime.Now.AddMinutes(55));
    }

    /// <summary>
    /// The workshop's recipe panel spends coins both on raising a learned recipe's star and on
    /// unlocking a new recipe.
    /// </summary>
    [Fact]
    public void RecipesUpgradeAndUnlockForTheirCoinCost()
    {
        string save = TutorialsDoneSave(f => ES2.Save(new Dictionary<string, int> { { "Craft", 1 } }, Tag(f, "TownBuildingLevel")));

        // The workshop opens the recipe list with bread selected; the newest button is the next recipe to unlock (sword).
        string output = GameRun.Play(EnterTown + "tap Craft/Building\nframes 2\nsend RecipePanel OnButtonClick\nsend QuestWinPanel OnClick\n" +
                                     "send RecipePanel/ScrollGridTransform/CraftButton(Clone) OnClick\nsend RecipePanel OnButtonClick\nframes 2\n", save);

        NoException(output);
        // The first OnButtonClick acts on the preselected bread. The CraftButton click switches
        // the panel to sword before the second OnButtonClick.
        InOrder(output, "new RecipePanel", "text RecipePanel(Clone)/RecipeTitleText: Bread", "text RecipePanel(Clone)/PriceText: 50",
                "text UIManager/Canvas/TownHud/goldText: 450", "text UIManager/Canvas/RecipePanel/RecipeTitleText: Sword",
                "text UIManager/Canvas/TownHud/goldText: 350");
        Assert.Equal(350, Load<int>(save, "TotalCoins"));   // bread Lv1CoinCost 50, sword Lv0CoinCost 100
        // Bread's upgrade is stored in LearnedRecipeStar, while the newly unlocked sword is added
        // to LearnedRecipe. The two buy paths therefore write different tags.
        Assert.Equal(1, Load<Dictionary<string, int>>(save, "LearnedRecipeStar")["bread"]);
        Assert.Equal(new List<string> { "sword" }, Load<List<string>>(save, "LearnedRecipe"));
    }

    /// <summary>
    /// Workshop orders consume their material costs, and a finished order moves to storage and then
    /// to the pack.
    /// </summary>
    [Fact]
    public void WorkshopOrdersTakeMaterialsAndFinishedOnesGoToStorageAndThePackOnce()
    {
        // Breads of each star in storage, and a sword ordered at the blacksmith five minutes ago.
        Func<int[], string> breadsAndASword = breads => TutorialsDoneSave(f =>
        {
            // The product list is saved as a count plus indexed Name and LvNum tags, the LvNum
            // array holding one count per star. The blacksmith order list uses the same
            // count-plus-index layout with an order time.
            ES2.Save(1, Tag(f, "ProductItemListCount"));
            ES2.Save("bread", Tag(f, "ProductItemListName0"));
            ES2.Save(breads, Tag(f, "ProductItemListLvNum0"));
            ES2.Save(1, Tag(f, "BlacksmithOrderItemListCount"));
            ES2.Save("sword", Tag(f, "BlacksmithOrderItemListName0"));
            ES2.Save(0, Tag(f, "BlacksmithOrderItemListIndex0"));
            ES2.Save(DateTime.Now.AddMinutes(-5), Tag(f, "BlacksmithOrderItemListDateTime0"));
        });
        // Nineteen star-0 breads plus the picked-up sword fill the 20-slot storage exactly.
        string save = breadsAndASword(new[] { 19, 0, 0, 0 });

        // The storage holds 20 (DefaultStorage), so with it full the newest slot is the picked-up sword, the only one:
        // packed in the StoragePanel, the workshop's AddToGame unpacks it, packs it again, and DeleteOrderItem unpacks it.
        const string slot = "RDPanel/StorageObj/ScrollGridTransform/CraftButton(Clone)", storage = "send RDPanel OpenUI StoragePanel\n";
        // The script places a new sword order and picks up the finished one. It then moves the
        // sword between storage and the pack twice with AddToGame, and removes it with
        // DeleteOrderItem. The StoragePanel is reopened after each step to read its Prepare count,
        // and the run ends by ordering bread at the Cafe.
        string output = GameRun.Play(EnterTown +
            "tap Blacksmith\nframes 2\nsend RDPanel PlaceOrderItem\nsend RDPanel PiceUpItem\n" + storage +
            "send StoragePanel/ScrollGridTransform/CraftButton(Clone) OnClick\nsend StoragePanel ClosePanel\nsend RDPanel ShowStorage\n" +
            "send " + slot + " OnClick\nsend RDPanel AddToGame\n" + storage + "send StoragePanel ClosePanel\n" +
            "send " + slot + " OnClick\nsend RDPanel AddToGame\n" + storage + "send StoragePanel ClosePanel\n" +
            "send " + slot + " OnClick\nsend RDPanel DeleteOrderItem\n" + storage + "send StoragePanel ClosePanel\n" +
            "send RDPanel ClosePanel\ntap Cafe\nframes 2\nsend RDPanel PlaceOrderItem\nframes 2\n", save);

        NoException(output);
        // The Prepare count goes 1/8, 0/8, 1/8, 0/8 as the sword is packed, unpacked by AddToGame,
        // packed again and unpacked by DeleteOrderItem.
        InOrder(output, "new RDPanel", "text UIManager/Canvas/RDPanel/ItemNameText: Sword",
                "text UIManager/Canvas/TownHud/woodText: 48", "text UIManager/Canvas/TownHud/metalText: 45",
                "log [Debug] Add Product Item: sword   lv:0   num:1",
                "text UIManager/Canvas/StoragePanel/TitleText: Prepare (1/8)", "text UIManager/Canvas/StoragePanel/TitleText: Prepare (0/8)",
                "text UIManager/Canvas/StoragePanel/TitleText: Prepare (1/8)", "log [Debug] Delete Product Item: sword   lv:0   num:1",
                "text UIManager/Canvas/StoragePanel/TitleText: Prepare (0/8)",
                "text UIManager/Canvas/RDPanel/ItemNameText: Bread", "text UIManager/Canvas/TownHud/foodText: 8");
        // Storing the twentieth item must not trigger the capacity message.
        Assert.DoesNotContain("Out of capacity", output);
        Assert.Equal(48, Load<int>(save, "TotalWood"));    // sword: wood 2, metal 5
        Assert.Equal(45, Load<int>(save, "TotalMetal"));
        Assert.Equal(8, Load<int>(save, "TotalFood"));     // bread: food 2
        // The breads are untouched. The sword's product entry at index 1 is back to all zeros
        // after DeleteOrderItem.
        Assert.Equal(new[] { 19, 0, 0, 0 }, Load<int[]>(save, "ProductItemListLvNum0"));
        Assert.Equal(new[] { 0, 0, 0, 0 }, Load<int[]>(save, "ProductItemListLvNum1"));
        Assert.Equal(1, Load<Dictionary<string, int>>(save, "RecipeOrderNumDict")["sword"]);
        // The newly placed sword order remains the single blacksmith order, now saved with index
        // 1. RecipeOrderNumDict counts one sword order.
        Assert.Equal(1, Load<int>(save, "BlacksmithOrderItemListCount"));
        Assert.Equal(1, Load<int>(save, "BlacksmithOrderItemListIndex0"));
        // The Cafe's bread order is saved under the Cook prefix.
        Assert.Equal(1, Load<int>(save, "CookOrderItemListCount"));
        Assert.Equal("bread", Load<string>(save, "CookOrderItemListName0"));

        // The full storage's last slot shows a star-1 bread, deleted; the sword then picked up fills the slot, plain, and
        // deleted from there it is the plain sword.
        string starred = breadsAndASword(new[] { 19, 1, 0, 0 });
        // Here the last storage slot holds a star-1 bread, so DeleteOrderItem removes that bread.
        // The pickup then puts the sword in the freed slot, and deleting again removes the star-0
        // sword.
        output = GameRun.Play(EnterTown + "tap Blacksmith\nframes 2\nsend RDPanel ShowStorage\nsend " + slot + " OnClick\nsend RDPanel DeleteOrderItem\n" +
            "send RDPanel PiceUpItem\nsend RDPanel ShowStorage\nsend " + slot + " OnClick\nsend RDPanel DeleteOrderItem\nframes 2\n", starred);

        NoException(output);
        InOrder(output, "log [Debug] Delete Product Item: bread   lv:1   num:1", "log [Debug] Add Product Item: sword   lv:0   num:1",
                "log [Debug] Delete Product Item: sword   lv:0   num:1");
    }

    /// <summary>
    /// Two researches, at the blacksmith and at the home, are each started, sped up for coins and
    /// collected into their learned lists.
    /// </summary>
    [Fact]
    public void ResearchStartsIsSpedUpAndCompletesIntoLearned()
    {
        // Only the defaults, so the starting 500 coins pay for both researches.
        string save = TutorialsDoneSave(f => { });

        // The blacksmith's research collected on the panel; the home's through the townsman (TownActor.SelectMe).
        string output = GameRun.Play(EnterTown +
            "send Blacksmith SelectMe\nsend UpgradePanel OnButtonClick\nsend UpgradePanel OnButtonClick\nsend MessageBox ClickYes\n" +
            "frames 2\nsend UpgradePanel FinishResearch\nsend ResearchCompletePanel ClosePanel\nsend UpgradePanel ClosePanel\n" +
            "send Home SelectMe\nsend UpgradePanel OnButtonClick\nsend UpgradePanel OnButtonClick\nsend MessageBox ClickYes\n" +
            "send UpgradePanel ClosePanel\nsend Home SelectMe\nframes 2\n", save);

        NoException(output);
        // A second OnButtonClick on a running research asks to finish it for coins, and the coins
        // are paid after ClickYes. The home's research is collected by the later SelectMe rather
        // than on the panel.
        InOrder(output, "new UpgradePanel", "text UIManager/Canvas/UpgradePanel/CoinText: 100", "text UIManager/Canvas/TownHud/goldText: 400",
                "text UIManager/Canvas/MessageBox/DesText: Finish now for 20 coins?", "text UIManager/Canvas/TownHud/goldText: 380",
                "text UIManager/Canvas/UpgradePanel/WarningText: Research complete!", "new ResearchCompletePanel",
                "text UIManager/Canvas/ResearchCompletePanel/NameText: axe",
                "text UIManager/Canvas/TownHud/goldText: 280", "text UIManager/Canvas/TownHud/goldText: 270",
                "new ResearchCompletePanel", "text UIManager/Canvas/ResearchCompletePanel/NameText: home_wood_2");
        Assert.Equal(270, Load<int>(save, "TotalCoins"));   // axe 100 + speed-up 20, home_wood_2 100 + speed-up 10
        Assert.Equal(new List<string> { "axe" }, Load<List<string>>(save, "LearnedBlackSmith"));
        Assert.Equal(new List<string> { "home_wood_2" }, Load<List<string>>(save, "LearnedHome"));
        Assert.Equal("", Load<string>(save, "BlackSmithCurrentResearch"));
    }

    /// <summary>
    /// Each statue element costs its current level's shrine row, and a purchase the coins cannot
    /// cover leaves the level unchanged.
    /// </summary>
    [Fact]
    public void TheStatueRaisesItsElementLevelsForCoins()
    {
        // Wind starts at level 9, whose cost is more than the coins left after the other
        // purchases.
        string save = TutorialsDoneSave(f => ES2.Save(9, Tag(f, "StatueWindLevel")));

        string output = GameRun.Play(EnterTown + "tap Statue\nframes 2\nsend StatuePanel BuyFire\nsend StatuePanel BuyFire\n" +
                                     "send StatuePanel BuyWater\nsend StatuePanel BuyEarth\nsend StatuePanel BuyWind\nframes 2\n", save);

        NoException(output);
        // Fire costs 100 and then 200, and water and earth cost 100 each, taking 500 down to 0.
        // The final BuyWind therefore meets the Not enough coins message and leaves wind at 9.
        InOrder(output, "new StatuePanel", "text StatuePanel(Clone)/FireCoinText: 100", "text StatuePanel(Clone)/WindCoinText: 1000",
                "text UIManager/Canvas/TownHud/goldText: 400", "text UIManager/Canvas/TownHud/goldText: 200",
                "text UIManager/Canvas/TownHud/goldText: 100", "text UIManager/Canvas/TownHud/goldText: 0",
                "text UIManager/Canvas/MessageBox/DesText: Not enough coins.");
        Assert.Equal(0, Load<int>(save, "TotalCoins"));     // shrine rows "0" 100, "1" 200; row "9" costs 1000
        Assert.Equal(2, Load<int>(save, "StatueFireLevel"));
        Assert.Equal(1, Load<int>(save, "StatueWaterLevel"));
        Assert.Equal(1, Load<int>(save, "StatueEarthLevel"));
        Assert.Equal(9, Load<int>(save, "StatueWindLevel"));
    }
}
