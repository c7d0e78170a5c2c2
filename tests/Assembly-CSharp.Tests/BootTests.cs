/*
 * Drives the game with GameRun.Play command scripts and checks the printed lines. InOrder requires
 * the expected lines to appear in the given sequence, which pins the boot, title and quit-dialog
 * order.
 */
using System;
using Xunit;
using static GameRun;

// Boot and title, through scene 0 as the start program runs it.
public class BootTests
{
    [Fact]
    public void SceneZeroLoadsTheBundleCountingToHundredThenShowsTheTitle()
    {
        string output = GameRun.Play("frames 60\n");

        InOrder(output, "scene Boot", "text StartGame/PercentText: 0%", "text StartGame/PercentText: 90%",
                "text StartGame/PercentText: 100%", "scene Main", "new Loading", "music title",
                "text GameMain/LanguageText: English");
        Assert.DoesNotContain("exception", output);
    }

    [Fact]
    public void EscapeAsksToQuitWaitClosesTheBoxAndQuitQuits()
    {
        string output = GameRun.Play("frames 60\nkey Escape\nsend MessageBox ClickNo\nkey Escape\nsend MessageBox ClickYes\nframes 5\n");

        InOrder(output, "new MessageBox", "text UIManager/Canvas/MessageBox/DesText: Do you want to quit the game?",
                "new MessageBox", "quit");
        Assert.DoesNotContain("error no active object", output);
        // Splitting on the marker gives one more piece than there are matches, so subtracting one
        // counts the boxes created: one for each Escape.
        Assert.Equal(2, output.Split("new MessageBox").Length - 1);
    }
}
