// Stand-in for the app store's in-app purchases: every purchase answers unpaid unless a test
// has called AnswerPaidForTest(true); one console line per purchase.
using System;

namespace Store
{
    public static class AppStore
    {
        private static bool answerPaid;

        // For tests only: nothing else makes a purchase succeed.
        public static void AnswerPaidForTest(bool paid)
        {
            answerPaid = paid;
        }

        public static void Purchase(string productId, Action<string, bool> onDone)
        {
            bool paid = answerPaid;
            Console.WriteLine("[store] Purchase " + productId + " -> " + (paid ? "paid" : "unpaid"));
            onDone?.Invoke(productId, paid);
        }
    }
}
