/*
 * Enters the town from a save prepared by TownSave, optionally writing values with ES2 first, then
 * reads the save back to check achievements and purchases. GameRun.Play runs with
 * UnityStandIn.Billing declining payment. PlayPaid instead runs Program.Main through
 * GameContext.Run, so that context's billing pays from the start. The last test feeds the byte
 * arrays of GooglePlayTangle and AppleTangle to CrossPlatformValidator, along with a receipt that
 * PaidReceipt obtains through UnityPurchasing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;
using static GameRun;

// Achievements, purchases and receipt keys: GameManager with IAPManager and the billing stand-in.
public class GameManagerTests
{
    /// <summary>
    /// Shared opening: 60 frames of boot, start the game, then 5 frames in the town.
    /// </summary>
    const string Town = "frames 60\nsend GameMain StartGame\nframes 5\n";

    [Fact]
    public void EnteringTheTownUnlocksReachedAchievementsAndTheClaimButtonPaysItsDiamondsOnce()
    {
        string folder = TownSave();
        ES2.Save(100, Tag(folder, "LevelResourceCoin"));
        ES2.Save(49, Tag(folder, "LevelResourceWood"));
        string output = GameRun.Play(Town + "tap Balloon\nframes 2\nsend ClaimButton OnSubmit\nframes 2\nsend ClaimButton OnSubmit\n", folder);

        List<string> unlocked = ES2.LoadList<string>(Tag(folder, "UnlockedAchievement"));
        Assert.Contains("ach_resource_coin", unlocked);   // 100 of 100 coins
        Assert.DoesNotContain("ach_resource_wood", unlocked);   // 49 of 50 wood
        // The reached row's button pays once and is gone; no unreached row shows one.
        InOrder(output, "scene Town", "new AchievementPanel", "text UIManager/Canvas/TownHud/diamondText: 55", "new QuestWinPanel",
                "error no active object ClaimButton");
        Assert.DoesNotContain("exception", output);
        // 55 is the 50 diamonds a TownSave folder starts with (the unpaid-store test shows 50
        // unchanged) plus a claim reward of 5, counted once.
        Assert.Equal(55, ES2.Load<int>(Tag(folder, "TotalDiamonds")));
        Assert.Equal(new List<string> { "ach_resource_coin" }, ES2.LoadList<string>(Tag(folder, "RewardedAchievement")));
    }

    [Fact]
    public void AnOfferOnTheUnpaidStoreGrantsNothingAndSaysSoAndNoTypedCommandReachesGameManager()
    {
        string folder = TownSave();
        // Both GameManager sends are refused, so typed commands can neither report an IAP success
        // nor change the diamond count.
        string output = GameRun.Play(Town + "send GameManager OnIAPSuccess 2\nsend GameManager ChangeDiamonds 7\nsend TownHud OpenOfferPanel\n"
                                     + "frames 2\nsend OfferPanel PurchaseOffer\nframes 2\n", folder);

        InOrder(output, "purchase store ready 12 products", "error send refused: GameManager is the persistent root",
                "error send refused: GameManager is the persistent root", "new OfferPanel", "purchase com.game.offer_new_user failed PaymentDeclined",
                "warning [Warn] IAP purchase of com.game.offer_new_user failed: PaymentDeclined");
        Assert.DoesNotContain("new QuestWinPanel", output);
        // Diamonds, purchase counter, unlocked heroes and the IAP flag all keep their TownSave
        // values, so the declined offer granted nothing.
        Assert.Equal(50, ES2.Load<int>(Tag(folder, "TotalDiamonds")));
        Assert.Equal(0, ES2.Load<int>(Tag(folder, "PurchasedDiamond")));
        Assert.Equal(new List<string> { "shepherd" }, ES2.LoadList<string>(Tag(folder, "UnlockCharacter")));
        Assert.False(ES2.Exists(Tag(folder, "HavePurchaseIAP")));
    }

    [Fact]
    public void WhenTheTestPaysTheStoreTheRowIsGrantedAndShown()
    {
        string folder = TownSave();
        // PlayPaid sets that context's billing to pay before Program.Main starts, so buying the
        // second IAP item succeeds.
        string output = PlayPaid(Town + "send TownHud OpenIAPPanel\nframes 2\nsend IAPItem2(Clone) PurchaseIap\nframes 2\n", folder);

        Assert.Contains("purchase com.game.iap_bundle_05 paid $0.01", output);
        Assert.Contains("new QuestWinPanel", output);
        Assert.Contains("text UIManager/Canvas/TownHud/diamondText: 350", output);
        Assert.DoesNotContain("exception", output);
        // 350 is the starting 50 plus the 300 that PurchasedDiamond records for this bundle.
        Assert.Equal(350, ES2.Load<int>(Tag(folder, "TotalDiamonds")));
        Assert.Equal(300, ES2.Load<int>(Tag(folder, "PurchasedDiamond")));
        Assert.Equal(new List<string> { "shepherd", "maid", "knight" }, ES2.LoadList<string>(Tag(folder, "UnlockCharacter")));
        Assert.True(ES2.Load<bool>(Tag(folder, "HavePurchaseIAP")));
    }

    [Fact]
    public void TheTanglesAreTheValidatorsKeysUndecodedAndPassOnlyTheStoresReceipts()
    {
        // Data() must hand back exactly the bytes held in each class's private static data field,
        // which Hidden reads by reflection.
        byte[] google = GooglePlayTangle.Data();
        byte[] apple = AppleTangle.Data();
        Assert.Equal(Hidden(typeof(GooglePlayTangle)), google);
        Assert.Equal(Hidden(typeof(AppleTangle)), apple);

        string receipt = PaidReceipt("com.game.iap_01");
        // A receipt paid through PaidReceipt must validate to exactly one purchase carrying the
        // requested product id.
        CrossPlatformValidator validator = new CrossPlatformValidator(google, apple, null);
        Assert.Equal("com.game.iap_01", Assert.Single(validator.Validate(receipt)).productID);
        // Validation must throw IAPSecurityException both for an empty Google key and for a
        // receipt altered by inserting a character after GPA.
        Assert.Throws<IAPSecurityException>(() => new CrossPlatformValidator(new byte[0], apple, null).Validate(receipt));
        Assert.Throws<IAPSecurityException>(() => validator.Validate(receipt.Replace("GPA.", "GPA.0")));
    }

    /// <summary>The bytes the Tangle class holds, as written in its file.</summary>
    static byte[] Hidden(Type tangle)
    {
        // The field is private and static, so it is read with NonPublic and Static flags and a
        // null instance.
        return (byte[])tangle.GetField("data", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>A receipt from the billing stand-in, paid by this test's own call and set back to unpaid after.</summary>
    static string PaidReceipt(string productId)
    {
        Listener listener = new Listener();
        // The controller is used right after this call, so OnInitialized must already have run by
        // the time Initialize returns.
        UnityPurchasing.Initialize(listener, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct(productId, ProductType.Consumable));
        // The finally resets the flag even if the purchase throws, so paying does not carry over
        // into other tests.
        UnityStandIn.Billing.PayForTests = true;
        try
        {
            listener.controller.InitiatePurchase(productId);
        }
        finally
        {
            UnityStandIn.Billing.PayForTests = false;
        }
        // ProcessPurchase stored the receipt during InitiatePurchase; it stays null if the
        // purchase failed, because OnPurchaseFailed records nothing.
        return listener.receipt;
    }

    /// <summary>
    /// Keeps only the controller and the last receipt and ignores failures, so a failed setup shows
    /// up as a null controller or a null receipt.
    /// </summary>
    class Listener : IStoreListener
    {
        public IStoreController controller;
        public string receipt;

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) { this.controller = controller; }
        public void OnInitializeFailed(InitializationFailureReason error) { }
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { receipt = e.purchasedProduct.receipt; return PurchaseProcessingResult.Complete; }
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p) { }
    }

    /// <summary>
    /// The start program run in its own collectible load context (its own engine, game and stand-ins), so this test's
    /// call can set that context's billing stand-in to pay before the game starts. Returns what it printed.
    /// </summary>
    static string PlayPaid(string commands, string persistent)
    {
        // The commands are written to a file beside the save folder, because Program.Main reads
        // them through --script.
        string script = persistent + ".script";
        File.WriteAllText(script, commands);
        return (string)GameContext.Run(typeof(GameManagerTests), nameof(PlayPaidInside), script, persistent);
    }

    static string PlayPaidInside(string script, string persistent)
    {
        // This runs inside the new load context, so only that run's billing pays while the calling
        // context stays unpaid.
        UnityStandIn.Billing.PayForTests = true;
        StringWriter screen = new StringWriter();
        UnityStandIn.Output.Writer = screen;
        // Set before Main starts, so cache files land under the save folder.
        UnityEngine.Application.temporaryCachePath = Path.Combine(persistent, "cache");
        // Seed 0 fixes the run's randomness; everything printed goes to the StringWriter installed
        // as Output.Writer and is returned.
        Program.Main(new[] { "--data", Path.Combine(GameRun.Repo, "001_Spine", "Assets"), "--persistent", persistent, "--seed", "0", "--script", script });
        return screen.ToString();
    }
}
