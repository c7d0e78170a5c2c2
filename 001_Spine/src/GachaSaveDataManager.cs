/*
 * Keeps the gacha state persisted with ES2: the keys already won, the time of the last free spin,
 * the time of the last ad spin and the number of ad spins that day. The constructor builds a
 * weighted pool from the IAP table and then loads or seeds each saved value. IniGachaResult builds
 * the wheel and draws its result from that pool. PickGacha records a finished spin. RestFreeTime,
 * RestADCD and RestADCount give the remaining cooldowns in seconds and the ad spins left today.
 */
using System;
using System.Collections.Generic;

public class GachaSaveDataManager
{
    private enum EnumGachaSave
    {
        GachaList,
        GachaLastFreeTime,
        GachaLastADDate,
        GachaADCountOneDay,
    }
    
    private string _savePath;

    private Dictionary<string, IAPInfo> _iapInfoDic;
    private List<string> _poolList=new List<string>();
    private List<string> _gachaList = new List<string>();
    private DateTime _lastFreeTime;
    private DateTime _lastADDate;
    private int _oneDayCount;

    public GachaSaveDataManager(string savePath)
    {
        _savePath = savePath;
        _iapInfoDic=DataManager.Instance.GetAllIapInfo();
        foreach (KeyValuePair<string,IAPInfo> pair in _iapInfoDic) 
        {
            // Each key is added GachaRate times, so a key with rate 3 is three times as likely as
            // one with rate 1. A rate of 0 or less keeps the key out of the pool.
            int itemRate = pair.Value.GachaRate;
            for (int i = 0; i < itemRate; i++)
            {
                _poolList.Add(pair.Key);
            }
        }

        string path = _savePath + EnumGachaSave.GachaList.ToString();
        if (ES2.Exists(path))
        {
            _gachaList = ES2.LoadList<string>(path);
        }
        else
        {
            SaveGachaList();
        }

        path = _savePath + EnumGachaSave.GachaLastFreeTime.ToString();
        if (ES2.Exists(path))
        {
            _lastFreeTime = ES2.Load<DateTime>(path);
        }
        else
        {
            // Seed the free spin at midnight ten days ago, so it is ready at once unless
            // GachaFreeInterval is longer than ten days.
            string str = DateTime.Now.AddDays(-10).ToShortDateString();
            DateTime current = DateTime.Parse(str);
            SaveFreeTime(current);
        }

        path = _savePath + EnumGachaSave.GachaLastADDate.ToString();
        if (ES2.Exists(path))
        {
            // The daily count is reset only here, at construction. A panel left open past midnight
            // keeps the old day's count.
            _lastADDate = ES2.Load<DateTime>(path);

            // Reset when the date differs, the same day of another year included.
            if (_lastADDate.Date != DateTime.Now.Date)
            {
                //next day clear
                _oneDayCount = 0;
                SaveOneDayGacha();
            }
        }
        else
        {
            // A first run stamps now as the last ad spin, so RestADCD starts with a full cooldown.
            _lastADDate = DateTime.Now;
            SaveLastGacha();
        }

        path = _savePath + EnumGachaSave.GachaADCountOneDay.ToString();
        if (ES2.Exists(path))
        {
            // If the date check above reset the count, the value read back here is that saved 0.
            _oneDayCount = ES2.Load<int>(path);
        }
        else
        {
            _oneDayCount = 0;
            SaveOneDayGacha();
        }
    }

    private void SaveFreeTime(DateTime time)
    {
        _lastFreeTime = time;
        string path = _savePath + EnumGachaSave.GachaLastFreeTime.ToString();
        ES2.Save(_lastFreeTime, path);
    }

    private void SaveGachaList()
    {
        string path = _savePath + EnumGachaSave.GachaList.ToString();
        ES2.Save(_gachaList, path);
    }

    private void SaveLastGacha()
    {
        string path = _savePath + EnumGachaSave.GachaLastADDate.ToString();
        ES2.Save(_lastADDate, path);
    }

    private void SaveOneDayGacha()
    {
        string path = _savePath + EnumGachaSave.GachaADCountOneDay.ToString();
        ES2.Save(_oneDayCount, path);
    }
    public float RestFreeTime
    {
        get
        {
            // GachaFreeInterval is in minutes. For example, an interval of 30 with 600 seconds
            // elapsed gives 1800 - 600 = 1200 seconds left, and the result is clamped at 0.
            float inter = 60* GameManager.GachaFreeInterval;
            float elapsed = (float) (DateTime.Now - _lastFreeTime).TotalSeconds;
            inter -= elapsed;
            inter = UnityEngine.Mathf.Max(0, inter);
            return inter;
        }
    }

    //rest ad count
    public int RestADCount
    {
        // For example, 5 ad spins allowed per day with 2 used gives 3.
        get { return GameManager.GachaAdPerDay - _oneDayCount; }
    }

    //last ad cd
    public int RestADCD
    {
        get
        {
            // For example, a 10-minute interval and 90 seconds since the last ad spin give 600 -
            // 90 = 510. The fraction is truncated before the subtraction.
            int cd =60* GameManager.GachaAdInterval - (int) (DateTime.Now - _lastADDate).TotalSeconds;
            return UnityEngine.Mathf.Max(0, cd);
        }
    }

    /// <summary>
    /// Returns null for a key that is not in the IAP table.
    /// </summary>
    public IAPInfo GetIAPInfoByKey(string key)
    {
        if (_iapInfoDic.ContainsKey(key))
        {
            return _iapInfoDic[key];
        }

        return null;
    }

    /// <summary>
    /// A free spin only moves the free-spin time. An ad spin stamps the ad cooldown and counts
    /// toward the daily limit. The won list never holds a key twice.
    /// </summary>
    public void PickGacha(string iapKey,bool isFree)
    {
        if (isFree)
        {
            SaveFreeTime(DateTime.Now);
        }
        else
        {
            _lastADDate = DateTime.Now;
            SaveLastGacha();

            _oneDayCount++;
            SaveOneDayGacha();
        }

        if (!_gachaList.Contains(iapKey))
        {
            _gachaList.Add(iapKey);
            SaveGachaList();
        }
    }

    /// <summary>
    /// Both ref arguments are replaced. Whatever the caller passed in is discarded.
    /// </summary>
    public void IniGachaResult(ref List<string> showList, ref string result)
    {
        showList= new List<string>();
        result = null;
        foreach (KeyValuePair<string, IAPInfo> pair in _iapInfoDic)
        {
            // An item marked once-only drops off the wheel after it has been won.
            if (pair.Value._onceGacha)
            {
                if (_gachaList.Contains(pair.Key))
                {
                    continue;
                }
            }

            showList.Add(pair.Key);
        }

        // Retries until a drawn key is on the wheel; with no pooled key on it, nothing is drawn.
        while (string.IsNullOrEmpty(result) && _poolList.Exists(showList.Contains))
        {
            // The int overload of Random.Range excludes its max, so every pool slot is reachable.
            // A shown key wins with chance GachaRate over the sum of the rates of the shown keys,
            // because draws of hidden keys are retried.
            int index = UnityEngine.Random.Range(0, _poolList.Count);
            var key = _poolList[index];
            if (showList.Contains(key))
            {
                result = key;
            }
        }
    }
}
