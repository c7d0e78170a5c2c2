public class IAPManager
{
    public bool HaveInitialize;
    public string GetPrice(string productId) { return string.Empty; }
    public float GetLocalizedPrice(string productId) { return 0f; }
    public string GetLocalizedSymbol(string productId) { return string.Empty; }
}
