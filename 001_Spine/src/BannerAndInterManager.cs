/*
 * Records when an interstitial ad last finished and decides whether another may be shown. The time
 * is persisted with ES2 under the save path plus the enum name, so it survives restarts. Callers
 * arm the check with SetNeedShowInter(true), and NeedShowInter turns true only once
 * GameManager.PopAdInterval minutes have passed since the last play. PlayInterFinish stamps the
 * current time, disarms the check and saves.
 */
using System;

public class BannerAndInterManager : UnityEngine.MonoBehaviour
{
    private string _savePath;
    private DateTime _lastPlayInterTime;
    private bool _needShow;
    
    public BannerAndInterManager(string savePath)
    {
        _savePath = savePath;
        string path = _savePath + EnumBannerSave.InterLastPlayTime.ToString();
        if (ES2.Exists(path))
        {
            _lastPlayInterTime = ES2.Load<DateTime>(path);
        }
        else
        {
            // With nothing saved, start at midnight ten days ago, so the first armed check passes
            // unless the interval is longer than ten days.
            string str = DateTime.Now.AddDays(-10).ToShortDateString();
            _lastPlayInterTime = DateTime.Parse(str);
            SaveLastInterTime();
        }
    }

    public bool NeedShowInter
    {
        get
        {
            bool need = false;
            if (_needShow)
            {
                DateTime nowTime=DateTime.Now;
                TimeSpan span = nowTime - _lastPlayInterTime;
                float totalMinu = (float)span.TotalMinutes;
                // For example, with an interval of 5 and a last play 3 minutes ago, the span is
                // 3.0 minutes and this returns false.
                if (totalMinu >= GameManager.PopAdInterval)
                {
                    need = true;
                }
            }
            return need;
        }
    }

    private void SaveLastInterTime()
    {
        string path = _savePath + EnumBannerSave.InterLastPlayTime.ToString();
        ES2.Save(_lastPlayInterTime, path);
    }

    public void SetNeedShowInter(bool state)
    {
        _needShow = state;
    }

    public void PlayInterFinish()
    {
        _lastPlayInterTime = DateTime.Now;
        SetNeedShowInter(false);
        SaveLastInterTime();
    }

    private enum EnumBannerSave
    {
        InterLastPlayTime,
    }
}
