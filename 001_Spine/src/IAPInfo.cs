/*
 * Plain data record extending DataItemInfo, with public fields for one purchasable entry: texts,
 * reward amounts, discount, product id, offer flags and gacha settings.
 */
using UnityEngine;

public class IAPInfo : DataItemInfo {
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
	public bool IsOnce;
	public int GachaRate;
	public string GachaImg;
	public bool _onceGacha;
}
