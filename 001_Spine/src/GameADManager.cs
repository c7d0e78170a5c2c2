/*
 * Connects Unity to an Android activity class for rewarded video and interstitial ads. Awake keeps
 * the first instance as the singleton and looks up the Java class, and Start asks that class to
 * prepare both ad types. The Java side reports readiness through loadVideoAd and
 * loadInterstitialAd and reports results through closeVideoAd and closeInterstitialAd, each with a
 * "true" or "false" string. The Play methods store a tag and one callback, then show a video if
 * one is ready and an interstitial otherwise. On close, ADCallBackCommon sends the result either
 * to that callback or, for an untagged ad, to a reward chosen from the current game state.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameADManager : MonoBehaviour
{
    private static GameADManager _ins = null;

    /// <summary>
    /// Only one callback is held at a time. A new Play call replaces any callback that has not yet
    /// been answered.
    /// </summary>
    private Action<bool> heyzapCall;
    private static AndroidJavaClass instance_context;

    private bool _adVideoState;
    private bool _adInterState;
    private string _curADTag;
    #region static Instance

    public static GameADManager Instance
    {
        get { return _ins; }
    }

    #endregion

    private void Awake()
    {
        // Later instances return here and leave both the singleton and the Java class as they are.
        if (_ins != null)
            return;
        
        if (_ins == null)
        {
            _ins = this;
        }

        try
        {
            // If the lookup throws, for example off Android, the error is logged and
            // instance_context stays null. Every later Java call then checks for null and is
            // skipped.
            instance_context = new AndroidJavaClass("io.obtatra.maze.UnityPlayerActivity");
        }
        catch (Exception ex)
        {
            String str = string.Format("AD initialize Failed. Reason:{0}", ex.ToString());
            Log.Error(str);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (instance_context != null)
        {
            instance_context.CallStatic("initVideoAd");
            instance_context.CallStatic("initInterstitialAd");
        }
    }

    #region callback

    /// <summary>
    /// Only a completed ad pays out; an incomplete one is reported as failed to a waiting callback
    /// and still falls through to restart the background music.
    /// </summary>
    private void ADCallBackCommon(string adState,string adTag)
    {
        if (adState.Equals("incentivized_result_complete"))
        {
            // A null tag is treated as empty, so it matches no tag name and falls into the
            // untagged reward branch below.
            if (adTag == null)
            {
                adTag = string.Empty;
            }
            // Each tagged branch calls the callback with true and then clears it, so a callback is
            // answered at most once. AdDoor also logs analytics, but only when a callback was
            // waiting.
            if (adTag.Equals(EnumADTagType.AdDoor.ToString()))
            {
                if (heyzapCall != null)
                {
                    heyzapCall.Invoke(true);
                    AnalyticeManager.SendEvent(AnalyticeEvent.ad_watch_endless, GameManager.CurrentQuestLevelInfo.key);
                }

                heyzapCall = null;
            }
            else if (adTag.Equals(EnumADTagType.UnlockTemp.ToString()))
            {
                if (heyzapCall != null)
                {
                    heyzapCall.Invoke(true);
                }

                heyzapCall = null;
            }
            else if (adTag.Equals(EnumADTagType.Gacha.ToString()))
            {
                if (heyzapCall != null)
                {
                    heyzapCall.Invoke(true);
                }

                heyzapCall = null;
            }else if (adTag.Equals(EnumADTagType.TownInter.ToString()) || adTag.Equals(EnumADTagType.BuildCoin.ToString()))
            {
                if (heyzapCall != null)
                {
                    heyzapCall.Invoke(true);
                }

                heyzapCall = null;
            }
            else
            {
                // An untagged ad is rewarded by context. With no LevelManager, the reward is given
                // outside a level. If the game-over panel is showing, the player is revived.
                // Otherwise the level-win coin bonus is paid.
                if (LevelManager.Instance == null)
                {
                    ADCallBackoutLevel();
                }
                else if (UIManager.Instance.IsShowing(UINames.UI_GAMEOVER_PANEL))
                {
                    ADCallBackLevelOver();
                }
                else
                {
                    ADCallBackLevelResult();
                }
            }
        }
        else if (heyzapCall != null)
        {
            // An ad that did not finish is reported to the one that asked for it, once.
            heyzapCall.Invoke(false);
            heyzapCall = null;
        }

        //播放背景音乐
        GameSoundManager.Instance.PlayCurrentMusic();
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownAd, new EventArgs());
    }

    private void ADCallBackLevelResult()
    {
        // For example, a level coin of 50 and a quest reward of 100 give 150. With CoinMultiple 2
        // and LevelWinAdRate 1.5 this becomes 450, and the cast drops any fraction.
        int rawReward = LevelManager.Instance.GetLevelCoin() +
                        GameManager.CurrentQuestLevelInfo.RewardCoin;
        int reward =
            (int) ((rawReward)*SaveDataManager.Instance.CoinMultiple *
                   LevelManager.Instance.LevelWinAdRate);
        SaveDataManager.Instance.ChangeCoins(reward);

        GameEventDispatcher.Instance.Call(EventNames.UpdateLevelWinPanel, new EventArgs());
        AnalyticeManager.SendEvent(AnalyticeEvent.sc_get_ad,
                                   new AnalyticeEventParam[]
                                   {
                                       new AnalyticeEventParam(AnalyticeEvent.value, reward),
                                       new AnalyticeEventParam(AnalyticeEvent.type, "quest")
                                   });
        AnalyticeManager.SendEvent(AnalyticeEvent.ad_watch_coin, GameManager.CurrentQuestLevelInfo.key);
    }

    private void ADCallBackLevelOver()
    {
        // Marks the ad revive as used before reviving the player and closing the game-over panel.
        LevelManager.Instance.HaveReviveByAds = true;
        LevelManager.Instance.GetPlayer().PlayerRevive(false);
        UIManager.Instance.CloseUI(UINames.UI_GAMEOVER_PANEL);

        AnalyticeManager.SendEvent(AnalyticeEvent.ad_watch_revive, GameManager.CurrentQuestLevelInfo.key);
    }

    private void ADCallBackoutLevel()
    {
        GameObject obj = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
        UIQuestWinPanel uiPanel = obj.GetComponent<UIQuestWinPanel>();
        // The panel is given the reward type and amount from GameManager.
        uiPanel.Init(GameManager.AdRewardType, GameManager.AdRewardNum);

        // Both the daily and the total watch counters are increased before the achievement check
        // reads them.
        SaveDataManager.Instance.AddWatchAds();
        SaveDataManager.Instance.AddTotalWatchAds();
        GameManager.Instance.CheckWatchAdsAchievement();

        // Analytics depend on the reward type. "coin" sends the sc event with type "shop", "food"
        // sends nothing, and any other type sends the hc event with today's watch count.
        if (GameManager.AdRewardType == "coin")
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.sc_get_ad,
                                       new AnalyticeEventParam[]
                                       {
                                           new AnalyticeEventParam(AnalyticeEvent.value, GameManager.AdRewardNum),
                                           new AnalyticeEventParam(AnalyticeEvent.type, "shop")
                                       });
        }else if (GameManager.AdRewardType == "food")
        {
            
        }
        else
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_get_ad,
                                       new AnalyticeEventParam[]
                                       {
                                           new AnalyticeEventParam(AnalyticeEvent.value, GameManager.AdRewardNum),
                                           new AnalyticeEventParam(AnalyticeEvent.times,
                                               SaveDataManager.Instance.GetDailyWatchAds())
                                       });
        }
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateShopPanel, new EventArgs());
    }

    #endregion

    /// <summary>
    /// Returns false whenever GameManager.ShowAdControl is off. A video request accepts either ad
    /// type being ready, because the Play methods fall back to an interstitial.
    /// </summary>
    public bool CheckHeyzapState(bool isvideo=true)
    {
        if (!GameManager.ShowAdControl)
        {
            return false;
        }
        
        if (isvideo)
        {
            return _adVideoState || _adInterState;
        }

        return _adInterState;
    }

    public void PlayADInter(string tagStr,Action<bool> actionCall)
    {
        _curADTag = tagStr;
        // The tag and callback are stored even when no interstitial is ready. Nothing is shown
        // then, and the callback waits until the next close or a later Play call.
        heyzapCall = actionCall;
        if (_adInterState)
        {
            showInterstitialAd();
        }
    }

    public void PlayHeyZapDefault()
    {
        // Clearing the tag and callback sends a completed ad to the untagged, context-based
        // reward.
        _curADTag = null;
        heyzapCall = null;
        if (_adVideoState)
        {
            showVideoAd();
        }else if (_adInterState)
        {
            showInterstitialAd();
        }
    }

    public void PlayHeyzapWithTag(string tagStr, Action<bool> actionCall)
    {
        _curADTag = tagStr;
        heyzapCall = actionCall;
        if (_adVideoState)
        {
            showVideoAd();
        }else if (_adInterState)
        {
            showInterstitialAd();
        }
    }

    public void loadVideoAd(string vars)
    {
        // Any string other than exactly "true" marks the ad type as not ready.
        _adVideoState = vars.Equals("true") ? true : false;
    }

    public void loadInterstitialAd(string vars)
    {
        _adInterState = vars.Equals("true") ? true : false;
    }

    public void showVideoAd()
    {
        if (_adVideoState)
        {
            if (instance_context != null)
            {
                instance_context.CallStatic("showVideoAd");
            }
        }
    }

    public void showInterstitialAd()
    {
        if (_adInterState)
        {
            if (instance_context != null)
            {
                instance_context.CallStatic("showInterstitialAd");
            }
        }
    }

    /// <summary>
    /// Both close handlers read the last stored tag. The tag is not cleared after use, so it stays
    /// until the next Play call.
    /// </summary>
    public void closeVideoAd(string vars)
    {
        bool b = vars.Equals("true") ? true : false;

        // These states are the ones ADCallBackCommon checks. Only "true" counts as a completed,
        // rewarded ad.
        string adState = b ? "incentivized_result_complete" : "incentivized_result_incomplete";

        ADCallBackCommon(adState,_curADTag);
    }

    public void closeInterstitialAd(string vars)
    {
        bool b = vars.Equals("true") ? true : false;

        string adState = b ? "incentivized_result_complete" : "incentivized_result_incomplete";

        ADCallBackCommon(adState,_curADTag);
    }


    /// <summary>
    /// Tags are matched by comparing these names, via ToString, with the stored tag string.
    /// </summary>
    public enum EnumADTagType
    {
        AdDoor,
        UnlockTemp,
        Gacha,
        TownInter,
        BuildCoin,
    }
}
