/*
 * Defines string constants for analytics event names and other names, and a component that passes
 * each event on to every analytics back end in a static list. Init fills the list with a single
 * UnityAnalyticsInstance and initializes it; the static SendEvent overloads loop over the list and
 * forward the call unchanged; OnDestroy empties the list and sets it to null. Because the list is
 * static, callers need no reference to the component, but events sent before Init or after
 * OnDestroy are dropped without error.
 */
using System.Collections;
using System.Collections.Generic;

public class AnalyticeEvent
{
    /// <summary>
    /// Each value equals its own field name; the fields are static but not readonly, so assigning
    /// one changes the string for every later caller.
    /// </summary>
    public static string main_quest_success = "main_quest_success";
    public static string tutorial_step = "tutorial_step";
    public static string quest_start = "quest_start";
    public static string quest_success = "quest_success";
    public static string quest_fail = "quest_fail";
    public static string sc_get_total = "sc_get_total";
    public static string sc_get_quest = "sc_get_quest";
    public static string sc_get_exchange = "sc_get_exchange";
    public static string sc_get_building = "sc_get_building";
    public static string sc_get_ad = "sc_get_ad";
    public static string sc_use_total = "sc_use_total";
    public static string sc_use_unlock_char = "sc_use_unlock_char";
    public static string sc_use_recipe_upg = "sc_use_recipe_upg";
    public static string sc_use_building_upg = "sc_use_building_upg";
    public static string hc_get_total = "hc_get_total";
    public static string hc_get_iap = "hc_get_iap";
    public static string hc_get_quest = "hc_get_quest";
    public static string hc_get_ad = "hc_get_ad";
    public static string hc_get_achievement = "hc_get_achievement";
    public static string hc_use_total = "hc_use_total";
    public static string hc_use_hero_unlock = "hc_use_hero_unlock";
    public static string hc_use_hero_upg = "hc_use_hero_upg";
    public static string hc_use_bag_inc = "hc_use_bag_inc";
    public static string hc_use_quest_cd = "hc_use_quest_cd";
    public static string hc_use_sc_bonus = "hc_use_sc_bonus";
    public static string hc_use_exchange_sc = "hc_use_exchange_sc";
    public static string hc_use_revive = "hc_use_revive";
    public static string hc_use_res = "hc_use_res";
    public static string ad_watch_revive = "ad_watch_revive";
    public static string ad_watch_shop = "ad_watch_shop";
    public static string ad_watch_coin = "ad_watch_coin";
    public static string tutorial_level_start = "tutorial_level_start";
    public static string play_comic = "play_comic";
    public static string tutorial_show_message = "tutorial_show_message";
    public static string iap_success = "iap_success";
    public static string iap_fail = "iap_fail";
    public static string ad_watch_endless = "ad_watch_endless";

    public static string quest_id = "quest_id";
    public static string level = "level";
    public static string value = "value";
    public static string shop_id = "shop_id";
    public static string hero_id = "hero_id";
    public static string recipe_id = "recipe_id";
    public static string building_name = "building_name";
    public static string iap_id = "iap_id";
    public static string times = "times";
    public static string building_id = "building_id";
    public static string type = "type";
    public static string achievement_id = "achievement_id";
};

public class AnalyticeManager : BehaviourEx
{
    /// <summary>
    /// Null until Init runs and again after OnDestroy; the guards in every SendEvent overload
    /// depend on this.
    /// </summary>
    static List<AnalyticeInstance> _analytizers;

    public override void Init(BehaviourExPool pool)
    {
        base.Init(pool);
        // A new list is built on each Init, so a second Init replaces the earlier back ends
        // instead of adding copies of them.
        _analytizers = new List<AnalyticeInstance>();
        _analytizers.Add(new UnityAnalyticsInstance());
        foreach (AnalyticeInstance analytizer in _analytizers)
        {
            analytizer.Init();
        }
    }

    protected override void OnDestroy()
    {
        _analytizers.Clear();
        _analytizers = null;
    }

    public static void SendEvent(string eventName)
    {
        // The null check covers sends made before Init or after OnDestroy: the event is skipped
        // and nothing throws.
        if(null != _analytizers && _analytizers.Count > 0)
        {
            foreach (AnalyticeInstance analytizer in _analytizers)
            {
                analytizer.SendEvent(eventName);
            }
        }
    }

    /// <summary>
    /// The object is passed through as it is; how it is read is left to each back end.
    /// </summary>
    public static void SendEvent(string eventName, object param)
    {
        if (null != _analytizers && _analytizers.Count > 0)
        {
            foreach (AnalyticeInstance analytizer in _analytizers)
            {
                analytizer.SendEvent(eventName, param);
            }
        }
    }

    /// <summary>
    /// By C# overload rules, a single AnalyticeEventParam argument, or a literal null, binds here
    /// rather than to the object overload, because AnalyticeEventParam and its array type are
    /// closer matches than object.
    /// </summary>
    public static void SendEvent(string eventName, params AnalyticeEventParam[] parameters)
    {
        if (null != _analytizers && _analytizers.Count > 0)
        {
            foreach (AnalyticeInstance analytizer in _analytizers)
            {
                analytizer.SendEvent(eventName, parameters);
            }
        }
    }
}
