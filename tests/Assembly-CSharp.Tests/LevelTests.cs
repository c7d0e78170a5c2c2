using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// Levels in the "Game" scene, reached from the title (tutorial) or the town (quests, endless, resume) and
// played by clicks on the map cells. The quest and endless floors are laid out by UnityEngine.Random from the start
// program's seed (0) and the shipped tables; the routes below follow those layouts.
public class LevelTests
{
    const string EnterTown = "frames 40\nsend GameMain StartGame\nframes 30\n";


    /// <summary>
    /// A player's clicks on a level: cell (row, col) is clicked where the level camera shows it on the 1080x1920
    /// screen (centred on the map and sized to show all of it; cells 1.43 apart across, odd rows half a cell to
    /// the left, 0.97 apart down), then the game runs 3 seconds (a walk, a hit and a counter).
    /// </summary>
    class Taps
    {
        readonly StringBuilder _script = new StringBuilder();
        int _rows;
        int _cols;

        public Taps(string start)
        {
            _script.Append(start);
        }

        public Taps Map(int rows, int cols)
        {
            _rows = rows;
            _cols = cols;
            return this;
        }

        public Taps Cell(int row, double col)
        {
            double camX = ((_cols - 1) * 1.43 - 0.715) / 2, camY = -(_rows - 1) * 0.97 / 2;
            double size = Math.Max((_rows + 1) * 0.97 / 2, (_cols + 1) * 1.43 / 2 * 1920 / 1080);
            double unitsPerPixel = 2 * size / 1920;
            double x = col * 1.43 - (row % 2 == 1 ? 0.715 : 0), y = -row * 0.97;
            _script.Append(string.Format(CultureInfo.InvariantCulture, "click {0:F1} {1:F1}\nseconds 3\n",
                540 + (x - camX) / unitsPerPixel, 960 + (y - camY) / unitsPerPixel));
            return this;
        }

        public Taps Cells(params int[] rowCol)
        {
            for (int i = 0; i + 1 < rowCol.Length; i += 2) Cell(rowCol[i], rowCol[i + 1]);
            return this;
        }

        /// <summary>A fight round lasts longer: the hit, the enemy's counter and the hero's hit.</summary>
        public Taps Fight(int row, int col)
        {
            Cell(row, col);
            _script.Append("seconds 2\n");
            return this;
        }

        public Taps Then(string commands)
        {
            _script.Append(commands).Append('\n');
            return this;
        }

        public override string ToString()
        {
            return _script.ToString();
        }
    }

    /// <summary>
    /// An unfinished quest run, as SaveInGameData keeps it: by default main01's first floor (grass_01, 5 rows x 6
    /// columns).
    /// </summary>
    static void SavedRun(string f, int hp, string item, string quest = "main01", int level = 0)
    {
        ES2.Save(true, Tag(f, "IsInGame"));
        ES2.Save(false, Tag(f, "IsEndlessLevel"));
        ES2.Save(quest, Tag(f, "InGameLevelName"));
        ES2.Save(level, Tag(f, "InGameCurrentLevel"));
        ES2.Save(hp, Tag(f, "InGameHp"));
        ES2.Save(10, Tag(f, "InGameEp"));
        foreach (string res in new[] { "Wood", "Metal", "Food", "Silk", "Gem", "Coin" }) ES2.Save(0, Tag(f, "InGame" + res));
        ES2.Save(0, Tag(f, "InGamBuffListCount"));
        foreach (string slot in new[] { "Weapon", "Shield", "Armor", "Tools" }) ES2.Save("", Tag(f, "InGame" + slot + "Key"));
        ES2.Save(item == null ? 0 : 1, Tag(f, "InGamPropListCount"));
        if (item != null)
        {
            ES2.Save(item, Tag(f, "InGamPropName0"));
            ES2.Save(new[] { 1, 0, 0, 0 }, Tag(f, "InGamPropLvNum0"));
        }
    }

    static int LastLevelCoin(string output)
    {
        MatchCollection m = Regex.Matches(output, @"^text UIManager/Canvas/Hud/goldText: (\d+)$", RegexOptions.Multiline);
        return m.Count == 0 ? 0 : int.Parse(m[m.Count - 1].Groups[1].Value);
    }

    static string Entered(int row, int col)
    {
        return "log [Debug] EnterCell:  Row = " + row + "  col = " + col;
    }

    [Fact]
    public void TheTutorialIsPlayedByTapsThroughBothFloorsToTutorialWin()
    {
        string save = GameRun.NewSaveFolder();
        Taps play = new Taps("frames 30\nsend GameMain StartTutorial\nframes 5\n").Map(6, 6)
            .Cell(0, 1).Then("send MessageBox ClickOk").Cells(0, 1, 1, 2).Then("send MessageBox ClickOk")
            .Cells(1, 2, 2, 2, 1, 3).Then("send MessageBox ClickOk").Cells(1, 3, 1, 4, 2, 3, 2, 3, 3, 4).Then("send MessageBox ClickOk")
            .Cells(3, 4, 4, 3, 4, 3, 4, 2).Then("send MessageBox ClickOk").Cells(4, 2, 4, 1, 4, 1, 3, 1, 3, 1, 2, 0)
            .Then("send MessageBox ClickYes\nframes 5")
            .Fight(1, 5).Fight(1, 5).Cells(1, 5, 1, 4).Then("send MessageBox ClickOk").Cell(1, 4).Fight(1, 3).Fight(1, 3)
            .Cells(2, 3, 2, 3, 2, 2, 2, 2, 2, 1, 2, 1, 3, 1).Then("send MessageBox ClickOk").Cells(3, 1, 4, 1, 4, 1, 4, 2)
            .Then("send MessageBox ClickOk").Cells(4, 2, 4, 3, 4, 3, 4, 4, 4, 4, 3, 5, 5, 5, 4, 5).Then("send MessageBox ClickYes\nframes 5");

        string output = GameRun.Play(play.ToString(), save);

        NoException(output);
        InOrder(output, "scene Game", "text UIManager/Canvas/Hud/levelIDText: 1 / 2", Entered(0, 0),
                "text UIManager/Canvas/MessageBox/DesText: Tap a tile to walk there.", Entered(0, 1),
                "text UIManager/Canvas/MessageBox/DesText: Tap an enemy to attack it.", Entered(1, 2),
                "text LevelManager/Enemy_Dummy(Clone)/EnemyBar(Clone)/HpText: 0", "log [Debug] Do Action: CoinChange",
                "text UIManager/Canvas/MessageBox/DesText: Go on?", "text UIManager/Canvas/Hud/levelIDText: 2 / 2", Entered(0, 5),
                "text LevelManager/Enemy_Pig(Clone)/EnemyBar(Clone)/HpText: 3", "text UIManager/Canvas/Hud/playerHpText: 97 / 100",
                Entered(4, 4), "text UIManager/Canvas/MessageBox/DesText: Go on?", "new QuestWinPanel");
        int levelCoin = LastLevelCoin(output);
        Assert.True(levelCoin > 0);
        Assert.Contains("text UIManager/Canvas/QuestWinPanel/RewardText1: " + (50 + levelCoin) + "\n", output);
        Assert.Contains("InGameLevel", Load<List<string>>(save, "FinishTutorialStep"));
        Assert.Equal(500 + 50 + levelCoin, Load<int>(save, "TotalCoins"));
        Assert.Equal(50 + 5, Load<int>(save, "TotalDiamonds"));
    }

    [Fact]
    public void AQuestIsWalkedFoughtLootedAndLeftFloorByFloorThenWonAndPaidWithTheAdBonus()
    {
        // main01 taken up again on its first floor with full HP (the town offers the kept run).
        string save = TutorialsDoneSave(f => SavedRun(f, 100, null));
        Taps play = new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5")
            // grass_01, 5 rows x 6 columns: the spike trap, the mantis, a pot, the exit.
            .Map(5, 6).Cell(0, 4).Then("send EventPanel ClickTakeQuest").Cells(1, 3, 1, 2).Fight(1, 1).Cells(2, 3, 3, 4, 4, 3, 4, 3, 4, 2, 4, 1)
            .Then("send MessageBox ClickYes\nframes 5")
            // grass_02, 6 x 6: the hunter's quest; the trap's item is used from the bag and the craft panel looked at; the exit.
            // A tap left of the exit, off the map, is no step.
            .Map(6, 6).Cell(2, 3).Then("send EventPanel ClickTakeQuest").Cells(4, 2, 4, 1).Cell(4, -0.6)
            .Then("send Hud ClickProp 0\nsend UsePropPanel UseProp\nframes 2\nsend Hud OpenCraftPanel\nframes 2\nsend CraftPanel ClosePanel\nframes 2")
            .Cell(4, 0).Then("send GameADManager loadVideoAd true\nsend MessageBox ClickYes\nframes 30")
            // The remote settings always offer the level ad bonus: a watched ad rolls the coins up by half.
            .Then("send AdButton OnSubmit\nsend GameADManager closeVideoAd true\nframes 60");
        string remote = Path.Combine(save, "remote.json");
        File.WriteAllText(remote, "{\"LevelAdBonusChance\": 1}");

        // On a phone set to German (a decimal comma) the tables' ratios still read as written: the bonus rate is 0.5.
        string output = GameRun.PlayIn("de_DE.UTF-8", play.ToString(), save, 0, "--remote", remote);

        NoException(output);
        InOrder(output, "scene Game", "log [Debug] Enter Level: grass_01", Entered(0, 3), "new EventPanel",
                "log [Debug] Trap Success Action: GetItemFromGroup ", Entered(1, 3), Entered(1, 2),
                "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 0", "log [Debug] Remove Enemy!   Now Enemy left: 0",
                Entered(3, 4), "log [Debug] Prop Action: GetItemFromGroup    Action2: ", Entered(4, 3), Entered(4, 2),
                "text UIManager/Canvas/MessageBox/DesText: Go on?", "text UIManager/Canvas/Hud/levelIDText: 2 / 2",
                "log [Debug] Enter Level: grass_02", "log [Debug] Add quest: MonsterLeft", Entered(4, 1), "new UsePropPanel",
                "log [Debug] Do Use Action: iron_skin   Level: 0", "new CraftPanel", "text UIManager/Canvas/MessageBox/DesText: Go on?", "new QuestWinPanel", "analytics quest_success value=main01");
        int floor2 = output.IndexOf("Enter Level: grass_02");
        Assert.True(output.IndexOf("DesText: Go on?", floor2) > output.IndexOf("new CraftPanel", floor2));
        int levelCoin = LastLevelCoin(output), bonus = (100 + levelCoin) / 2;
        InOrder(output, "text UIManager/Canvas/QuestWinPanel/RewardText1: " + (100 + levelCoin), "text UIManager/Canvas/QuestWinPanel/AdCoins: +" + bonus,
                "music stop", "sound coin_roll loop",
                "text UIManager/Canvas/QuestWinPanel/RewardText1: " + (100 + levelCoin + bonus), "sound stop");
        Assert.Equal(500 + 100 + levelCoin + bonus, Load<int>(save, "TotalCoins"));
        Assert.Equal(50 + 5, Load<int>(save, "TotalDiamonds"));
        Assert.Equal(50 + 10, Load<int>(save, "TotalWood"));
        Assert.Contains("main01", Load<List<string>>(save, "FinishQuest"));
        Assert.False(Load<bool>(save, "IsInGame"));
    }

    [Fact]
    public void OnAGermanPhoneItemsAndBuffsReadTheirRatiosAsWritten()
    {
        // A kept run at 60 HP with the attack buff (0.2 and +2) and a meat pie (a quarter of max HP) and a rage draught
        // (the attack buff again) in the bag: attack 10 * 1.2 + 2, and 25 HP healed.
        string save = TutorialsDoneSave(f =>
        {
            SavedRun(f, 60, "meat_pie");
            ES2.Save(2, Tag(f, "InGamPropListCount"));
            ES2.Save("rage_draught", Tag(f, "InGamPropName1"));
            ES2.Save(new[] { 1, 0, 0, 0 }, Tag(f, "InGamPropLvNum1"));
            ES2.Save(1, Tag(f, "InGamBuffListCount"));
            ES2.Save("AtkUp", Tag(f, "InGamBuffKey0"));
            ES2.Save(3, Tag(f, "InGamBuffRemain0"));
            ES2.Save(0f, Tag(f, "InGamBuffPara0"));
        });
        string output = GameRun.PlayIn("de_DE.UTF-8", EnterTown + "send MessageBox ClickYes\nframes 5\nsend Hud ClickProp 0\nsend UsePropPanel UseProp\nframes 2\n"
                                       + "send Hud ClickProp 0\nsend UsePropPanel UseProp\nframes 2\n", save);

        NoException(output);
        InOrder(output, "text UIManager/Canvas/Hud/playerAtkText: 14", "log [Debug] Do Use Action: meat_pie   Level: 0",
                "text UIManager/Canvas/Hud/playerHpText: 85 / 100", "log [Debug] Do Use Action: rage_draught   Level: 0");
        Assert.DoesNotContain("playerAtkText: 32", output);
    }

    [Fact]
    public void DyingShowsTheGameOverPanelAndDiamondsReviveTheHero()
    {
        // A run left with 1 HP; the town offers it again, and the spike trap then fails.
        string save = TutorialsDoneSave(f => SavedRun(f, 1, null));
        Taps play = new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5").Map(5, 6).Cell(0, 4)
            .Then("send EventPanel ClickTakeQuest\nframes 5\nsend GameOverPanel DiamondContinue\nframes 5").Cell(1, 3);

        string output = GameRun.Play(play.ToString(), save);

        NoException(output);
        InOrder(output, "scene Game", "text UIManager/Canvas/Hud/playerHpText: 1 / 100", "new EventPanel",
                "log [Debug] Trap fail Action: HpChange ", "text UIManager/Canvas/Hud/playerHpText: 0 / 100", "new GameOverPanel",
                "text GameOverPanel(Clone)/ReviveDiamondText: 10", "text UIManager/Canvas/Hud/playerHpText: 100 / 100",
                "text UIManager/Canvas/Hud/DiamondText: 40", Entered(1, 3));
        Assert.Equal(50 - 10, Load<int>(save, "TotalDiamonds"));
    }

    [Fact]
    public void TheIronShieldsThornsCostAnEnemyATenthOfItsHitOnTheHeroAndKillOneTheyTakeTo0()
    {
        // The dynamic quest after the eight other quests starts on floor 8: its mantis (36 HP, attack 25) hits the hero,
        // whose defence is 2 + 4 with the iron shield on, for 19 and loses (int)(19 * 0.1) = 1 HP more than the hero's 10.
        Func<string> save = () => TutorialsDoneSave(f =>
        {
            ES2.Save(new List<string> { "main01", "main02", "main03", "main04", "main05", "side_grass_01", "side_item_bread", "side_grass_02" },
                     Tag(f, "FinishQuest"));
            SavedRun(f, 100, null, "side_dynamic_01", 8);
            ES2.Save("iron_shield", Tag(f, "InGameShieldKey"));
            ES2.Save(15, Tag(f, "InGameShieldDurability"));
        });
        Taps play = new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5").Map(5, 6).Cells(1, 3, 1, 2).Fight(1, 1);
        string output = GameRun.Play(play.ToString(), save());

        NoException(output);
        InOrder(output, "text UIManager/Canvas/Hud/playerDefText: 6", "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 26",
                "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 25", "text UIManager/Canvas/Hud/playerHpText: 81 / 100");

        // Thorns of 3 on a copy of the data take the mantis from 26 to 0 on its counter: it dies then, and the hero
        // walks onto its cell with the next tap.
        string data = AssetsCopy(("EquipList", "\"ThornByDmg\",\"fun2Para1\":0.1", "\"ThornByDmg\",\"fun2Para1\":3"));
        output = GameRun.Play(play.Cell(1, 1).ToString(), save(), 0, "--data", data);

        NoException(output);
        InOrder(output, "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 26",
                "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 0", "text UIManager/Canvas/Hud/playerHpText: 81 / 100", "sound death", "log [Debug] Remove Enemy!   Now Enemy left: 0", Entered(1, 1));
    }

    [Fact]
    public void AHeroAndPetWithoutARelicPlayAndABreadOfTwoMaterialsIsCraftedAndCounted()
    {
        // A copy of the data whose heroes and cat carry no relic and whose bread (the first recipe, chosen as the craft
        // panel opens) takes a wood besides its 2 food; the cat is taken along on a run holding 3 wood and 3 food.
        string data = AssetsCopy(("CharacterList", "\"Relic1\":\"heal\"", "\"Relic1\":\"\""), ("PetList", "\"Relic\":\"pet_bite\"", "\"Relic\":\"\""),
                                 ("CraftList", "\"bread\",\"CraftTime\":30,\"WoodCost\":0", "\"bread\",\"CraftTime\":30,\"WoodCost\":1"));
        string save = TutorialsDoneSave(f =>
        {
            SavedRun(f, 100, null);
            ES2.Save(3, Tag(f, "InGameWood"));
            ES2.Save(3, Tag(f, "InGameFood"));
            ES2.Save("pet_cat", Tag(f, "CurWithPet"));
        });
        string output = GameRun.Play(new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5").Map(5, 6).Cell(0, 4)
            .Then("send Hud OpenCraftPanel\nframes 2\nsend CraftPanel CombineItem\nframes 2").ToString(), save, 0, "--data", data);

        NoException(output);
        InOrder(output, "log [Debug] Enter Level: grass_01", Entered(0, 3), "new CraftPanel", "text UIManager/Canvas/Hud/woodText: 2",
                "text UIManager/Canvas/Hud/foodText: 1");
        Assert.Equal(1, Load<int>(save, "CraftItemCount"));
    }

    [Fact]
    public void AnEndlessRunOfThreeFloorsIsWonWithItsScore()
    {
        string save = TutorialsDoneSave(f => ES2.Save(new List<string> { "main01", "main02", "main03", "main04", "main05" }, Tag(f, "FinishQuest")));
        Taps play = new Taps(EnterTown)
            .Then("tap Entrance2\nframes 5\nsend StartEndlessPanel SetupTeam\nframes 5\nsend EndlessChooseHeroPanel ChangeAtk 1\n"
                  + "send EndlessChooseHeroPanel StartEndlessLevel\nframes 5")
            .Map(6, 6).Cells(2, 0, 2, 2, 1, 3, 1, 4).Then("send MessageBox ClickYes\nframes 5")
            .Cells(1, 3, 1, 4, 2, 4, 3, 4, 4, 4).Then("send ShrinePanel ClickYes\nseconds 1")
            .Cells(3, 5, 4, 5, 5, 5).Then("send MessageBox ClickYes\nframes 5")
            .Cells(3, 3, 2, 3).Fight(1, 3).Fight(1, 3).Cells(1, 3, 1, 2).Fight(1, 1).Fight(1, 1).Cells(1, 1, 0, 0).Then("send MessageBox ClickYes\nframes 30");

        string output = GameRun.Play(play.ToString(), save);

        NoException(output);
        // One bought level of attack: the first EndlessBuyAttr row's 2 points on the hero's 10.
        InOrder(output, "scene Game", "text UIManager/Canvas/Hud/levelIDText: 1 / 3", "text UIManager/Canvas/Hud/playerAtkText: 12",
                "log [Debug] Remove Enemy!   Now Enemy left: 1",
                "text UIManager/Canvas/Hud/levelIDText: 2 / 3", "new ShrinePanel", "log [Debug] Success percent: 0.5",
                "text UIManager/Canvas/Hud/levelIDText: 3 / 3", "log [Debug] Remove Enemy!   Now Enemy left: 0", "new EndlessWinPanel",
                "text UIManager/Canvas/EndlessWinPanel/RewardText1: 5");
        // Floors 3 x 100, explored cells x 2, 3 kills x 10, coins x 1.
        Match score = Regex.Match(output, @"text UIManager/Canvas/EndlessWinPanel/ScoreText2: (\d+)\n(\d+)\n(\d+)\n(\d+)\n(\d+)\n");
        Assert.True(score.Success, output);
        int explored = int.Parse(score.Groups[2].Value), coins = int.Parse(score.Groups[4].Value);
        Assert.Equal("300", score.Groups[1].Value);
        Assert.Equal("30", score.Groups[3].Value);
        Assert.True(explored > 0 && explored % 2 == 0);
        Assert.Equal(LastLevelCoin(output), coins);
        Assert.Equal(300 + explored + 30 + coins, int.Parse(score.Groups[5].Value));
        Assert.Equal(300 + explored + 30 + coins, Load<int>(save, "BestEndlessScore"));
        Assert.Equal(1, Load<int>(save, "PassEndlessDifficult"));
        Assert.Equal(50 + 5, Load<int>(save, "TotalDiamonds"));
        Assert.Equal(500 - 50 + coins, Load<int>(save, "TotalCoins"));
        Assert.False(Load<bool>(save, "IsInGame"));
    }

    [Fact]
    public void QuittingMidLevelKeepsTheRunAndTheTownResumesItWithHpAndEp()
    {
        // A kept run with 60 HP: the hero heals with the relic (EP 10 -> 7), walks a cell and the game is left.
        string save = TutorialsDoneSave(f => SavedRun(f, 60, null));
        string output = GameRun.Play(new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5\nsend Hud ShowRelicsPanel\nseconds 1")
            .Map(5, 6).Cell(1, 3).Then("quit").ToString(), save);

        NoException(output);
        InOrder(output, "text UIManager/Canvas/Hud/playerHpText: 60 / 100", "text UIManager/Canvas/Hud/playerEpText: 7 / 10",
                "log [Debug] Do Action: HpChange", Entered(1, 3), "quit");
        MatchCollection hp = Regex.Matches(output, @"^text UIManager/Canvas/Hud/playerHpText: (\d+) / 100$", RegexOptions.Multiline);
        int kept = int.Parse(hp[hp.Count - 1].Groups[1].Value);
        Assert.InRange(kept, 70, 79);
        Assert.True(Load<bool>(save, "IsInGame"));
        Assert.Equal(kept, Load<int>(save, "InGameHp"));
        Assert.Equal(7, Load<int>(save, "InGameEp"));

        output = GameRun.Play(EnterTown + "send MessageBox ClickYes\nframes 5\n", save);

        NoException(output);
        InOrder(output, "scene Town", "new MessageBox", "scene Game", "log [Debug] Enter Level: grass_01",
                "text UIManager/Canvas/Hud/playerHpText: 100 / 100", "text UIManager/Canvas/Hud/playerHpText: " + kept + " / 100",
                "text UIManager/Canvas/Hud/playerEpText: 7 / 10");
    }

    [Fact]
    public void OnAMapOfFiveRowsAndSixColumnsClicksReachEveryRowAndColumnAndAnElementalAttackCoversAllCells()
    {
        // grass_01 has 5 rows (vSize) of 6 cells (hSize). A fire potion aims at enemies only (LevelManager hides
        // every other actor cell by cell), burns the mantis, and shows them again.
        string save = TutorialsDoneSave(f => SavedRun(f, 100, "fire_potion"));
        Taps play = new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5").Map(5, 6).Cells(1, 3, 1, 2)
            .Then("send Hud ClickProp 0\nsend UsePropPanel UseProp\nframes 5").Cells(1, 1, 2, 3, 3, 4, 4, 4, 3, 5);

        string output = GameRun.Play(play.ToString(), save);

        NoException(output);
        InOrder(output, "log [Debug] Enter Level: grass_01", Entered(0, 3), Entered(1, 3), Entered(1, 2),
                "log [Debug] Do Use Action: fire_potion   Level: 0", "text LevelManager/Enemy_Mantis(Clone)/EnemyBar(Clone)/HpText: 0",
                "new Effect_Hit_fire", Entered(2, 3), Entered(3, 4), Entered(4, 4), Entered(3, 5));
    }

    static IEnumerable<string> Column(string table, string field)
    {
        string file = Path.Combine(GameRun.Repo, "001_Spine", "Assets", "Data", table + ".json");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            foreach (JsonElement row in doc.RootElement.GetProperty("_dataList").EnumerateArray())
                yield return row.GetProperty(field).GetString();
    }

    [Fact]
    public void OnAMapOfSixRowsAndFiveColumnsTheHuntExitOpensOnceThePigsAreGoneAndWinsTheQuest()
    {
        // main03's third floor (level 4: main03 starts at 2) is grass_03, 6 rows (vSize) of 5 cells (hSize), whose exit
        // asks for no pig left; two pigs of that level take three hits each.
        string save = TutorialsDoneSave(f =>
        {
            ES2.Save(new List<string> { "main01", "main02" }, Tag(f, "FinishQuest"));
            SavedRun(f, 100, null, "main03", 4);
        });
        Taps play = new Taps(EnterTown).Then("send MessageBox ClickYes\nframes 5").Map(6, 5).Cells(2, 1, 1, 2)
            .Fight(1, 3).Fight(1, 3).Fight(1, 3).Cells(1, 3, 1, 4).Fight(0, 3).Fight(0, 3).Fight(0, 3).Cell(0, 4)
            .Then("send MessageBox ClickYes\nframes 20");

        string output = GameRun.Play(play.ToString(), save);

        NoException(output);
        InOrder(output, "log [Debug] Enter Level: grass_03", "log [Debug] Exit conditioon: EnemyLeft  Pig,0", Entered(3, 2), Entered(2, 1),
                Entered(1, 2), "text LevelManager/Enemy_Pig(Clone)/EnemyBar(Clone)/HpText: 16", "text UIManager/Canvas/Hud/playerHpText: 92 / 100",
                "log [Debug] Remove Enemy!   Now Enemy left: 1", Entered(1, 4), "log [Debug] Remove Enemy!   Now Enemy left: 0",
                "text UIManager/Canvas/MessageBox/DesText: Go on?", "new QuestWinPanel", "analytics quest_success value=main03");
        Assert.Contains("main03", Load<List<string>>(save, "FinishQuest"));
    }

    [Fact]
    public void EveryPrefabTheLevelTablesNameIsInTheBundleAndTheHudHasAHeadForEveryHero()
    {
        HashSet<string> prefabs = new HashSet<string>();
        string bundle = "";
        foreach (string file in Directory.GetFiles(Path.Combine(GameRun.Repo, "001_Spine", "Assets", "StreamingAssets", "game")))
        {
            bundle += File.ReadAllText(file);
            foreach (Match m in Regex.Matches(File.ReadAllText(file), @"^\[(.+)\]\s*$", RegexOptions.Multiline)) prefabs.Add(m.Groups[1].Value);
        }
        List<string> missing = new List<string>();
        foreach (string table in new[] { "CharacterList", "ObjectEnemyList", "ObjectPropList", "ObjectResList", "ObjectTrapList", "ObjectShrineList",
                                         "ObjectInteractionList", "ObjectExitList" })
            foreach (string prefab in Column(table, "prefab"))
                if (prefab != "" && !prefabs.Contains(prefab)) missing.Add(table + ": " + prefab);
        // The event panel and the shrine panel show the actor by its row key.
        foreach (string table in new[] { "ObjectResList", "ObjectTrapList", "ObjectShrineList", "ObjectInteractionList" })
            foreach (string key in Column(table, "key"))
                if (!prefabs.Contains(key)) missing.Add(table + " key: " + key);
        foreach (string effect in Column("CombatBuffList", "BuffEffect"))
            if (effect != "" && !prefabs.Contains(effect)) missing.Add("CombatBuffList: " + effect);
        // UIHudPanel tints the head named after the hero every frame.
        foreach (string hero in Column("CharacterList", "key"))
            if (!bundle.Contains("Hud/Heads/" + hero + " Image")) missing.Add("Hud head: " + hero);
        Assert.Empty(missing);
    }
}
