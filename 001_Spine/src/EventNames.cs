/// <summary>
/// Holds string keys that name game events, one static readonly field per event, each value spelled
/// exactly like its field. Because the fields are static readonly rather than const, they are read
/// at run time and cannot serve as switch case labels. The keys are grouped into HUD, panel, level,
/// tutorial, purchase and pet sets.
/// </summary>
public class EventNames
{
    /// <summary>
    /// These are HUD refresh keys, and UpdateTownHudTex is a separate key from UpdateTownHud, so a
    /// listener on one does not receive the other.
    /// </summary>
    public static readonly string UpdatePlayerHud = "UpdatePlayerHud";
    public static readonly string UpdateTownHud = "UpdateTownHud";
    public static readonly string UpdateTownHudTex = "UpdateTownHudTex";

    public static readonly string UpdatePropPanel = "UpdatePropPanel";
    /// <summary>
    /// The value keeps the field's own spelling, "UpdatEquipPanel", so any literal used in place of
    /// this field must match it letter for letter.
    /// </summary>
    public static readonly string UpdatEquipPanel = "UpdatEquipPanel";

    public static readonly string EnterLevel = "EnterLevel";
    public static readonly string ChooseItem = "ChooseItem";
    public static readonly string HideHud = "HideHud";

    public static readonly string LanguageChanged = "LanguageChanged";
    public static readonly string ChooseCharacter = "ChooseCharacter";   
    public static readonly string UpdateTownBuilding = "UpdateTownBuilding";
    public static readonly string UpdateShopPanel = "UpdateShopPanel";

    public static readonly string ShowSkillTutorial = "ShowSkillTutorial";    // 技能指引面板
    public static readonly string ShowCraftTutorial = "ShowCraftTutorial";   // 升级指引面板
    public static readonly string ShowPropTutorial = "ShowPropTutorial";   // 道具指引面板

    /// <summary>
    /// A purchase and a failed purchase are two separate keys, so each outcome needs its own
    /// listener.
    /// </summary>
    public static readonly string IAPBuy = "IAPBuy";
    public static readonly string IAPBuyFailed = "IAPBuyFailed";

    public static readonly string UpdateIapPrice = "UpdateIapPrice";

    /// <summary>
    /// Show and hide are two separate keys rather than one key with a flag argument.
    /// </summary>
    public static readonly string ShowIapLoadingPanel = "ShowIapLoadingPanel";
    public static readonly string HideIapLoadingPanel = "HideIapLoadingPanel";

    public static readonly string UpdateAchievementPanel = "UpdateAchievementPanel";
    public static readonly string UpdateLevelWinPanel = "UpdateLevelWinPanel";
    public static readonly string UpdateIapPanel = "UpdateIapPanel";

    /// <summary>
    /// UpdateChosseHero and UpateBuildCoin are matched by these exact strings, so reading the
    /// fields is the only reliable way to get them.
    /// </summary>
    public static readonly string UpdateChosseHero = "UpdateChosseHero";
	public static readonly string UpdateChoosePet = "UpdateChoosePet";
    public static readonly string UpdatePetEgg = "UpdatePetEgg";
	public static readonly string CloseOpenPetResult = "CloseOpenPetResult";
    public static readonly string UpateBuildCoin = "UpateBuildCoin";
    public static readonly string UpdateTownAd = "UpdateTownAd";
}
