/// <summary>
/// Serializable in-app purchase row listing what a purchase grants and how it is shown. GetInfo
/// copies the fields into a new IAPInfo and turns IsOffer into two values, a once flag and an offer
/// string.
/// </summary>
[System.Serializable]
public class IAPItem : DataItem 
{
    public string IAPName;
    public string IAPDes;
    public string IAPSuccessDes;
    public int IAPDiamond;
    public int IAPCoins;
    public int IAPEggs;
    public string IAPHeroes;
    public string IAPShopItems;
    public float DiscountRate;
    public string ProductId;
    public string IsOffer;
    public int GachaRate;
    public string GachaImg;
    public bool _onceGacha;


    protected override DataItemInfo GetInfo()
    {
        IAPInfo info = new IAPInfo();
        info.IAPName = IAPName;
        info.IAPDes = IAPDes;
        info.IAPSuccessDes = IAPSuccessDes;
        info.IAPDiamond = IAPDiamond;
        info.IAPCoins = IAPCoins;
        info.IAPEggs = IAPEggs;
        info.IAPHeroes = IAPHeroes;
        info.IAPShopItems = IAPShopItems;
        info.DiscountRate = DiscountRate;
        info.ProductId = ProductId;
        info.GachaRate = GachaRate;
        info.GachaImg = GachaImg;
        info._onceGacha = _onceGacha;

        // The literal "once" is a marker, not an offer name: it sets IsOnce and blanks IsOffer.
        // Any other value, null or empty included, passes through with IsOnce false; the
        // comparison is case-sensitive, so "Once" is kept as an offer.
        if (IsOffer == "once")
        {
            info.IsOnce = true;
            info.IsOffer = string.Empty;
        }
        else
        {
            info.IsOnce = false;
            info.IsOffer = IsOffer;
        }

        return info;
    }
}
