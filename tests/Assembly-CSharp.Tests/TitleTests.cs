/*
 * Checks the title and comic screens through scripted commands and saved values: each language
 * choice is shown, saved and reloaded, Start goes to the comic or the town depending on the
 * tutorial step, the comic moves to the level on a second tap or after a timeout, and the setting
 * switches are saved and applied. The agreement test calls UIManager directly inside a separate
 * engine through GameContext.Run and writes its own lines into the returned output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;
using static GameRun;

// Language, start, comic, settings and agreement: the title and comic screens, through scene 0 as the start
// program runs it.
public class TitleTests
{
    const string Title = "frames 60\n";

    [Fact]
    public void EachLanguageIsStoredLoadedAndShownByLogoLabelAndLocalizedTexts()
    {
        string folder = GameRun.NewSaveFolder();
        // Codes and display names are matched by index, and the expected lines are built from both
        // lists in this order.
        string[] langs = { "chs", "cht", "fr", "de", "ru", "en" };
        string[] names = { "简体中文", "繁體中文", "Français", "Deutsch", "Русский", "English" };
        string commands = Title;
        foreach (string lang in langs)
            commands += "send GameMain OpenChooseLanguage\nsend GameMain SelectLanguage " + lang + "\ntap LogoCn\ntap LogoEn\n";
        string output = GameRun.Play(commands + "send GameMain OpenChooseLanguage\nsend GameMain SelectLanguage de\n", folder);

        // Before any choice the label and the English entry show English.
        List<string> expected = new List<string> { "text GameMain/LanguageText: English", "text GameMain/ChooseLanguagePanel/en: English" };
        for (int i = 0; i < langs.Length; i++)
        {
            expected.Add("text GameMain/ChooseLanguagePanel/" + langs[i] + ": " + names[i]);
            expected.Add("text GameMain/LanguageText: " + names[i]);
            // Under "chs" the Chinese logo is shown and LogoEn fails; every other language shows
            // LogoEn, so LogoCn fails.
            expected.Add(langs[i] == "chs" ? "error cannot tap LogoEn" : "error cannot tap LogoCn");
        }
        InOrder(output, expected.ToArray());
        // The English entry's own name is translated into each language in turn, ending with
        // "English".
        InOrder(output, "text GameMain/ChooseLanguagePanel/en: 英语", "text GameMain/ChooseLanguagePanel/en: 英語",
                "text GameMain/ChooseLanguagePanel/en: Anglais", "text GameMain/ChooseLanguagePanel/en: Englisch",
                "text GameMain/ChooseLanguagePanel/en: Английский", "text GameMain/ChooseLanguagePanel/en: English");
        // Six failed taps, one per language in the loop.
        Assert.Equal(6, output.Split("error cannot tap").Length - 1);
        Assert.DoesNotContain("exception", output);
        // The last choice, "de", is the one written to PlayerPrefs.json under Editor_L10n.
        Assert.Contains("\"Editor_L10n\":\"de\"", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));

        // A new run starts in German, so LogoCn fails and LogoEn does not.
        string again = GameRun.Play(Title + "tap LogoEn\ntap LogoCn\n", folder);
        InOrder(again, "scene Main", "text GameMain/LanguageText: Deutsch", "error cannot tap LogoCn");
        Assert.DoesNotContain("error cannot tap LogoEn", again);
    }

    [Fact]
    public void StartGoesToTheComicOnAFirstRunAndToTownOnceTheTutorialLevelIsFinished()
    {
        string folder = GameRun.NewSaveFolder();
        string first = GameRun.Play(Title + "send GameMain StartGame\nframes 2\n", folder);
        InOrder(first, "scene Main", "scene Comic");
        Assert.DoesNotContain("scene Town", first);

        // Marking the tutorial level as finished switches StartGame from the comic to the town.
        ES2.Save(new List<string> { "InGameLevel" }, Path.Combine(folder, "savedata.txt") + "?tag=FinishTutorialStep");
        string finished = GameRun.Play(Title + "send GameMain StartGame\nframes 2\n", folder);
        InOrder(finished, "scene Main", "scene Town");
        Assert.DoesNotContain("scene Comic", finished);

        // This run gets no save folder, and StartTutorial goes straight to the level.
        string tutorial = GameRun.Play(Title + "send GameMain StartTutorial\nframes 2\n");
        InOrder(tutorial, "scene Main", "scene Game");
        Assert.DoesNotContain("scene Comic", tutorial);
    }

    [Fact]
    public void TheComicShowsTheHintOnTheFirstTapAndStartsTheTutorialOnTheSecondOrAfterFifteenSeconds()
    {
        string tapped = GameRun.Play(Title + "send GameMain StartComic\nframes 2\nsend ComicScene onClick\nsend ComicScene onClick\nframes 2\n");
        InOrder(tapped, "scene Comic", "music grass", "new comic_scene", "analytics play_comic", "scene Game");
        // The hint must appear after the comic starts playing and before the level loads, so it
        // comes from the first tap and the second tap starts the level.
        int hint = tapped.IndexOf("\ntext ComicScene/Canvas/HintText: ", StringComparison.Ordinal);
        Assert.True(hint > tapped.IndexOf("analytics play_comic") && hint < tapped.IndexOf("scene Game"), tapped);

        // At 14.5 seconds the comic neither times out nor shows a hint; at 15.1 seconds it loads
        // the level without one.
        string waited = GameRun.Play(Title + "send GameMain StartComic\nseconds 14.5\n");
        Assert.DoesNotContain("scene Game", waited);
        Assert.DoesNotContain("HintText", waited);
        string timedOut = GameRun.Play(Title + "send GameMain StartComic\nseconds 15.1\n");
        InOrder(timedOut, "scene Comic", "new comic_scene", "scene Game");
        Assert.DoesNotContain("HintText", timedOut);
    }

    [Fact]
    public void SettingSwitchesPersistAndMusicSoundAndPushFollowThem()
    {
        string folder = GameRun.NewSaveFolder();
        // All four switches go off, then the panel is closed, reopened and closed with Escape, so
        // the last Close finds no active panel.
        string output = GameRun.Play(Title + "send GameMain OpenSetting\nsend MusicToggle OnSubmit\nsend SoundToggle OnSubmit\n"
                                     + "send PushToggle OnSubmit\nsend DragToggle OnSubmit\nsend SettingPanel Close\nframes 2\n"
                                     + "send GameMain OpenSetting\nkey Escape\nframes 2\nsend SettingPanel Close\n", folder);
        InOrder(output, "music title", "sound open", "new SettingPanel", "toggle UIManager/Canvas/SettingPanel/MusicToggle: False",
                "push cancel all", "new SettingPanel", "error no active object SettingPanel");
        // Only the opening sound plays; with sound off, nothing later makes a sound.
        Assert.Equal(1, output.Split("sound ").Length - 1);
        Assert.DoesNotContain("new MessageBox", output);
        foreach (string tag in new[] { "MusicOn", "SoundOn", "PushOn", "RoleCenterOn" })
            Assert.False(Saved(folder, tag).GetBoolean(), tag);

        // The second run loads all four switches off, then turns music and push back on before
        // opening the comic.
        string again = GameRun.Play(Title + "send GameMain OpenSetting\nsend MusicToggle OnSubmit\nsend PushToggle OnSubmit\n"
                                    + "send GameMain StartComic\nframes 2\n", folder);
        InOrder(again, "scene Main", "new SettingPanel", "toggle SettingPanel(Clone)/MusicToggle: False",
                "toggle SettingPanel(Clone)/SoundToggle: False", "toggle SettingPanel(Clone)/PushToggle: False",
                "toggle SettingPanel(Clone)/DragToggle: False", "toggle UIManager/Canvas/SettingPanel/MusicToggle: True",
                "music title", "scene Comic", "music grass");
        // Turning push back on schedules reminders after the panel opens.
        Assert.Contains("\npush 2", again.Substring(again.IndexOf("new SettingPanel")));
        // With music saved off, the title music must not start before the panel turns it on.
        Assert.DoesNotContain("music title", again.Remove(again.IndexOf("new SettingPanel")));
        Assert.DoesNotContain("sound ", again);
        Assert.True(Saved(folder, "MusicOn").GetBoolean());
        Assert.True(Saved(folder, "PushOn").GetBoolean());
        Assert.False(Saved(folder, "SoundOn").GetBoolean());
        Assert.False(Saved(folder, "RoleCenterOn").GetBoolean());

        ES2.Save(new List<string> { "InGameLevel" }, Path.Combine(folder, "savedata.txt") + "?tag=FinishTutorialStep");
        // The town's own settings panel uses the same saved switch, turning sound back on.
        string town = GameRun.Play(Title + "send GameMain StartGame\nframes 30\nsend TownHud OpenSettingPanel\nsend SoundToggle OnSubmit\n", folder);
        InOrder(town, "scene Town", "new TownHud", "new SettingPanel");
        Assert.True(Saved(folder, "SoundOn").GetBoolean());
    }

    [Fact]
    public void TheAgreementPlaysOnlyWhileTickedStoresTheAgreementSignsInAndOpensItsLinks()
    {
        string folder = GameRun.NewSaveFolder();
        // The whole flow runs inside AgreementInside, and its output string holds both the
        // engine's lines and the lines the test writes.
        string output = (string)GameContext.Run(typeof(TitleTests), nameof(AgreementInside), folder);

        InOrder(output, "scene Main", "new EULA", "play False", "play True", "url https://www.studio.example/eula",
                "url https://www.studio.example/privacy-policy", "signin authenticate false", "closed True");
        // Agreeing stores true in the EULAAgree file inside the save folder.
        Assert.True(ES2.Load<bool>(Path.Combine(folder, "EULAAgree")));
    }

    /// <summary>
    /// Inside its own engine. Nothing in the game's code opens the agreement, so it is shown the way UIManager shows any
    /// panel UINames names, then used through its toggle and buttons as a player would.
    /// </summary>
    static string AgreementInside(string folder)
    {
        // The test's own "play" and "closed" lines go to the same writer as the engine's output,
        // so InOrder can check them together.
        StringWriter screen = new StringWriter();
        UnityStandIn.Output.Writer = screen;
        UnityEngine.Application.temporaryCachePath = Path.Combine(folder, "cache");
        UnityStandIn.Engine.Boot(Path.Combine(GameRun.Repo, "001_Spine", "Assets"), folder, 0);
        // Sixty frames bring the title scene up before the panel is shown.
        UnityStandIn.Engine.RunFrames(60);
        UIAgreementPanel panel = UIManager.Instance.DisplayUI(UINames.UI_AGREEMENT).GetComponent<UIAgreementPanel>();
        // The first toggle submit leaves Play not interactable and the second makes it
        // interactable, shown by the "play False" then "play True" lines.
        UnityStandIn.Engine.Send("EULA/toogleBtn", "OnSubmit", null);
        screen.WriteLine("play " + panel.btn_Play.interactable);
        UnityStandIn.Engine.Send("EULA/toogleBtn", "OnSubmit", null);
        screen.WriteLine("play " + panel.btn_Play.interactable);
        UnityStandIn.Engine.Send("EULA", "ClickEULA", null);
        UnityStandIn.Engine.Send("EULA", "ClickPrivacyPolicy", null);
        // Play signs in and closes the panel; the next line reports whether it is still showing.
        UnityStandIn.Engine.Send("EULA", "ClickPlay", null);
        screen.WriteLine("closed " + !UIManager.Instance.IsShowing(UINames.UI_AGREEMENT));
        return screen.ToString();
    }
}
