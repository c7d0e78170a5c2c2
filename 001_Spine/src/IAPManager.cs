using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// The store side of GameManager. Every IAPInfo row is sold as its ProductId; the rest of the game names a row by its
/// key. A paid purchase counts only once its receipt passes the validator built from the two Tangle keys.
/// </summary>
public class IAPManager : IStoreListener
{
    public bool HaveInitialize;

    private IStoreController _storeController;

    public void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < DataManager.Instance.IAPCount; i++)
        {
            IAPInfo info = DataManager.Instance.GetData<IAPInfo>(i);
            // Bundles can be bought once; every other row again and again.
            builder.AddProduct(info.ProductId, info.IsOnce ? ProductType.NonConsumable : ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        HaveInitialize = true;
        GameEventDispatcher.Instance.Call(EventNames.UpdateIapPrice, new EventArgs());
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Log.Warn("IAP initialize failed: {0}", error);
    }

    public string GetPrice(string productId)
    {
        return GetProduct(productId).metadata.localizedPriceString;
    }

    public float GetLocalizedPrice(string productId)
    {
        return (float)GetProduct(productId).metadata.localizedPrice;
    }

    public string GetLocalizedSymbol(string productId)
    {
        return GetProduct(productId).metadata.isoCurrencyCode;
    }

    /// <summary>
    /// The store answers through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProduct(string productId)
    {
        _storeController.InitiatePurchase(GetInfo(productId).ProductId);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
        bool validReceipt = false;
        try
        {
            CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), null);
            IPurchaseReceipt[] receipts = validator.Validate(e.purchasedProduct.receipt);
            for (int i = 0; i < receipts.Length; i++)
            {
                if (receipts[i].productID == productId)
                {
                    validReceipt = true;
                }
            }
        }
        catch (IAPSecurityException ex)
        {
            Log.Warn("IAP receipt of {0} rejected: {1}", productId, ex.Message);
        }

        if (!validReceipt)
        {
            OnPurchaseFailed(e.purchasedProduct, PurchaseFailureReason.SignatureInvalid);
            return PurchaseProcessingResult.Complete;
        }

        for (int i = 0; i < DataManager.Instance.IAPCount; i++)
        {
            if (DataManager.Instance.GetData<IAPInfo>(i).ProductId == productId)
            {
                GameManager.Instance.OnIAPSuccess(i);
                break;
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Nothing is granted; the panels drop their waiting screen.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Log.Warn("IAP purchase of {0} failed: {1}", product.definition.id, reason);
        GameEventDispatcher.Instance.Call(EventNames.HideIapLoadingPanel, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.IAPBuyFailed, new EventArgs());
    }

    private IAPInfo GetInfo(string productId)
    {
        return DataManager.Instance.GetData<IAPInfo>(DataManager.Instance.GetId<IAPInfo>(productId));
    }

    private Product GetProduct(string productId)
    {
        return _storeController.products.WithID(GetInfo(productId).ProductId);
    }
}
