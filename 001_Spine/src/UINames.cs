/*
 * Holds string keys for UI panels, one static readonly field per panel. The value text often
 * differs from the field name: for example, UI_CHARACTER_PANEL holds "SelectCharacterPanel" and
 * UI_AGREEMENT holds "EULA". Callers should read the field rather than derive the string from its
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINames
{
    /// <summary>
    /// Values are bare names, with no path or extension.
    /// </summary>
    public static readonly string UI_HUD = "Hud";
    /// <summary>
    /// UI_CRAFT and UI_CRAFT_PANEL are distinct keys, "Craft" and "CraftPanel".
    /// </summary>
    public static readonly string UI_CRAFT = "Craft";
    public static readonly string UI_EVENT_PANEL = "EventPanel";
    public static readonly string UI_SHRINE_PANEL = "ShrinePanel";
    public static readonly string UI_MESSAGE_BOX = "MessageBox";
    public static readonly string UI_PACKAGE_PANEL = "PackagePanel";
    public static readonly string UI_CRAFT_PANEL = "CraftPanel";
    public static readonly string UI_CHEAT_PANEL = "CheatPanel";
    public static readonly string UI_RD_PANEL = "RDPanel";
    public static readonly string UI_TOWN_HUD = "TownHud";
    public static readonly string UI_UPGRADE_PANEL = "UpgradePanel";
    public static readonly string UI_STATUE_PANEL = "StatuePanel";
    public static readonly string UI_MISSION_PANEL = "MissionPanel";
    public static readonly string UI_QUESTWIN_PANEL = "QuestWinPanel";
    public static readonly string UI_USEPROP_PANEL = "UsePropPanel";
    public static readonly string UI_QUEST_PANEL = "QuestPanel";
    public static readonly string UI_RESEARCH_COMPLETE_PANEL = "ResearchCompletePanel";
    public static readonly string UI_RELICS_PANEL = "RelicsPanel";
    public static readonly string UI_CHARACTER_PANEL = "SelectCharacterPanel";
    public static readonly string UI_GAMEOVER_PANEL = "GameOverPanel";
    public static readonly string UI_SETTING_PANEL = "SettingPanel";
    public static readonly string UI_STORAGE_PANEL = "StoragePanel";
    public static readonly string UI_RECIPE_PANEL = "RecipePanel";
    /// <summary>
    /// The word order differs from the field, so UI_BUILDING_UPGRADE_PANEL maps to
    /// "UpgradeBuildingPanel".
    /// </summary>
    public static readonly string UI_BUILDING_UPGRADE_PANEL = "UpgradeBuildingPanel";
    public static readonly string UI_IAP_PANEL = "IAPPanel";
    public static readonly string UI_SHOP_PANEL = "ShopPanel";
    public static readonly string UI_ACHIEVEMENT_PANEL = "AchievementPanel";
    /// <summary>
    /// This is the only field with mixed case in its name, and its value is "OfferPanel".
    /// </summary>
    public static readonly string UI_Offer_PANEL = "OfferPanel";
    public static readonly string UI_RATE_PANEL = "RatePanel";
    public static readonly string UI_CREDITS_PANEL = "CreditsPanel";
    public static readonly string UI_START_ENDLESS_PANEL = "StartEndlessPanel";
    public static readonly string UI_ENDLESSWIN_PANEL = "EndlessWinPanel";
    public static readonly string UI_ENDLESS_CHOOSEHERO_PANEL = "EndlessChooseHeroPanel";
    /// <summary>
    /// "MessageBoxAd" is a separate key from UI_MESSAGE_BOX's "MessageBox".
    /// </summary>
    public static readonly string UI_MESSAGEAD_BOX = "MessageBoxAd";
    /// <summary>
    /// The two pet keys carry a "UI" prefix in their values, unlike every other entry.
    /// </summary>
    public static readonly string UI_SELECT_PET = "UISelectPetPanel";
	public static readonly string UI_OPEN_PET = "UIOpenPetResult";
    public static readonly string UI_AGREEMENT = "EULA";
    /// <summary>
    /// The value "CollectAllCoinAd" reads differently from the field name.
    /// </summary>
    public static readonly string UI_GETBUILD_COIN = "CollectAllCoinAd";
}
