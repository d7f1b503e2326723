// Stand-in for the app store's billing service, which is not rebuilt: every purchase answers
// unpaid. Only a test's own call (PayNextPurchase) makes the next one pay.
namespace Billing
{
    public static class Store
    {
        static string paying;

        /// <summary>For tests only: the next purchase of this product is paid.</summary>
        public static void PayNextPurchase(string productId) { paying = productId; }

        public static bool Purchase(string productId, out string error)
        {
            bool paid = paying == productId;
            paying = null;
            error = paid ? null : "billing is not available here: not paid";
            UnityEngine.Debug.Log("[Billing] purchase " + productId + (paid ? ": paid" : ": not paid"));
            return paid;
        }
    }
}
