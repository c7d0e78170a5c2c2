/*
 * Builds the shop's list of purchase entries and shows a connecting overlay while a purchase is
 * pending. Awake builds the list once and calls OpenShopChangeFreePlayer. It then registers
 * handlers so dispatcher events can rebuild the list or show and hide the overlay, and OnDestroy
 * unregisters the same three. UpdateIapPanel destroys the existing entries, instantiates a prefab
 * for each IAP record that passes its filters, and sizes the container to the number of entries.
 * Update animates the overlay text and closes the panel on Escape.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPPanel : UIPanel
{
    public GameObject IAPGroup;
    public GameObject LoadingPanel;
    public Text ConnectText;
    float _connectTime = 0f;

    private void Awake()
    {
        UpdateIapPanel(new EventArgs());
        SaveDataManager.Instance.OpenShopChangeFreePlayer();
        GameEventDispatcher.Instance.Register(EventNames.ShowIapLoadingPanel, ShowIapLoadingPanel, 200);
        GameEventDispatcher.Instance.Register(EventNames.HideIapLoadingPanel, HideIapLoadingPanel, 200);
        GameEventDispatcher.Instance.Register(EventNames.UpdateIapPanel, UpdateIapPanel, 200);

    }

    private void OnDestroy()
    {        
        GameEventDispatcher.Instance.Unregister(EventNames.ShowIapLoadingPanel, ShowIapLoadingPanel);
        GameEventDispatcher.Instance.Unregister(EventNames.HideIapLoadingPanel, HideIapLoadingPanel);
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateIapPanel, UpdateIapPanel);
    }

    public bool UpdateIapPanel(EventArgs args)
    {
        // Unity's Destroy is deferred to the end of the frame, so the child indices stay valid
        // while this loop walks them. The old entries still sit beside the new ones until that
        // frame ends.
        int childCount = IAPGroup.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            UIIAPItem itemButton = IAPGroup.transform.GetChild(i).GetComponent<UIIAPItem>();
            if (itemButton != null)
            {
                itemButton.DestoryMe();
            }
        }

        int iapItemCounting = 0;
        // 인앱 아이템 버튼 등록
        for (int i = 0; i < DataManager.Instance.IAPCount; i++)
        {
           
            IAPInfo iapInfo = DataManager.Instance.GetData<IAPInfo>(i);
            if (iapInfo.IsOnce)
            {
                // A once-only record is hidden when every listed hero is unlocked and every listed
                // shop item is already bought. passedMe starts true, and any missing hero or item
                // clears it. A record with both lists empty is therefore skipped. For example,
                // with heroes "a,b" and only "a" unlocked, the record is shown.
                bool passedMe = true;
                if (iapInfo.IAPHeroes != string.Empty)
                {
                    string[] heroes = iapInfo.IAPHeroes.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    for (int h = 0; h < heroes.Length; h++)
                    {
                        if (SaveDataManager.Instance.HaveUnlockCharacter(heroes[h]) == false)
                        {
                            passedMe = false;
                        }
                    }
                }

                if (iapInfo.IAPShopItems != string.Empty)
                {
                    string[] shopItems = iapInfo.IAPShopItems.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < shopItems.Length; j++)
                    {
                        if (SaveDataManager.Instance.HavePurchasedShopItem(shopItems[j]) == false)
                        {
                            passedMe = false;
                        }
                    }
                }

                if (passedMe)
                    continue;

                // Bundles use the "IAPItem2" prefab, while regular items use "IAPItem".
                GameObject newIAPItem = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("IAPItem2"));
                newIAPItem.transform.SetParent(IAPGroup.transform);
                // SetParent keeps world scale by default, so the local scale is reset to match the
                // container.
                newIAPItem.transform.localScale = Vector3.one;
                UIIAPItem newIAPItemScript = newIAPItem.GetComponent<UIIAPItem>();
                newIAPItemScript.Init(iapInfo);
                iapItemCounting++;
            }
            else
            {
                // Non-bundle records with any IsOffer text are left out of this list.
                if (iapInfo.IsOffer != string.Empty)
                    continue;

                GameObject newIAPItem = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("IAPItem"));
                newIAPItem.transform.SetParent(IAPGroup.transform);
                newIAPItem.transform.localScale = Vector3.one;
                UIIAPItem newIAPItemScript = newIAPItem.GetComponent<UIIAPItem>();
                newIAPItemScript.Init(iapInfo);
                iapItemCounting++;
            }
        }

        // Each entry gets 320 units of width at a fixed height of 550, so four entries give a 1280
        // x 550 container.
        IAPGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(iapItemCounting * 320,550);        
        return false;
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
            // The timer advances 2 units per second, so the dot count (0 to 3) changes every half
            // second and repeats every 2 seconds. The padding spaces keep the label the same
            // length at every step. _connectTime is never reset, so the cycle resumes where it
            // stopped when the overlay is shown again.
            _connectTime += Time.deltaTime * 2f;
            ConnectText.text = L10n.Table["ids_contact_server"];
            int count = (int)_connectTime % 4;
            if(count == 1)
                ConnectText.text += ".   ";
            else if(count == 2)
                ConnectText.text += "..  ";
            else if(count == 3)
                ConnectText.text += "... ";
            else
                ConnectText.text += "    ";
        }

        // Escape closes the panel even while the loading overlay is visible.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void ClosePanel()
    {
        Close();
    }

}
