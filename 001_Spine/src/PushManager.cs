/*
 * Schedules local reminder notifications and keeps one instance alive across scenes. Each Push
 * method goes through NotificationMessage, which drops the request when pushes are off in save
 * data or the time is not in the future. StartPush queues three kinds of reminder: login reminders
 * from a comma list of day offsets, a new-user offer at StartPlayTime plus 46 hours while that
 * moment is still ahead, and a special offer at LastOfferDate plus 13 hours.
 */
using System;
using UnityEngine;

public class PushManager : MonoBehaviour
{
    private static PushManager __inst;

    void Awake()
    {
        if (__inst != null)
        {
            // A second copy removes only this component, so the first instance stays in charge.
            Destroy(this);
            return;
        }
        __inst = this;
        // Pending notifications are cancelled when the first instance starts.
        CleanNotification();
        DontDestroyOnLoad(this);
    }

    public static PushManager Instance
    {
        get { return __inst; }
    }

    void Start()
    {
    }

    public void CleanNotification()
    {
        LocalNotification.CancelAll();
    }

    public void NotificationMessage(string message, DateTime newDate)
    {
        if (!SaveDataManager.Instance.PushOn)
        {
            return;
        }
        // A time equal to or before now is skipped rather than scheduled.
        if ((newDate - DateTime.Now).TotalSeconds <= 0)
        {
            return;
        }
        LocalNotification.Schedule(newDate, message);
    }

    public void RegisterPush()
    {
        StartPush();
    }

    public void StartPush()
    {
        PushDaysLogin();
        if ((SaveDataManager.Instance.StartPlayTime.AddHours(46) - DateTime.Now).TotalSeconds > 0)
        {
            PushNewUserIAP();
        }
        PushSpecialIAP();
    }

    public void PushNewUserIAP()
    {
        NotificationMessage(L10n.Table["ids_push_newuser"], SaveDataManager.Instance.StartPlayTime.AddHours(46));
    }

    public void ResetPush()
    {
        StartPush();
    }

    public void PushSpecialIAP()
    {
        NotificationMessage(L10n.Table["ids_push_special"], SaveDataManager.Instance.LastOfferDate.AddHours(13));
    }

    public void PushSideLevelRefresh()
    {
        BasicSettingInfo info = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("QuestRefreshMinute"));
        int minutes = info.GetValue();
        NotificationMessage(L10n.Table["ids_push_refresh"], DateTime.Now.AddMinutes(minutes));
    }

    public void PushDaysLogin()
    {
        BasicSettingInfo info = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("CallBackPNDays"));
        // A value of "1,3,7" schedules three reminders, at now plus 1, 3 and 7 days. int.Parse
        // throws on an entry that is not a whole number.
        string[] days = info.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < days.Length; i++)
        {
            NotificationMessage(L10n.Table["ids_push_daily"], DateTime.Now.AddDays(int.Parse(days[i])));
        }
    }
}
