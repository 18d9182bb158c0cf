// Stand-in for the Unibill billing SDK, which can't be had here: products come from the game's
// Products.txt, every purchase is answered unpaid unless a test's own call sets it to paid, and
// virtual currency balances are kept in PlayerPrefs. Its answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Unibill;

namespace Unibill
{
    public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

    public class PurchasableItem
    {
        public string Id { get; internal set; }
        internal string m_currency;
        internal int m_amount;
    }

    public class PurchaseEvent
    {
        internal PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
        public PurchasableItem PurchasedItem { get; private set; }
    }

    public class PurchaseFailedEvent
    {
        internal PurchaseFailedEvent(PurchasableItem item) { PurchasedItem = item; }
        public PurchasableItem PurchasedItem { get; private set; }
    }
}

#pragma warning disable 67 // deferred and refunded purchases never happen here
public static class Unibiller
{
    private static PurchasableItem[] s_items;
    private static bool s_answerPaid;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseDeferred;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseRefunded;
    public static event Action<bool> onTransactionsRestored;

    public static PurchasableItem[] AllPurchasableItems { get { return s_items; } }

    /// <summary>
    /// Loads the product list once, a product a line: its id, its currency and the amount credited.
    /// The game passes no runtime products.
    /// </summary>
    public static void Initialise(object runtimeProducts)
    {
        if (s_items == null)
        {
            List<PurchasableItem> items = new List<PurchasableItem>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Products.txt")))
            {
                string[] parts = line.Split(' ');
                if (parts.Length != 3) { continue; }
                PurchasableItem item = new PurchasableItem();
                item.Id = parts[0];
                item.m_currency = parts[1];
                item.m_amount = int.Parse(parts[2]);
                items.Add(item);
            }
            s_items = items.ToArray();
        }
        Engine.Answer(() => { if (onBillerReady != null) { onBillerReady(UnibillState.SUCCESS); } });
    }

    /// <summary>
    /// For tests only: the player never calls it, so its purchases stay unpaid.
    /// </summary>
    public static void SetAnswerPaid(bool paid) { s_answerPaid = paid; }

    public static void initiatePurchase(PurchasableItem item, string developerPayload)
    {
        bool paid = s_answerPaid;
        Engine.Answer(() => {
            if (!paid)
            {
                if (onPurchaseFailed != null) { onPurchaseFailed(new PurchaseFailedEvent(item)); }
                return;
            }
            CreditBalance(item.m_currency, item.m_amount);
            if (onPurchaseCompleteEvent != null) { onPurchaseCompleteEvent(new PurchaseEvent(item)); }
        });
    }

    // Nothing was ever paid, so there is nothing to restore.
    public static void restoreTransactions()
    {
        Engine.Answer(() => { if (onTransactionsRestored != null) { onTransactionsRestored(true); } });
    }

    public static int GetCurrencyBalance(string currencyId) { return PlayerPrefs.GetInt("Currency." + currencyId, 0); }
    public static void CreditBalance(string currencyId, int amount) { PlayerPrefs.SetInt("Currency." + currencyId, GetCurrencyBalance(currencyId) + amount); }
    public static void DebitBalance(string currencyId, int amount) { CreditBalance(currencyId, -amount); }
}
#pragma warning restore 67
