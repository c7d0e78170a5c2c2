/*
 * Shows the gacha spinner. Awake gets the wheel keys and an already drawn result from
 * GachaSaveManager, preloads one sprite per key in the same order, picks free-spin or ad-spin mode
 * and counts down once a second until the spin is available. Update changes the icon every 0.75 s
 * while idle and every 0.1 s while spinning. After at least 20 fast steps, it stops when the icon
 * shows the result, waits 0.5 s, records the pick and grants the item through OnIAPSuccess.
 * ClickWatch starts the spin directly in free mode, or after a successful ad in ad mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGachaPanel : UIPanel
{
    public Image ima_icon;
    public GameObject obj_watch;
    public Text tex_watch;
    public Button btn_watch;

    /// <summary>
    /// Blocks repeated clicks and closing from the first click on. Only a failed ad clears it.
    /// </summary>
    private bool isGachaing = false;

    private List<string> _showList = new List<string>();
    private List<Sprite> _showSp = new List<Sprite>();
    private string _result;

    private float _freeTime;
    private bool _curFreeMode;

    

    void Awake()
    {
        
        // The result is fixed here, before any click, and stays the same for the life of the
        // panel.
        SaveDataManager.GachaSaveManager.IniGachaResult(ref _showList, ref _result);

        //preload sprites
        for (int i = 0; i < _showList.Count; i++)
        {
            // _showSp is filled in the same order as _showList, so one index selects both a key
            // and its sprite.
            string assetName = SaveDataManager.GachaSaveManager.GetIAPInfoByKey(_showList[i]).GachaImg;
            var assetRes = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(assetName);
            _showSp.Add(assetRes);
        }
        btn_watch.onClick.AddListener(ClickWatch);

        float restFree = SaveDataManager.GachaSaveManager.RestFreeTime;
        float restADCD = SaveDataManager.GachaSaveManager.RestADCD;
        // The mode with the shorter wait wins, and a tie goes to free mode. Ad mode falls back to
        // free mode when no ad spins are left today. For example, 300 s free against 60 s ad picks
        // ad mode unless the count is 0.
        _curFreeMode = restFree <= restADCD;
        if (!_curFreeMode)
        {
            int restCount = SaveDataManager.GachaSaveManager.RestADCount;
            if (restCount == 0)
            {
                _curFreeMode = true;
            }
        } 

        _freeTime = _curFreeMode ? restFree : restADCD;

        // The ad UI object is shown only in ad mode.
        obj_watch.SetActive(!_curFreeMode);
        if (_freeTime == 0)
        {
            if (_curFreeMode)
            {
                SetFreeBtn(true);
            }
            else
            {
                SetADBtn(true);
            }
        }
        else
        {
            // The first tick comes almost at once, and the countdown then advances every second.
            InvokeRepeating("UpdateCutDown",0.01f,1f);
        }

        ima_icon.sprite = _showSp[curIndex];
        _normalChange = true;
    }

    void SetFreeBtn(bool canUse)
    {
        // While the free spin waits, the label keeps the countdown.
        if (canUse)
        {
            tex_watch.text = L10n.Table["ids_gacha_free"];
        }
        btn_watch.interactable = canUse;
    }

    void SetADBtn(bool canUse)
    {
        if (canUse)
        {
            var heyzapReady = GameADManager.Instance.CheckHeyzapState();
            // The ad button is enabled only if the ad manager reports an ad ready at that moment.
            // Otherwise the label says the ad is not ready.
            btn_watch.interactable = heyzapReady;
            tex_watch.text = heyzapReady ? L10n.Table["ids_watch"] : L10n.Table["ids_gacha_notready"];
        }
        else
        {
            btn_watch.interactable = false;
        }
    }

    void OnDestroy()
    {
        _normalChange = false;
        _resultChange = false;
        _changeTick = 0;
        CancelInvoke("UpdateCutDown");
        StopAllCoroutines();
    }
    
    void Update()
    {
        // Both cycles share _changeTick. During a spin, WatchADBack turns the idle cycle off, so
        // only one of them runs.
        if (_resultChange)
        {
            _changeTick += Time.deltaTime;
            if (_changeTick > 0.1f)
            {
                _changeTick = 0;
                UpdateShowSpriteResult();
            }
        }

        if (_normalChange)
        {
            _changeTick += Time.deltaTime;
            if (_changeTick > 0.75f)
            {
                _changeTick = 0;
                UpdateShowSpriteNormal();
            }
        }
    }

    void UpdateCutDown()
    {
        // Each tick removes one whole second, clamped at 0. At 0, SetFreeBtn replaces the time
        // label with the free label, while SetADBtn sets the ad label.
        _freeTime = Mathf.Max(0f, _freeTime - 1f);
        tex_watch.text = GameManager.Instance.GetTimeStr(_freeTime);
        if (_curFreeMode)
        {
            SetFreeBtn(_freeTime == 0);
        }
        else
        {
            SetADBtn(_freeTime == 0);
        }

        if (_freeTime == 0)
        {
            CancelInvoke("UpdateCutDown");
        }
    }

    private int curIndex;
    private bool _normalChange;
    private bool _resultChange;
    private float _changeTick;
    private int _resultChangeCount = 0;

    void UpdateShowSpriteNormal()
    {
        curIndex++;
        // Wraps back to the first key after the last one.
        if (curIndex == _showList.Count)
        {
            curIndex = 0;
        }

        ima_icon.sprite = _showSp[curIndex];
    }

    void UpdateShowSpriteResult()
    {
        UpdateShowSpriteNormal();
        _resultChangeCount++;
        // For example, 20 steps at 0.1 s take at least 2 s. The wheel then keeps turning until it
        // lands on the result key.
        if (_resultChangeCount >= 20 && _showList[curIndex] == _result)
        {
            //over
            _resultChange = false;
            StopAllCoroutines();
            StartCoroutine(WaitToShowResult());
        }
    }

    IEnumerator WaitToShowResult()
    {
        yield return new WaitForSeconds(0.5f);
        // Passing the mode makes a free spin stamp the free time, while an ad spin stamps the ad
        // cooldown and adds to the daily count.
        SaveDataManager.GachaSaveManager.PickGacha(_result,_curFreeMode);
        int iapId = DataManager.Instance.GetId<IAPInfo>(_result);
        GameManager.Instance.OnIAPSuccess(iapId);
    }

    private void ClickWatch()
    {
        if (isGachaing) return;
        isGachaing = true;

        if (_curFreeMode)
        {
            // Free mode skips the ad and starts the spin as if an ad had succeeded.
            WatchADBack(true);
        }
        else
        {
            GameADManager.Instance.PlayHeyzapWithTag(GameADManager.EnumADTagType.Gacha.ToString(),
                                                     WatchADBack);
        }
    }

    /// <summary>
    /// A failed ad frees the spin and close buttons again.
    /// </summary>
    void WatchADBack(bool success)
    {
        if (success)
        {
            _changeTick = 0;
            // The flag stays set after success, so the panel cannot be closed during or after the
            // spin.
            isGachaing = true;
            _resultChangeCount = 0;
            _normalChange = false;
            _resultChange = true;
        }
        else
        {
            isGachaing = false;
        }
    }

    public void ClickClose()
    {
        if (isGachaing)
        {
            return;
        }
        Close();
    }
}
