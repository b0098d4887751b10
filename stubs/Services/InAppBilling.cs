// Stand-in for the billing side of the maker's plugin hub (in-app purchases through the platform
// store): no store is reached, so every purchase is answered unpaid, unless a test's own call has
// set PayNext.
using System;

public static class InAppBilling
{
    /// <summary>
    /// Answers the next purchase paid (a test's own setting); cleared by that purchase.
    /// </summary>
    public static bool PayNext;

    /// <summary>
    /// Asks for productId and hands the answer (product, paid) to answered.
    /// </summary>
    public static void Purchase(string productId, Action<string, bool> answered)
    {
        bool paid = PayNext;
        PayNext = false;
        Console.Error.WriteLine("[billing] " + productId + (paid ? ": paid" : ": unpaid"));
        answered(productId, paid);
    }
}
