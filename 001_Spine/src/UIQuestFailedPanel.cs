/*
 * Fills the game-over panel for either an endless run or a quest level, then handles its actions.
 * Awake picks the layout from GameManager.IsEndlessLevel. The endless view shows progress, a coin
 * or diamond reward and a four-part score passed to SaveBestEndlessScore, with the revive options
 * hidden. The quest view shows progress, rewards and the revive price, and greys the ad button
 * when an ad revive is not possible. AdsContinue and DiamondContinue revive the player; OnClick
 * banks the level's coins and returns to town.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class UIQuestFailedPanel : UIPanel
{
    public Text LevelText;
    public Text QuestCoinText;
    public Text QuestDiamondText;
    public Text LevelCoinText;
    public Text ReviveDiamondText;
    public Image AdsButtonImage;
    public Transform LevelCoinObj;
    public GameObject ContinueObject;

    public GameObject MainQuestObject;
    public GameObject EndlessQuestObject;
    public Text EndlessLevelText;
    public Text EndlessQuestRewardText;
    public Text EndlessLevelCoinText;
    public Text EndlessScoreText;
    public Text EndlessScoreText2;

    public GameObject EndlessDiamondObject;
    public GameObject EndlessCoinObject;

    void Awake()
    {
        if (GameManager.IsEndlessLevel)
        {
            MainQuestObject.SetActive(false);
            EndlessQuestObject.SetActive(true);
            // The level is shown 1-based against the endless list size, so index 4 of 20 reads "5
            // / 20".
            EndlessLevelText.text = string.Empty + (LevelManager.Instance.GetCurrentLevel() + 1) + " / " + DataManager.Instance.EndlessListCount;

            EndlessLevelCoinText.text = string.Empty + LevelManager.Instance.GetLevelCoin();
            // An already-passed difficulty pays coins and a new one pays diamonds. Either setting
            // is multiplied by the difficulty, so a setting of 10 at difficulty 3 shows 30.
            if (SaveDataManager.Instance.PassEndlessDifficult >= GameManager.CurrentEndlessDifficult)
            {
                EndlessCoinObject.SetActive(true);
                EndlessQuestRewardText.text = string.Empty + DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardCoin")).GetValue()
                * GameManager.CurrentEndlessDifficult;
            }
            else
            {
                EndlessDiamondObject.SetActive(true);
                EndlessQuestRewardText.text = string.Empty + DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessRewardDiamond")).GetValue()
                    * GameManager.CurrentEndlessDifficult;
            }
            // Each score part is a configured weight times a run counter; for example, a level
            // weight of 100 at endless level 5 gives 500. The total is the sum of the four parts.
            int levelScore = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessLevelScore")).GetValue()
                 * LevelManager.Instance.GetEndlessCurrentLevel();
            int exploreScore = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessExploreScore")).GetValue()
                * LevelManager.Instance.GetExploreCell();
            int huntScore = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessHuntScore")).GetValue()
                * LevelManager.Instance.GetKillEnemy();
            int coinScore = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("EndlessCoinScore")).GetValue()
                * LevelManager.Instance.GetLevelCoin();
            int totalScore = levelScore + exploreScore + huntScore + coinScore;
            // Labels and values go into two texts line by line, so the nth line of each belongs
            // together.
            EndlessScoreText.text = string.Empty + L10n.Table["ids_score_level"] + '\n'
                + L10n.Table["ids_score_explore"] + '\n' + L10n.Table["ids_score_hunt"] + '\n' + L10n.Table["ids_score_coin"] + '\n' + L10n.Table["ids_score_total"];
            EndlessScoreText2.text = string.Empty + levelScore + '\n' + exploreScore + '\n' + huntScore + '\n' + coinScore + '\n' + totalScore;
            SaveDataManager.Instance.SaveBestEndlessScore(totalScore);
            // Endless runs offer no revive, so the continue and ad buttons are hidden.
            ContinueObject.SetActive(false);
            AdsButtonImage.gameObject.SetActive(false);
        }
        else
        {
            MainQuestObject.SetActive(true);
            EndlessQuestObject.SetActive(false);
            // Progress within the quest is the current level minus the quest's start level plus 2,
            // so level 10 in a quest starting at 9 shows 3. Dynamic levels also subtract the saved
            // dynamic start level.
            int currentLevel = LevelManager.Instance.GetCurrentLevel() - GameManager.CurrentQuestLevelInfo.QuestLevel + 2;
            if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel())
                currentLevel -= SaveDataManager.Instance.GetDynamicStartLevel();
            LevelText.text = string.Empty + currentLevel + "/" + GameManager.CurrentQuestLevelInfo.QuestPassLevel();
            QuestCoinText.text = string.Empty + GameManager.CurrentQuestLevelInfo.RewardCoin;
            QuestDiamondText.text = string.Empty + GameManager.CurrentQuestLevelInfo.RewardDiamond;
            LevelCoinText.text = string.Empty + LevelManager.Instance.GetLevelCoin();
            // Shifts the coin group left by 10 units per digit beyond the first, counting at most
            // six digits. "1234" gives adjust 3 and x = -30; a single digit leaves the position
            // unchanged.
            int adjust = Mathf.Clamp(LevelCoinText.text.Length, 0, 6) - 1;
            if (adjust > 0)
            {
                LevelCoinObj.localPosition = new Vector2(adjust * -10f, LevelCoinObj.localPosition.y);
            }
            BasicSettingInfo rivive = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("ReviveDiamond"));
            // The revive price grows linearly with diamond revives this level: a base of 5 after
            // two revives costs 5 * 3 = 15. DiamondContinue recomputes the same value.
            int reviveCost = rivive.GetValue() * (1 + LevelManager.Instance.DiamondReviveTimes);
            ReviveDiamondText.text = string.Empty + reviveCost;
            // While the player still has HP, the diamond continue option is hidden.
            if (LevelManager.Instance.GetPlayer().ActorHP > 0)
            {
                ContinueObject.SetActive(false);
            }
            // Grey only marks the button; AdsContinue repeats the checks when clicked.
            if (Heyzap.HZIncentivizedAd.IsAvailable() && GameADManager.Instance.CheckHeyzapState(true) && !LevelManager.Instance.HaveReviveByAds)
            {
                AdsButtonImage.color = Color.white;
            }
            else
            {
                AdsButtonImage.color = Color.gray;
            }
        }
    }

    public void HandleScoreReported(bool success)
    {
        Debug.Log("*** HandleScoreReported: success = " + success);
    }

    public void AdsContinue()
    {
        // Only one ad revive is allowed per level, tracked by HaveReviveByAds.
        if ( LevelManager.Instance.HaveReviveByAds)
        {
            return;
        }
        if (Heyzap.HZIncentivizedAd.IsAvailable() && GameADManager.Instance.CheckHeyzapState(true))
        {
            GameSoundManager.Instance.StopMusic();
            GameADManager.Instance.PlayHeyZapDefault();
        }
        else
        {
            Log.Debug("No availbale Ads");
        }
    }

    public void DiamondContinue()
    {
        BasicSettingInfo rivive = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("ReviveDiamond"));
        int reviveCost = rivive.GetValue() * (1 + LevelManager.Instance.DiamondReviveTimes);
        // On success the counter is raised after the revive, so the next diamond revive costs one
        // more base price. The game-over panel is then closed.
        if (SaveDataManager.Instance.TotalDiamonds >= reviveCost)
        {
            SaveDataManager.Instance.ChangeDiamonds(-reviveCost);
            LevelManager.Instance.GetPlayer().PlayerRevive(false);
            LevelManager.Instance.DiamondReviveTimes++;
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_use_revive, new AnalyticeEventParam[] { new AnalyticeEventParam(AnalyticeEvent.value, reviveCost),
                new AnalyticeEventParam(AnalyticeEvent.quest_id, GameManager.CurrentQuestLevelInfo.key) });
            UIManager.Instance.CloseUI(UINames.UI_GAMEOVER_PANEL);
        }
        else
        {
            // Any open message box is closed first; the new one offers the IAP panel.
            UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_diamond"], UIManager.Instance.OpenIapPanel, UIManager.Instance.CloseMessageBox);
        }
    }

    public void OnClick()
    {
        // Level coins times CoinMultiple is added to the coin total and also recorded through
        // AddLevelResourceCoin; for example, 120 coins at a multiple of 2 credits 240.
        SaveDataManager.Instance.ChangeCoins(LevelManager.Instance.GetLevelCoin() * SaveDataManager.Instance.CoinMultiple);

        SaveDataManager.Instance.AddLevelResourceCoin(LevelManager.Instance.GetLevelCoin() * SaveDataManager.Instance.CoinMultiple);
        // Only quest runs report sc_get_quest with the quest key.
        if (!GameManager.IsEndlessLevel)
        {
            // Analytice
            AnalyticeManager.SendEvent(AnalyticeEvent.sc_get_quest, new AnalyticeEventParam[] { new AnalyticeEventParam(AnalyticeEvent.value,
                (LevelManager.Instance.GetLevelCoin() * SaveDataManager.Instance.CoinMultiple)),
                new AnalyticeEventParam(AnalyticeEvent.quest_id, GameManager.CurrentQuestLevelInfo.key) });
        }
        LevelManager.Instance.BackToTown();
    }
}
