/*
 * Drives the game with scripted commands and checks the "push" lines it prints. Turning the push
 * toggle off cancels every reminder, and turning it back on schedules the daily, new-user and
 * offer reminders. Buying the daily gift adds a reminder only while push is saved on. Scheduled
 * pulls the reminder texts out of the output, and each test seeds save values through ES2 before
 * its Play run.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// Reminders go to the phone's notification service while push is on.
public class PushTests
{
    /// <summary>
    /// Keeps only the text after a "push" line's date and time; a "push cancel all" line has no
    /// timestamp, so cancellations never reach the result.
    /// </summary>
    static string[] Scheduled(string output)
    {
        return Regex.Matches(output, @"^push \d{4}-\d\d-\d\d \d\d:\d\d:\d\d (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void SwitchingPushOffCancelsTheRemindersAndOnSchedulesTheDailyNewUserAndOfferOnes()
    {
        string folder = NewSaveFolder();
        Play("frames 1\n", folder);
        // The first one-frame run makes the save folder; the last offer date is then set one day
        // ahead as part of the setup that the two offer reminders below are checked against.
        ES2.Save(DateTime.Now.Date.AddDays(1), Tag(folder, "LastOfferDate"));

        string output = Play("frames 60\nsend GameMain OpenSetting\nsend PushToggle OnSubmit\nsend PushToggle OnSubmit\n", folder);

        // Cutting the output at the toggle's False report lets the next assertion check the line
        // right after it, so the cancel must follow the switch-off, not just appear somewhere.
        string afterOff = output.Substring(output.IndexOf("toggle UIManager/Canvas/SettingPanel/PushToggle: False", StringComparison.Ordinal));
        Assert.StartsWith("push cancel all", afterOff.Substring(afterOff.IndexOf('\n') + 1));
        Assert.Equal(new[] { "Your town misses you!", "Your town misses you!", "Your special offer ends soon!", "A special offer is waiting." },
                     Scheduled(output));
        // Two submits turn push off and on again, so the saved flag ends true.
        Assert.True(Load<bool>(folder, "PushOn"));
    }

    [Fact]
    public void TheDailyGiftRegistersTheRemindersOnlyWhilePushIsOn()
    {
        const string gift = "frames 60\nsend GameMain StartGame\nframes 5\ntap Store\nframes 2\nsend shop_daily_gift BuyShopItem\n"
                            + "send QuestWinPanel OnClick\nframes 2\n";
        Assert.Contains("Your town misses you!", Scheduled(Play(gift, TownSave())));

        // TownSave takes an action that edits the new save before the run; here push is saved off.
        string off = TownSave(f => ES2.Save(false, Tag(f, "PushOn")));
        string output = Play(gift, off);
        // The reward panel shows the gift was really bought, so the empty schedule comes from push
        // being off and not from a failed purchase.
        Assert.Contains("new QuestWinPanel", output);
        Assert.Empty(Scheduled(output));
    }
}
