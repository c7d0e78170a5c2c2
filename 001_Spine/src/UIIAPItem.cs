/*
 * Fills one in-app purchase entry from an IAPInfo record with its localized name and description,
 * one icon from IapImage, and a price. The price comes from the IAP manager once it reports
 * initialized; otherwise a waiting text is shown, and the UpdateIapPrice handler registered in
 * Awake rewrites it later. OnDestroy removes that handler. Init must run before UpdatePrice or
 * PurchaseIap, because both read the stored record's key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPItem : MonoBehaviour
{
    public Text NameText;
    public Text DesText;
    public Text PriceText;
    public Text ExpireText;
    public GameObject OfferBg;

    public GameObject[] IapImage;

    IAPInfo _iapInfo;

    private void Awake()
    {
        GameEventDispatcher.Instance.Register(EventNames.UpdateIapPrice, UpdatePrice, 200);
    }

    private void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateIapPrice, UpdatePrice);    
    }

    public void Init(IAPInfo info)
    {
        _iapInfo = info;
        NameText.text = L10n.Table[info.IAPName];
        DesText.text = L10n.Table[info.IAPDes];

        // Once-only records (bundles) pick icon 0 to 4 by bundle key, and a bundle key outside
        // those five activates no icon. Other records use icon 1 for "iap_02", icon 2 for "iap_03"
        // and icon 0 for any other key.
        if (info.IsOnce) // bundle
        {
            if (info.key == "iap_bundle_01")
                IapImage[0].SetActive(true);
            else if(info.key == "iap_bundle_02")
                IapImage[1].SetActive(true);
            else if (info.key == "iap_bundle_03")
                IapImage[2].SetActive(true);
            else if (info.key == "iap_bundle_04")
                IapImage[3].SetActive(true);
            else if (info.key == "iap_bundle_05")
                IapImage[4].SetActive(true);
        }
        else if(info.key == "iap_02")
        {
            IapImage[1].SetActive(true);
        }
        else if (info.key == "iap_03")
        {
            IapImage[2].SetActive(true);
        }
        else
        {
            IapImage[0].SetActive(true);
        }

        // Before initialization no price can be read, so a localized waiting label is shown until
        // the price event arrives.
        if (GameManager.Instance.IAPManager.HaveInitialize)
        {
            PriceText.text = GameManager.Instance.IAPManager.GetPrice(_iapInfo.key);
        }
        else
        {
            PriceText.text = L10n.Table["ids_waiting"];            
        }        
    }

    public void PurchaseIap()
    {
        // Taps made before the IAP manager is initialized are silently ignored.
        if (GameManager.Instance.IAPManager.HaveInitialize)
            GameManager.Instance.Purchase(_iapInfo.key);
    }    

    public string GetTimeStr(float t)
    {
        // Adding 1 after truncating rounds partial seconds up, and integer division truncates the
        // result. For example, 59.4 becomes 60 and gives "1m", 150 becomes 151 and gives "2m", and
        // 7200 becomes 7201 and gives "2h".
        int tempTime = ((int)t) + 1;

        if (tempTime <= 60) //1min
            return "1m";
        if (tempTime <= 60 * 60) //1time
            return string.Empty + (tempTime / 60) + "m";

        return string.Empty + (tempTime / 60 / 60) + "h";
    }

    public bool UpdatePrice(EventArgs args)
    {
        PriceText.text = GameManager.Instance.IAPManager.GetPrice(_iapInfo.key);
        return false;
    }

    public void DestoryMe()
    {        
        Destroy(this.gameObject);                
    }
}
