// Stand-in for the store's console (billing): the catalogue prices and whether the next purchase is paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Holds the prices that the host sets. Every purchase is declined unless a test's own call to
    /// PayNextPurchase pays the next one.
    /// </summary>
    public static class StoreConsole
    {
        internal static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static bool payNext;

        public static void SetPrice(string productId, string price)
        {
            prices[productId] = price;
        }

        public static void PayNextPurchase()
        {
            payNext = true;
        }

        /// <summary>
        /// True once after PayNextPurchase.
        /// </summary>
        internal static bool TakePayment()
        {
            bool paid = payNext;
            payNext = false;
            return paid;
        }
    }
}
