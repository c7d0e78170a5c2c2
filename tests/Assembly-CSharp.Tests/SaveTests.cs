/*
 * Checks that what one Play run changes is restored by the next run on the same save folder: the
 * statue's fire coins, the gold and a hatched pet survive a restart. The second test runs its body
 * inside a separate engine through GameContext.Run and returns the names of the products still in
 * storage after ClearInGameItem.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;
using Xunit;
using static GameRun;

// The save game, kept through ES2 in persistentDataPath and read back when the game starts again.
public class SaveTests
{
    const string Town = "frames 60\nsend GameMain StartGame\nframes 5\n";

    [Fact]
    public void WhatATownVisitChangesIsReadBackWhenTheGameStartsAgain()
    {
        string folder = GameRun.NewSaveFolder();
        GameRun.Play("frames 1\n", folder);
        // Marking the tutorial level finished makes StartGame go to Town instead of the comic, as
        // the title tests check.
        ES2.Save(new List<string> { "InGameLevel" }, Path.Combine(folder, "savedata.txt") + "?tag=FinishTutorialStep");

        string first = GameRun.Play(Town + "tap Statue\nframes 2\nsend StatuePanel BuyFire\nsend StatuePanel Close\nframes 2\n"
                                    + "tap Nest\nframes 2\nsend pet_dog ClickItem\nsend UISelectPetPanel ClickHatch\nframes 2\n"
                                    + "send UIOpenPetResult ClickClose\nsend UISelectPetPanel ClickHatch\nframes 2\n", folder);
        // Buying fire shows 100 fire coins and leaves 400 gold; the second hatch of the dog brings
        // its HP to 12.
        InOrder(first, "text StatuePanel(Clone)/FireCoinText: 100", "text UIManager/Canvas/TownHud/goldText: 400",
                "text UIManager/Canvas/UISelectPetPanel/HpText: 12");

        // This run buys nothing, so gold 400, the dog and HP 12 can only come from the save
        // written by the first run.
        string again = GameRun.Play(Town + "tap Statue\nframes 2\nsend StatuePanel Close\nframes 2\ntap Nest\nframes 2\n", folder);
        InOrder(again, "scene Town", "text UIManager/Canvas/TownHud/goldText: 400", "text StatuePanel(Clone)/FireCoinText: 200",
                "text UISelectPetPanel(Clone)/NameText: Dog", "text UISelectPetPanel(Clone)/HpText: 12");
        Assert.DoesNotContain("exception", again);
    }

    [Fact]
    public void LeavingALevelTakesEveryEmptiedProductOutOfStorage()
    {
        string folder = GameRun.NewSaveFolder();
        // Of bread 1, sword 1 and axe 2, only the axe is expected to stay, because bread and sword
        // had their whole single unit packed into the run.
        Assert.Equal(new[] { "axe" }, (string[])GameContext.Run(typeof(SaveTests), nameof(ClearInGameItemInside), folder));
    }

    /// <summary>Inside its own engine: three stored products, the first two packed whole into the run, then cleared.</summary>
    static string[] ClearInGameItemInside(string folder)
    {
        // Output goes to a fresh writer and the cache path into the test folder before
        // Engine.Boot, so this engine writes nowhere else.
        Output.Writer = new StringWriter();
        UnityEngine.Application.temporaryCachePath = Path.Combine(folder, "cache");
        Engine.Boot(Path.Combine(GameRun.Repo, "001_Spine", "Assets"), folder, 0);
        SaveDataManager save = SaveDataManager.Instance;
        save.AddProductItem("bread", 0, 1);
        save.AddProductItem("sword", 0, 1);
        save.AddProductItem("axe", 0, 2);
        save.AddInGameItem("bread", 0);
        save.AddInGameItem("sword", 0);

        // Runs after all three stores and both packings; the list read below is the storage left
        // afterwards.
        save.ClearInGameItem();

        return save.ProductItemList.ConvertAll(p => p.name).ToArray();
    }
}
