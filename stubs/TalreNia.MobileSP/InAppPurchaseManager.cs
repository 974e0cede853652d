// Stand-in for the maker's TalreNia.MobileSP mobile services package (in-app purchases): there is
// no store here, so no product has a price (an empty price string) and every purchase is refused.
// instance is settable and both calls are virtual, so that a test may put a paying store in its
// place.
using System;

namespace TalreNia.MobileSP
{
    public class InAppPurchaseManager
    {
        public static InAppPurchaseManager instance = new InAppPurchaseManager();

        public virtual string GetPriceString(string productId)
        {
            return string.Empty;
        }

        public virtual void BuyProduct(string productId, Action<bool> onPurchased)
        {
            if (onPurchased != null)
                onPurchased(false);
        }
    }
}
