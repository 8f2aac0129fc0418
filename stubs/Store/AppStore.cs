// Stand-in for the app store's in-app purchases: every purchase answers unpaid; one console line
// per purchase.
using System;

namespace Store
{
    public static class AppStore
    {
        public static void Purchase(string productId, Action<string, bool> onDone)
        {
            Console.WriteLine("[store] Purchase " + productId + " -> unpaid");
            onDone?.Invoke(productId, false);
        }
    }
}
