// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): the validator holds the store keys
// it is given (the Tangle bytes, never decoded) and accepts only receipts that the stand-in store issued in this run.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey;
        readonly byte[] appleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
        }

        /// <summary>
        /// A receipt needs the key of its store and this run's store signature; anything else throws.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Dictionary<string, string> receipt;
            try
            {
                receipt = JsonSerializer.Deserialize<Dictionary<string, string>>(unityIAPReceipt ?? "");
            }
            catch (JsonException)
            {
                throw new IAPSecurityException("Receipt is not a Unity IAP receipt");
            }
            string store, payload;
            if (receipt == null || !receipt.TryGetValue("Store", out store) || !receipt.TryGetValue("Payload", out payload))
                throw new IAPSecurityException("Receipt is not a Unity IAP receipt");
            byte[] key = store == "GooglePlay" ? googlePublicKey : store == "AppleAppStore" ? appleRootCert : null;
            if (key == null || key.Length == 0)
                throw new IAPSecurityException("No key to check a " + store + " receipt");
            if (!Billing.Receipts.Contains(unityIAPReceipt))
                throw new IAPSecurityException("Receipt signature is not the store's");
            Dictionary<string, JsonElement> purchase = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(payload);
            return new IPurchaseReceipt[] { new StoreReceipt(purchase["productId"].GetString()) };
        }

        class StoreReceipt : IPurchaseReceipt
        {
            public StoreReceipt(string productID)
            {
                this.productID = productID;
            }

            public string productID { get; private set; }
        }
    }
}
