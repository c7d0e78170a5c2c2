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
    /// <summary>
    /// Either the exact value "once" or a value passed through as IsOffer. See GetInfo.
    /// </summary>
    public string IsOffer;
    public int GachaRate;
    public string GachaImg;
    public bool _onceGacha;


    protected override DataItemInfo GetInfo()
    {
        IAPInfo tempDelayInfo = new IAPInfo();
        tempDelayInfo.IAPName = IAPName;
        tempDelayInfo.IAPDes = IAPDes;
        tempDelayInfo.IAPSuccessDes = IAPSuccessDes;
        tempDelayInfo.IAPDiamond = IAPDiamond;
        tempDelayInfo.IAPCoins = IAPCoins;
        tempDelayInfo.IAPEggs = IAPEggs;
        tempDelayInfo.IAPHeroes = IAPHeroes;
        tempDelayInfo.IAPShopItems = IAPShopItems;
        tempDelayInfo.DiscountRate = DiscountRate;
        tempDelayInfo.ProductId = ProductId;
        tempDelayInfo.GachaRate = GachaRate;
        tempDelayInfo.GachaImg = GachaImg;
        tempDelayInfo._onceGacha = _onceGacha;

        // An exact, case-sensitive match. "once" sets IsOnce and clears IsOffer, and any other
        // value, including null, is passed through with IsOnce false.
        if (IsOffer == "once")
        {
            tempDelayInfo.IsOnce = true;
            tempDelayInfo.IsOffer = string.Empty;
        }
        else
        {
            tempDelayInfo.IsOnce = false;
            tempDelayInfo.IsOffer = IsOffer;
        }

        return tempDelayInfo;
    }
}
