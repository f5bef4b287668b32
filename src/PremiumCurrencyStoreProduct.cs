using System.Collections.Generic;
using System.Globalization;
using MelriLor.Store;

namespace Rewards.Helpers
{
    /// <summary>
    /// Reads a premium-currency product's amounts and hot-deal flag from the product's own data.
    /// </summary>
    public static class PremiumCurrencyStoreProduct
    {
        public static long GetRegularAmount(StoreProduct product)
        {
            return Amount(product, "RegularAmount");
        }

        /// <summary>
        /// The product's data holds the sale amount of each identifier it is sold under.
        /// </summary>
        public static long GetSalesAmountForProductIdentifier(StoreProduct product, string productIdentifier)
        {
            return Amount(product, "SalesAmount." + productIdentifier);
        }

        public static bool IsHotDeal(StoreProduct product)
        {
            string value;
            return product.Data.TryGetValue("HotDeal", out value) && value == "true";
        }

        private static long Amount(StoreProduct product, string key)
        {
            string value;
            return product.Data.TryGetValue(key, out value) ? long.Parse(value, CultureInfo.InvariantCulture) : 0;
        }
    }
}
