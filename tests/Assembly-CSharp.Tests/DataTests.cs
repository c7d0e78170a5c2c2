/*
 * Checks that a first run seeds the save from the shipped JSON tables, and that shown text follows
 * the chosen language. Rows reads a table's _dataList array from Assets/Data, and Setting picks
 * one BasicSettingList value by key. The seeding test compares those values with savedata.txt in a
 * fresh save folder. The language test compares printed lines and then builds a LocalizationTable
 * by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static GameRun;

// Tables and text, over the shipped Assets as the boot scene wires them.
public class DataTests
{
    static JsonElement Rows(string table)
    {
        // Clone is needed because the element would otherwise belong to the JsonDocument that is
        // disposed when the using block ends.
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(GameRun.Repo, "001_Spine", "Assets", "Data", table + ".json"))))
            return doc.RootElement.GetProperty("_dataList").Clone();
    }

    static string Setting(string key)
    {
        // First throws when no row has the key, so a missing setting fails the test instead of
        // yielding null.
        return Rows("BasicSettingList").EnumerateArray().First(r => r.GetProperty("key").GetString() == key).GetProperty("Value").GetString();
    }

    [Fact]
    public void AFirstRunIsSeededFromTheSettingsByKeyAndTheHeroesById()
    {
        string folder = GameRun.NewSaveFolder();
        GameRun.Play("frames 10\n", folder);

        using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "savedata.txt"))))
        {
            JsonElement s = save.RootElement;
            // Only Coin and Diamond take a plural in the save keys: BaseCoin is compared with
            // TotalCoins, but BaseWood with TotalWood.
            foreach (string res in new[] { "Coin", "Diamond", "Wood", "Metal", "Silk", "Food", "Gem" })
                Assert.Equal(int.Parse(Setting("Base" + res)), s.GetProperty("Total" + (res == "Coin" || res == "Diamond" ? res + "s" : res)).GetInt32());
            // A hero counts as free only when it has no unlock quest and costs zero coins; the
            // save must list exactly those keys, in table order.
            IEnumerable<string> free = Rows("CharacterList").EnumerateArray()
                .Where(r => r.GetProperty("UnlockQuest").GetString() == "" && r.GetProperty("UnlockCoins").GetInt32() == 0)
                .Select(r => r.GetProperty("key").GetString());
            Assert.Equal(free, s.GetProperty("UnlockCharacter").EnumerateArray().Select(e => e.GetString()));
            // OfferInterval holds two comma-separated day counts, used as the lower and upper
            // bounds.
            int[] interval = Setting("OfferInterval").Split(',').Select(int.Parse).ToArray();
            double days = (s.GetProperty("NextOfferDate").GetDateTime() - s.GetProperty("LastOfferDate").GetDateTime()).TotalDays;
            // The gap between the two offer dates must fall in the interval shifted up by two
            // days; a setting of 3,5 would admit 5 to 7 days.
            Assert.InRange(days, interval[0] + 2, interval[1] + 2);
        }
    }

    [Fact]
    public void TextFollowsTheLanguageAndAMissingIdShowsItsKey()
    {
        string output = GameRun.Play("frames 60\nkey Escape\nsend MessageBox ClickNo\nsend GameMain OpenChooseLanguage\nsend GameMain SelectLanguage fr\nkey Escape\n");

        GameRun.InOrder(output, "text UIManager/Canvas/MessageBox/TitleText: Quit", "text GameMain/LanguageText: Français",
                        "text UIManager/Canvas/MessageBox/TitleText: Quitter", "text UIManager/Canvas/MessageBox/DesText: Voulez-vous quitter le jeu ?");
        // The hand-built table holds only ids_quit, so looking up ids_wait takes the not-found
        // path, which returns the key itself.
        LocalizationTable table = new LocalizationTable { _content = new[] { new LocalizationTable.LocalizationPair("ids_quit", "Quitter") } };
        table.Build();
        Assert.Equal("ids_wait", table["ids_wait"]);
    }
}
