// Stand-in for the app store's in-app purchases: a product's price as the store localizes it, and a
// purchase, which the store answers unpaid. Only a test's own call (AnswerNextPurchasePaid) makes it
// answer the next purchase paid.
using System;

public static class AppStore
{
    static bool payNext;

    public static string GetLocalizedPrice(string productID) { return "$1.99"; }

    public static void AnswerNextPurchasePaid() { payNext = true; }

    public static void Purchase(string productID, Action<bool> answer)
    {
        bool paid = payNext;
        payNext = false;
        answer(paid);
    }
}
