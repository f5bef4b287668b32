// Stand-in for the MelriLor Store (billing, not rebuilt): it answers unpaid. Nothing is bought
// here; only a test's own call can mark a product as owned.
using System;
using System.Collections.Generic;
using System.Globalization;
using MelriLor.Core;

namespace MelriLor.Store
{
    public class StoreProduct
    {
        public class Price
        {
            public decimal Amount;
            public string CurrencyCode;

            public string GetLocalisedPrice()
            {
                return CurrencyCode + " " + Amount.ToString("0.00", CultureInfo.InvariantCulture);
            }
        }

        public class Information
        {
            public string ProductIdentifier;
            public Price Pricing;
        }

        public bool OnSale;
        public Information PurchaseInformation;
        /// <summary>The product's own data from the store's catalogue.</summary>
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    public class StoreManager : Singleton<StoreManager>
    {
        private readonly HashSet<string> m_owned = new HashSet<string>();

        /// <summary>The products the app store offers, a setting the host fills.</summary>
        public readonly List<StoreProduct> Catalogue = new List<StoreProduct>();

        public void PurchaseProduct(StoreProduct product, Action<StoreProduct, bool> callback)
        {
            Log.Debug("Store: " + product.PurchaseInformation.ProductIdentifier + " not purchased (unpaid)");
            if (callback != null)
            {
                callback(product, false);
            }
        }

        public bool IsOwned(string productIdentifier)
        {
            return m_owned.Contains(productIdentifier);
        }

        /// <summary>For tests only: static, so no host event (SendMessage) reaches it.</summary>
        public static void SetOwnedByTest(string productIdentifier)
        {
            Instance.m_owned.Add(productIdentifier);
        }
    }
}
