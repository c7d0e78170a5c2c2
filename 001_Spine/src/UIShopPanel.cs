using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Diamond shop. It lists DataManager's shop rows and applies a bought row's FunctionType through
/// SaveDataManager; the daily gift and the daily pet food are free and drop out of the list once
/// taken today.
/// </summary>
public class UIShopPanel : UIPanel
{
    public GameObject ShopGroup;

    private void Awake()
    {
        UpdateShopPanel(new EventArgs());
        GameEventDispatcher.Instance.Register(EventNames.UpdateShopPanel, UpdateShopPanel, 200);
    }

    private void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateShopPanel, UpdateShopPanel);
    }

    public bool UpdateShopPanel(EventArgs args)
    {
        // Destroy is deferred to the end of the frame, so the old children stay indexable during
        // this loop. The new items are appended after them.
        int childCount = ShopGroup.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            UIShopItem itemButton = ShopGroup.transform.GetChild(i).GetComponent<UIShopItem>();
            if (itemButton != null)
            {
                itemButton.DestoryMe();
            }
        }

        List<ShopInfo> shopList = DataManager.Instance.GetInShopList();
        for (int i = 0; i < shopList.Count; i++)
        {
            GameObject newShopItem = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("ShopItem"));
            // Named after its row, so each entry can be told apart in the list.
            newShopItem.name = shopList[i].key;
            newShopItem.transform.SetParent(ShopGroup.transform);
            newShopItem.transform.localScale = Vector3.one;
            UIShopItem newShopItemScript = newShopItem.GetComponent<UIShopItem>();
            newShopItemScript.Init(shopList[i], BuyShopItem);
        }

        // Each item takes 320 units of width, as in the IAP panel.
        ShopGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(shopList.Count * 320, 550);
        return false;
    }

    public void BuyShopItem(ShopInfo info)
    {
        // A bought "once" row may stay listed (VisibleAfterPurchase) but is not sold again.
        if (info.RepeatType == "once" && SaveDataManager.Instance.HavePurchasedShopItem(info.key))
            return;

        if (SaveDataManager.Instance.TotalDiamonds < info.DiamondCost)
        {
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_diamond"], UIManager.Instance.OpenIapPanel, UIManager.Instance.CloseMessageBox);
            return;
        }
        SaveDataManager.Instance.ChangeDiamonds(-info.DiamondCost);

        string analyticeEvent = null;
        if (info.FunctionType == "DailyGiftGroup")
        {
            SaveDataManager.Instance.GetDailyGift();
        }
        else if (info.FunctionType == "AddFood")
        {
            SaveDataManager.Instance.GetDailyPetGift();
            SaveDataManager.PetSaveManager.ChangePetEggNum(int.Parse(info.FunctionPara));
        }
        else if (info.FunctionType == "CoinMultiple")
        {
            SaveDataManager.Instance.SetCoinMultiple(int.Parse(info.FunctionPara));
            analyticeEvent = AnalyticeEvent.hc_use_sc_bonus;
        }
        else if (info.FunctionType == "QuestCDPercent")
        {
            SaveDataManager.Instance.SetQuestCDPercent(float.Parse(info.FunctionPara, CultureInfo.InvariantCulture));
            analyticeEvent = AnalyticeEvent.hc_use_quest_cd;
        }
        else if (info.FunctionType == "StartResource")
        {
            SaveDataManager.Instance.SetStartResource(int.Parse(info.FunctionPara));
            analyticeEvent = AnalyticeEvent.hc_use_res;
        }
        else if (info.FunctionType == "PackageCapacity")
        {
            SaveDataManager.Instance.AddPackageCapacity(int.Parse(info.FunctionPara));
            analyticeEvent = AnalyticeEvent.hc_use_bag_inc;
        }

        if (info.RepeatType == "once")
        {
            SaveDataManager.Instance.AddPurchasedShopItem(info.key);
        }

        if (analyticeEvent != null)
        {
            AnalyticeManager.SendEvent(analyticeEvent,
                                       new AnalyticeEventParam[]
                                       {
                                           new AnalyticeEventParam(AnalyticeEvent.value, info.DiamondCost),
                                           new AnalyticeEventParam(AnalyticeEvent.shop_id, info.key)
                                       });
        }

        // The win panel's OnClick registers the daily pushes after a daily gift.
        GameManager.IsFromDailyGift = info.FunctionType == "DailyGiftGroup";
        GameObject obj = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
        UIQuestWinPanel winPanel = obj.GetComponent<UIQuestWinPanel>();
        if (info.FunctionType == "DailyGiftGroup")
        {
            // The panel's Init(type, num) pays the drawn gift itself.
            string[] gift = PickDailyGift(info.FunctionPara);
            winPanel.Init(gift[0], int.Parse(gift[1]));
        }
        else if (info.FunctionType == "AddFood")
        {
            winPanel.IniPetEgg(int.Parse(info.FunctionPara));
        }
        else
        {
            winPanel.InitShopItem(L10n.Table[info.ShopItemDes]);
        }

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateShopPanel, new EventArgs());
    }

    /// <summary>
    /// FunctionPara holds entries split by ';', each as type,amount,weight split by ','; one entry
    /// is drawn by weight, as the town HUD draws its ad reward.
    /// </summary>
    string[] PickDailyGift(string para)
    {
        string[] items = para.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        int totalWeight = 0;
        for (int i = 0; i < items.Length; i++)
        {
            totalWeight += int.Parse(items[i].Split(',')[2]);
        }

        int random = UnityEngine.Random.Range(0, totalWeight);
        for (int i = 0; i < items.Length; i++)
        {
            string[] elements = items[i].Split(',');
            if (random < int.Parse(elements[2]))
                return elements;
            random -= int.Parse(elements[2]);
        }
        return items[0].Split(',');
    }
}
