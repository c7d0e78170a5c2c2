/*
 * Picks one special offer from the IAP table based on the player's history, then fills the panel
 * with its title, art, price, discount and pre-discount price. Awake chooses the offer and
 * registers three dispatcher handlers, which OnDestroy removes. One handler refreshes the price
 * once the IAP manager has prices. The other two show and hide a loading overlay, and while it is
 * visible Update animates a dotted connecting message. PurchaseOffer hands the chosen offer key to
 * GameManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOfferPanel : UIPanel
{
    public GameObject OfferBg;
    public Text TitleText;
    public Text PriceText;
    public Text OriginalPriceText;
    public Text DiscountText;
    public GameObject LoadingPanel;
    public Text ConnectText;

    private IAPInfo _iapInfo;
    /// <summary>
    /// Grows at twice real time while the loading overlay is shown; Update turns it into the number
    /// of dots.
    /// </summary>
    private float _connectTime;

    private void Awake()
    {
        // Each registration is paired with an Unregister in OnDestroy, so the dispatcher stops
        // calling into this panel once it is destroyed.
        GameEventDispatcher.Instance.Register(EventNames.UpdateIapPrice, UpdatePrice, 200);
        GameEventDispatcher.Instance.Register(EventNames.ShowIapLoadingPanel, ShowIapLoadingPanel, 200);
        GameEventDispatcher.Instance.Register(EventNames.HideIapLoadingPanel, HideIapLoadingPanel, 200);
        BasicSettingInfo offerDimaond =
           DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("MinnowsDiamond"));
        int offer = offerDimaond.GetValue();
        // The first matching case picks the offer. Within two days of StartPlayTime it is
        // new_user. After that, zero purchased diamonds gives not_monetize, fewer than the
        // MinnowsDiamond setting gives minnows, and anything else gives whales. Each loop keeps
        // the first IAPInfo whose IsOffer matches.
        if ((SaveDataManager.Instance.StartPlayTime.AddDays(2) - DateTime.Now).TotalSeconds > 0)
        {
            for (int i = 0; i < DataManager.Instance.IAPCount; i++)
            {
                IAPInfo iapInfo = DataManager.Instance.GetData<IAPInfo>(i);
                if (iapInfo.IsOffer == "new_user")
                {
                    _iapInfo = iapInfo;
                    break;
                }
            }
        }
        else if (SaveDataManager.Instance.PurchasedDiamond <= 0)
        {
            for (int i = 0; i < DataManager.Instance.IAPCount; i++)
            {
                IAPInfo iapInfo = DataManager.Instance.GetData<IAPInfo>(i);
                if (iapInfo.IsOffer == "not_monetize")
                {
                    _iapInfo = iapInfo;
                    break;
                }
            }
        }
        else if (SaveDataManager.Instance.PurchasedDiamond < offer)
        {
            for (int i = 0; i < DataManager.Instance.IAPCount; i++)
            {
                IAPInfo iapInfo = DataManager.Instance.GetData<IAPInfo>(i);
                if (iapInfo.IsOffer == "minnows")
                {
                    _iapInfo = iapInfo;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < DataManager.Instance.IAPCount; i++)
            {
                IAPInfo iapInfo = DataManager.Instance.GetData<IAPInfo>(i);
                if (iapInfo.IsOffer == "whales")
                {
                    _iapInfo = iapInfo;
                    break;
                }
            }
        }

        // Update Price
        if (GameManager.Instance.IAPManager.HaveInitialize == false)
        {
            // Until the IAP manager is initialized, only a waiting placeholder is shown;
            // UpdatePrice replaces it when UpdateIapPrice fires.
            PriceText.text = L10n.Table["ids_waiting"];
        }
        else
        {
            PriceText.text = GameManager.Instance.IAPManager.GetPrice(_iapInfo.key);
        }
        // The offer art is the OfferBg child named after the offer key, so each offer key needs a
        // child with that exact name.
        OfferBg.transform.Find(_iapInfo.key).gameObject.SetActive(true);
        TitleText.text = L10n.Table[_iapInfo.IAPName];
        // DiscountRate is the ratio of original price to sale price. A rate of 2 gives (2 - 1) / 2
        // * 100 = 50, shown as "- 50%" after truncation to int.
        float discount = (_iapInfo.DiscountRate - 1) / _iapInfo.DiscountRate * 100;
        DiscountText.text = "- " + (int)discount + "%";
        // The struck-out price is rebuilt as the localized sale price times the rate, rounded to
        // two decimals. For example, 4.99 * 2 = 9.98, prefixed by the currency symbol.
        float originPrice = GameManager.Instance.IAPManager.GetLocalizedPrice(_iapInfo.key) * _iapInfo.DiscountRate;
        OriginalPriceText.text = GameManager.Instance.IAPManager.GetLocalizedSymbol(_iapInfo.key) + " " + Math.Round(originPrice, 2);
    }

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateIapPrice, UpdatePrice);
        GameEventDispatcher.Instance.Unregister(EventNames.ShowIapLoadingPanel, ShowIapLoadingPanel);
        GameEventDispatcher.Instance.Unregister(EventNames.HideIapLoadingPanel, HideIapLoadingPanel);
    }

    public bool ShowIapLoadingPanel(EventArgs args)
    {
        LoadingPanel.SetActive(true);
        return false;
    }

    public bool HideIapLoadingPanel(EventArgs args)
    {
        LoadingPanel.SetActive(false);
        return false;
    }

    private void Update()
    {
        if (LoadingPanel.activeSelf)
        {
            // Doubling deltaTime advances one dot step every half second, so the four-step cycle
            // repeats every two seconds. The padding keeps every variant at four trailing
            // characters.
            _connectTime += Time.deltaTime * 2;
            ConnectText.text = L10n.Table["ids_contact_server"];
            int dotCount = (int)_connectTime % 4;
            if (dotCount == 1)
                ConnectText.text += ".   ";
            else if (dotCount == 2)
                ConnectText.text += "..  ";
            else if (dotCount == 3)
                ConnectText.text += "... ";
            else
                ConnectText.text += "    ";
        }
        if (Input.GetKeyDown(KeyCode.Escape))
            Close();
    }

    public bool UpdatePrice(EventArgs args)
    {
        PriceText.text = GameManager.Instance.IAPManager.GetPrice(_iapInfo.key);
        return false;
    }

    public void PurchaseOffer()
    {
        // Presses are ignored until the IAP manager has initialized.
        if (GameManager.Instance.IAPManager.HaveInitialize)
        {
            GameManager.Instance.Purchase(_iapInfo.key);
        }
    }

    public void ClosePanel()
    {
        Close();
    }
}
