/*
 * Plays the town through scripted commands and checks the shop, ad rewards, the pet nest and the
 * gacha save. Each test seeds a save with TownSave or ES2, runs Play, then checks the order of
 * output lines with InOrder and the saved values with Saved. Several tests run the same folder
 * again, so later runs depend on what earlier runs saved. Shown reads the amount from the reward
 * panel's fourth text, which every random reward here is checked through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;
using static GameRun;

// The shop, rewarded ads, pets and the gacha: in the town, through scene 0 as the start program runs it.
public class ShopTests
{
    const string Town = "frames 60\nsend GameMain StartGame\nframes 5\n";

    /// <summary>The amount the reward panel shows in its single slot.</summary>
    static int Shown(string output)
    {
        const string slot = "text UIManager/Canvas/QuestWinPanel/RewardText4: ";
        int at = output.LastIndexOf(slot, StringComparison.Ordinal);
        Assert.True(at >= 0, "no reward shown\n" + output);
        string rest = output.Substring(at + slot.Length);
        return int.Parse(rest.Substring(0, rest.IndexOf('\n')).Split(' ')[0]);
    }

    [Fact]
    public void TheShopListsItsRowsBuysThemWithDiamondsAndGivesTheDailyGiftsOnceADay()
    {
        // Starting from 300 diamonds, the four paid rows cost 100 + 80 + 50 + 30 = 260, leaving
        // 40, which is the diamond total checked below unless the gift adds 5.
        string folder = TownSave();
        ES2.Save(300, Tag(folder, "TotalDiamonds"));
        string output = GameRun.Play(Town + "tap Store\nframes 2\n"
                                     + "send shop_daily_gift BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n"
                                     + "send shop_daily_food BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n"
                                     + "send shop_coin_x2 BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n"
                                     + "send shop_coin_x2 BuyShopItem\nframes 2\n"
                                     + "send shop_quest_cd BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n"
                                     + "send shop_start_res BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n"
                                     + "send shop_package BuyShopItem\nsend QuestWinPanel OnClick\nframes 2\n", folder);

        InOrder(output, "scene Town", "new ShopPanel",
                "text ShopPanel(Clone)/ShopGroup/shop_daily_gift/NameText: Daily Gift",
                "text ShopPanel(Clone)/ShopGroup/shop_daily_food/NameText: Pet Food",
                "text ShopPanel(Clone)/ShopGroup/shop_coin_x2/PriceText: 100",
                "text ShopPanel(Clone)/ShopGroup/shop_quest_cd/PriceText: 80",
                "text ShopPanel(Clone)/ShopGroup/shop_start_res/PriceText: 50",
                "text ShopPanel(Clone)/ShopGroup/shop_package/PriceText: 30",
                "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/TitleText: Daily Gift",
                "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/RewardText4: 2",
                "analytics hc_use_sc_bonus value=100 shop_id=shop_coin_x2",
                "text UIManager/Canvas/QuestWinPanel/QuestNameText: Earn twice the coins.",
                "analytics hc_use_quest_cd value=80 shop_id=shop_quest_cd",
                "analytics hc_use_res value=50 shop_id=shop_start_res",
                "analytics hc_use_bag_inc value=30 shop_id=shop_package",
                "text UIManager/Canvas/ShopPanel/ShopGroup/shop_package_2/PriceText: 60");
        Assert.DoesNotContain("exception", output);
        // The ad-reward and x3 rows must never be listed.
        Assert.DoesNotContain("ShopGroup/shop_ad_reward", output);
        Assert.DoesNotContain("ShopGroup/shop_coin_x3", output);
        // Splitting into 7 pieces means six reward panels: gift, food, x2, quest cooldown, start
        // resource and package; the second x2 buy opens none.
        Assert.Equal(7, output.Split("new QuestWinPanel").Length);
        // One charge line proves the second x2 purchase was not sold again.
        Assert.Equal(1, output.Split("analytics hc_use_sc_bonus").Length - 1);

        // The daily gift is drawn from coin 100, diamond 5, food 2 and paid by the reward panel; the pet food is 2.
        int gift = Shown(output.Substring(0, output.IndexOf("text UIManager/Canvas/QuestWinPanel/TitleText: Daily Gift")));
        int coins = Saved(folder, "TotalCoins").GetInt32(), diamonds = Saved(folder, "TotalDiamonds").GetInt32();
        int food = Saved(folder, "TotalFood").GetInt32();
        // Each outcome starts from 500 coins, 40 diamonds left and 10 food plus the pet food's 2;
        // a gift of 100 coins gives 600, one of 5 diamonds gives 45, one of 2 food gives 14.
        Assert.True((gift == 100 && coins == 600 && diamonds == 40 && food == 12)
                    || (gift == 5 && coins == 500 && diamonds == 45 && food == 12)
                    || (gift == 2 && coins == 500 && diamonds == 40 && food == 14), gift + " " + coins + " " + diamonds + " " + food);
        Assert.Equal(2, Saved(folder, "CoinMultiple").GetInt32());
        Assert.Equal(0.5, Saved(folder, "QuestCDPer").GetDouble());
        Assert.Equal(10, Saved(folder, "StartResource").GetInt32());
        Assert.Equal(10, Saved(folder, "GamePackageCapacity").GetInt32());
        // Spaces and line breaks are stripped so only the saved list's content and order are
        // compared.
        Assert.Equal("[\"shop_coin_x2\",\"shop_quest_cd\",\"shop_start_res\",\"shop_package\"]", Saved(folder, "PurchasedShopItem").GetRawText().Replace(" ", "").Replace("\n", "").Replace("\r", ""));
        Assert.Equal(DateTime.Now.Date, Saved(folder, "LastDailyGiftDate").GetDateTime().Date);
        Assert.Equal(DateTime.Now.Date, Saved(folder, "LastDailyPetGiftDate").GetDateTime().Date);

        // Later the same day: no daily rows; the bought x2 row stays listed (VisibleAfterPurchase) but is not sold again;
        // the second bag costs more diamonds than are left, and the box offers the store (unpaid: nothing granted).
        ES2.Save(40, Tag(folder, "TotalDiamonds"));
        string again = GameRun.Play(Town + "send TownHud OpenShopPanel\nframes 2\nsend shop_daily_gift BuyShopItem\n"
                                    + "send shop_coin_x2 BuyShopItem\nsend shop_package_2 BuyShopItem\nframes 2\n"
                                    + "send MessageBox ClickYes\nframes 2\nsend IAPItem(Clone) PurchaseIap\nframes 2\n", folder);
        InOrder(again, "new ShopPanel", "text ShopPanel(Clone)/ShopGroup/shop_package_2/PriceText: 60",
                "text ShopPanel(Clone)/ShopGroup/shop_coin_x2/PriceText: 100", "error no active object shop_daily_gift",
                "new MessageBox", "text UIManager/Canvas/MessageBox/DesText: Not enough diamonds.", "new IAPPanel",
                "text IAPPanel(Clone)/IAPGroup/IAPItem(Clone)/NameText: Pile of Diamonds",
                "purchase com.game.iap_03 failed PaymentDeclined");
        Assert.DoesNotContain("exception", again);
        Assert.DoesNotContain("ShopGroup/shop_daily", again);
        Assert.DoesNotContain("new QuestWinPanel", again);
        // Diamonds and bag capacity stay as they were, since every step of this run was refused.
        Assert.Equal(40, Saved(folder, "TotalDiamonds").GetInt32());
        Assert.Equal(10, Saved(folder, "GamePackageCapacity").GetInt32());

        // A day later both daily rows are back.
        ES2.Save(DateTime.Now.Date.AddDays(-1), Tag(folder, "LastDailyGiftDate"));
        ES2.Save(DateTime.Now.Date.AddDays(-1), Tag(folder, "LastDailyPetGiftDate"));
        string nextDay = GameRun.Play(Town + "send TownHud OpenShopPanel\nframes 2\nsend shop_daily_food BuyShopItem\nframes 2\n", folder);
        InOrder(nextDay, "new ShopPanel", "text ShopPanel(Clone)/ShopGroup/shop_daily_gift/NameText: Daily Gift",
                "text ShopPanel(Clone)/ShopGroup/shop_daily_food/NameText: Pet Food", "new QuestWinPanel",
                "text UIManager/Canvas/QuestWinPanel/RewardText4: 2");
        // The pet food row adds 2 food to the total read after the first run.
        Assert.Equal(food + 2, Saved(folder, "TotalFood").GetInt32());
    }

    [Fact]
    public void EachAdAsksGameADManagerAndThePaymentOfItsTagArrivesWithTheHostsClose()
    {
        // The town HUD's ad (untagged: the shop's ad reward), after a hero trial (tag UnlockTemp) so a stale tag
        // does not swallow it, then the building coins (tag BuildCoin, paid twice). No ad button before the host has an ad.
        string folder = TownSave();
        ES2.Save(new List<string> { "main01" }, Tag(folder, "FinishQuest"));
        ES2.Save(new Dictionary<string, int> { { "Atk1", 1 } }, Tag(folder, "TownBuildingLevel"));
        ES2.Save(new Dictionary<string, DateTime> { { "Atk1", DateTime.Now.AddHours(-1) } }, Tag(folder, "BuildingBonusTime"));
        // The first AdShowButton submit comes before the host reports a loaded ad, so it must fail
        // with "no active object".
        string output = GameRun.Play(Town + "send AdShowButton OnSubmit\nsend GameADManager loadVideoAd true\n"
                                     + "tap Home\nframes 2\nsend UIMaid(Clone) Click\nframes 2\nsend obj_tempUnlock OnSubmit\n"
                                     + "send GameADManager closeVideoAd true\nframes 2\n"
                                     + "send AdShowButton OnSubmit\nsend GameADManager closeVideoAd true\nframes 2\n"
                                     + "send QuestWinPanel OnClick\nframes 2\n"
                                     + "send TownHud ClickBuildCoinButton\nframes 2\nsend CollectAllCoinAd ClickShowAD\n"
                                     + "send GameADManager closeVideoAd true\nframes 2\n", folder);
        Assert.DoesNotContain("exception", output);
        InOrder(output, "error no active object AdShowButton", "new SelectCharacterPanel",
                "text UIManager/Canvas/SelectCharacterPanel/CharacterNameText: Maid, the Swift", "analytics tutorial_step value=SwitchCharacter",
                "new QuestWinPanel", "text UIManager/Canvas/QuestWinPanel/TitleText: Daily Gift", "new CollectAllCoinAd", "sound coin",
                "new QuestWinPanel");
        // The trial lends the maid and selects her without unlocking her.
        Assert.Equal("[\"maid\"]", Saved(folder, "TempUnlockCharacter").GetRawText().Replace(" ", "").Replace("\n", "").Replace("\r", ""));
        Assert.Equal("maid", Saved(folder, "CurrentSelectCharacter").GetString());

        // The HUD ad pays the ShopList "AdReward" row's draw (coin 50 or food 1) and counts the watch.
        int shopReward = Shown(output.Substring(0, output.IndexOf("new CollectAllCoinAd")));
        int coins = Saved(folder, "TotalCoins").GetInt32();
        int food = Saved(folder, "TotalFood").GetInt32();
        // Only one watch is counted even though three ads were closed as finished.
        Assert.Equal(1, Saved(folder, "TodayWatchAdsTimes").GetInt32());
        Assert.Equal(1, Saved(folder, "WatchAdsCount").GetInt32());

        // The building's bonus (Lv1Bonus: 20 or 40 coins) is paid twice and shown as "N x2".
        int bonus = Shown(output);
        Assert.Contains("RewardText4: " + bonus + " x2\n", output);
        Assert.True(bonus == 20 || bonus == 40, "bonus " + bonus);
        // For a shop reward of 50 coins and a bonus of 20, coins must be 500 + 50 + 40 = 590 with
        // food unchanged at 10; a food reward of 1 gives 11 food and coins 500 + 2 × bonus.
        if (shopReward == 50)
            Assert.True(coins == 500 + 50 + 2 * bonus && food == 10, coins + " " + food);
        else
            Assert.True(shopReward == 1 && coins == 500 + 2 * bonus && food == 11, shopReward + " " + coins + " " + food);

        // An ad the host reports as not finished pays nothing, and the button is back; for the building coins it is the
        // plain take.
        string folder2 = TownSave();
        ES2.Save(new List<string> { "main01" }, Tag(folder2, "FinishQuest"));
        ES2.Save(new Dictionary<string, int> { { "Atk1", 1 } }, Tag(folder2, "TownBuildingLevel"));
        ES2.Save(new Dictionary<string, DateTime> { { "Atk1", DateTime.Now.AddHours(-1) } }, Tag(folder2, "BuildingBonusTime"));
        string unfinished = GameRun.Play(Town + "send GameADManager loadVideoAd true\nframes 2\nsend AdShowButton OnSubmit\n"
                                         + "send GameADManager closeVideoAd false\nframes 2\nsend AdShowButton OnSubmit\n"
                                         + "send TownHud ClickBuildCoinButton\nframes 2\nsend CollectAllCoinAd ClickShowAD\n"
                                         + "send GameADManager closeVideoAd false\nframes 2\n", folder2);
        // The button stays active after an unfinished ad, so the second submit does not fail.
        Assert.DoesNotContain("error no active object", unfinished);
        // No reward panel may open before the building panel, since the unfinished HUD ad pays
        // nothing.
        Assert.DoesNotContain("new QuestWinPanel", unfinished.Substring(0, unfinished.IndexOf("new CollectAllCoinAd")));
        Assert.DoesNotContain("exception", unfinished);
        Assert.Equal(0, Saved(folder2, "TodayWatchAdsTimes").GetInt32());
        // The unfinished building ad still pays the plain bonus once, shown without "x2", so coins
        // are 500 plus it.
        int plain = Shown(unfinished);
        Assert.Contains("RewardText4: " + plain + "\n", unfinished);
        Assert.Equal(500 + plain, Saved(folder2, "TotalCoins").GetInt32());
    }

    [Fact]
    public void TheNestListsThePetsHatchesTheChosenOneWithAnEggAndTheTownShowsThePetTakenAlong()
    {
        string folder = TownSave();
        // Tapping obj_Pet before any pet is taken must fail; the later tap in the same script runs
        // after the dog is taken.
        string output = GameRun.Play(Town + "tap obj_Pet\ntap Nest\nframes 2\nsend pet_dog ClickItem\n"
                                     + "send UISelectPetPanel ClickTakePet\nsend UISelectPetPanel ClickHatch\nframes 2\n"
                                     + "send UIOpenPetResult ClickClose\nframes 2\nsend UISelectPetPanel ClickTakePet\ntap obj_Pet\n"
                                     + "send UISelectPetPanel ClickHatch\nsend UISelectPetPanel ClickHatch\n"
                                     + "send UISelectPetPanel Close\nframes 2\n", folder);
        // Each hatch takes one egg, 10 → 9 → 8 → 7; the first unlocks the dog at HP 10 and the
        // hero's HP shows 110, and the second raises the dog's HP to 12.
        InOrder(output, "scene Town", "error cannot tap obj_Pet", "new UISelectPetPanel", "new UISelectPetItem", "new UISelectPetItem",
                "text UISelectPetPanel(Clone)/NameText: Cat", "text UISelectPetPanel(Clone)/HpText: 0",
                "text UISelectPetPanel(Clone)/EggText: 10", "text UIManager/Canvas/UISelectPetPanel/NameText: Dog",
                "sound success", "new UIOpenPetResult", "text UIManager/Canvas/UISelectPetPanel/HpText: 10",
                "text UIManager/Canvas/UISelectPetPanel/EggText: 9", "text UIManager/Canvas/TownHud/playerHpText: 110",
                "text UIManager/Canvas/UISelectPetPanel/HpText: 12", "text UIManager/Canvas/UISelectPetPanel/EggText: 8",
                "text UIManager/Canvas/UISelectPetPanel/EggText: 7");
        Assert.Equal(1, output.Split("error cannot tap obj_Pet").Length - 1);
        // Only the first hatch, which unlocks the dog, opens the result panel.
        Assert.Equal(1, output.Split("new UIOpenPetResult").Length - 1);
        Assert.DoesNotContain("exception", output);
        Assert.Equal("pet_dog", Saved(folder, "CurWithPet").GetString());
        Assert.Equal("[\"pet_dog\",1,1]", Saved(folder, "PetDataItempet_dog").GetRawText().Replace(" ", "").Replace("\n", "").Replace("\r", ""));
        Assert.Equal(1, Saved(folder, "CurUnlockPetCount").GetInt32());
        // The three hatches took food from 10 to 7, matching the egg count shown.
        Assert.Equal(7, Saved(folder, "TotalFood").GetInt32());

        // Back in town the pet walks along; from the hero house, with no eggs left, a hatch offers the shop; the dog,
        // taken again, stays at home.
        ES2.Save(0, Tag(folder, "TotalFood"));
        string again = GameRun.Play(Town + "tap obj_Pet\ntap Home\nframes 2\nsend SelectCharacterPanel ClickCheckPet\nframes 2\n"
                                    + "send pet_cat ClickItem\nsend UISelectPetPanel ClickHatch\nsend MessageBox ClickYes\nframes 2\n"
                                    + "send pet_dog ClickItem\nsend UISelectPetPanel ClickTakePet\nframes 1\ntap obj_Pet\n", folder);
        InOrder(again, "scene Town", "new SelectCharacterPanel", "new UISelectPetPanel",
                "text UISelectPetPanel(Clone)/NameText: Dog", "text UISelectPetPanel(Clone)/HpText: 12",
                "text UIManager/Canvas/UISelectPetPanel/NameText: Cat", "new MessageBox",
                "text UIManager/Canvas/MessageBox/DesText: Not enough materials.", "new ShopPanel",
                "text UIManager/Canvas/UISelectPetPanel/NameText: Dog", "error cannot tap obj_Pet");
        Assert.Equal(1, again.Split("error cannot tap obj_Pet").Length - 1);
        Assert.DoesNotContain("new UIOpenPetResult", again);
        Assert.DoesNotContain("exception", again);
        // The cat was never hatched, so it has no saved data; taking the dog again removes
        // CurWithPet from the save.
        Assert.DoesNotContain("PetDataItempet_cat", File.ReadAllText(Path.Combine(folder, "savedata.txt")));
        Assert.DoesNotContain("CurWithPet", File.ReadAllText(Path.Combine(folder, "savedata.txt")));
    }

    [Fact]
    public void TheGachaSaveKeepsTheFreeDrawAndTheAdDrawsPerDay()
    {
        // Nothing in the program opens UIGachaPanel; its save manager is made at boot: the free draw is backdated ten
        // days (ready), no ad draws used; a new day clears the ad count.
        string folder = GameRun.NewSaveFolder();
        string output = GameRun.Play("frames 60\n", folder);
        Assert.DoesNotContain("exception", output);
        Assert.Equal(DateTime.Now.Date.AddDays(-10), Saved(folder, "GachaLastFreeTime").GetDateTime());
        Assert.Equal(0, Saved(folder, "GachaADCountOneDay").GetInt32());
        Assert.Equal(0, Saved(folder, "GachaList").GetArrayLength());
        DateTime adDate = Saved(folder, "GachaLastADDate").GetDateTime();
        // The ad date is written at boot, so it must be within five minutes of now.
        Assert.True((DateTime.Now - adDate).TotalMinutes < 5, adDate.ToString());

        // The same day keeps the count, the prizes won and the last free draw.
        DateTime free = DateTime.Now.AddHours(-1);
        ES2.Save(2, Tag(folder, "GachaADCountOneDay"));
        ES2.Save(new List<string> { "iap_01", "iap_bundle_01" }, Tag(folder, "GachaList"));
        ES2.Save(free, Tag(folder, "GachaLastFreeTime"));
        GameRun.Play("frames 60\n", folder);
        Assert.Equal(2, Saved(folder, "GachaADCountOneDay").GetInt32());
        Assert.Equal(2, Saved(folder, "GachaList").GetArrayLength());
        // The saved time is turned local with ToLocalTime before it is compared with the local
        // time saved.
        Assert.Equal(free, Saved(folder, "GachaLastFreeTime").GetDateTime().ToLocalTime());

        // The next day the ad draws start again at zero; the rest is kept.
        ES2.Save(DateTime.Now.AddDays(-1), Tag(folder, "GachaLastADDate"));
        GameRun.Play("frames 60\n", folder);
        Assert.Equal(0, Saved(folder, "GachaADCountOneDay").GetInt32());
        Assert.Equal(2, Saved(folder, "GachaList").GetArrayLength());
        Assert.Equal(free, Saved(folder, "GachaLastFreeTime").GetDateTime().ToLocalTime());
    }
}
