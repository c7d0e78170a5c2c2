using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry for one ShopInfo: name, description, icon and diamond cost; its buy button hands the
/// row to the owner's callback.
/// </summary>
public class UIShopItem : MonoBehaviour
{
    public Text NameText;
    public Text DesText;
    public Text PriceText;
    public Image IconImage;
    public GameObject BuyButton;

    ShopInfo _shopInfo;
    private System.Action<ShopInfo> _buyCall;

    public void Init(ShopInfo info, System.Action<ShopInfo> buyCall)
    {
        _shopInfo = info;
        _buyCall = buyCall;
        NameText.text = L10n.Table[info.ShopItemName];
        DesText.text = L10n.Table[info.ShopItemDes];
        PriceText.text = string.Empty + info.DiamondCost;
        IconImage.sprite = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(info.ShopItemIcon);

        // A bought row listed again (VisibleAfterPurchase) is shown without its buy button.
        BuyButton.SetActive(!SaveDataManager.Instance.HavePurchasedShopItem(info.key));
    }

    public void BuyShopItem()
    {
        if (_buyCall != null)
        {
            _buyCall(_shopInfo);
        }
    }

    public void DestoryMe()
    {
        Destroy(this.gameObject);
    }
}
