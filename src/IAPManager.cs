/*
 * Wraps the Unibill billing library for in-app purchases through one persistent instance. Start
 * initialises the library and caches its purchasable items. A purchase or restore stores the
 * caller's callback and starts the request. The library's events, hooked in OnEnable, later clear
 * the busy flag and report success or failure with the product's cached list index cast to
 * PRODUCT_ID. A successful purchase is also recorded in PlayerPrefs so the game can offer a
 * restore option.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unibill;

public class IAPManager : MonoBehaviour 
{
    public static bool  m_productsLoaded;
    private bool        m_productsLoading;
    private bool        m_transactionLoading;
    private DateTime    m_lastTransactionDate;
    private Action<bool, MelriLio_Enums.PRODUCT_ID> TransactionResult;
    private Action<bool> RestoreComplete;
    private List<PurchasableItem> m_products;

    public static IAPManager Instance = null;

    public MelriLio_Enums.SFX m_purchaseSuccessSFX = MelriLio_Enums.SFX.COUNT;
    private int m_playerPurchasedBefore = 0; //0 = hasn't purchased so don't show, 1 = purchase made so show restore


    public bool HasPlayerMadePurchase()
    {
        // Any positive stored value counts as a purchase, not only 1.
        if(m_playerPurchasedBefore > 0)
            return true;
        return false;
    }

    public DateTime GetLastTransactionDate()
    {
        return m_lastTransactionDate;
    }

    public bool IsProcessingTransaction()
    {
        return m_transactionLoading;
    }

    public bool IsLoadingProducts()
    {
        return m_productsLoading;
    }

    public bool AreProductsLoaded()
    {
        return m_productsLoaded;
    }



    void Awake()
    {

        // A second manager, such as one placed in a reloaded scene, destroys itself so the first
        // instance and its stored callbacks stay in charge.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);

            Instance = this;
            m_playerPurchasedBefore = PlayerPrefs.GetInt("HasMadePurchase", 0);
            m_lastTransactionDate = DateTime.Parse(PlayerPrefs.GetString("LastTransactionDate", "01/01/2000"));
        }
    }

    void Start()
    {
        Unibiller.Initialise(null);
        // The list is copied once, and its order defines the index passed to Purchase and reported
        // back as a PRODUCT_ID, so the catalogue order must match that enum.
        m_products = new List<PurchasableItem>(Unibiller.AllPurchasableItems);
    }
    
    public int GetProductCount()
    {
        return m_products.Count;
    }

    public PurchasableItem GetProduct(int index)
    {
        return m_products[index];
    }

    public void Purchase(int index, Action<bool, MelriLio_Enums.PRODUCT_ID> callback)
    {
        // Only one callback is held, so starting another purchase or a restore before this one
        // answers replaces this callback.
        TransactionResult = callback;
        m_transactionLoading = true;
        Unibiller.initiatePurchase(m_products[index], string.Empty);
    }

    IEnumerator FakeDelayedResponse(int productID)
    {
        yield return new WaitForSeconds(4.0f);
        m_transactionLoading = false;
        TransactionResult.Invoke(true, (MelriLio_Enums.PRODUCT_ID)productID);
    }

    public void RestorePurchases(Action<bool, MelriLio_Enums.PRODUCT_ID> itemCallback, Action<bool> completionCallback)
    {
        // Restored items reported through the purchase-complete event reach itemCallback, because
        // it now fills TransactionResult; the overall outcome goes to completionCallback in
        // onTransactionsRestored.
        TransactionResult = itemCallback;
        RestoreComplete = completionCallback;
        Unibiller.restoreTransactions();
    }

    void OnEnable()
    {
        // Every handler added here is removed in OnDisable, so a disabled or destroyed manager
        // receives no billing events.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onPurchaseCompleteEvent += onPurchaseCompleteEvent;
        Unibiller.onPurchaseDeferred += onPurchaseDeferred;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
        Unibiller.onPurchaseRefunded += onPurchaseRefunded;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
    }

    void OnDisable()
    {
        Unibiller.onBillerReady -= onBillerReady;
        Unibiller.onPurchaseCompleteEvent -= onPurchaseCompleteEvent;
        Unibiller.onPurchaseDeferred -= onPurchaseDeferred;
        Unibiller.onPurchaseFailed -= onPurchaseFailed;
        Unibiller.onPurchaseRefunded -= onPurchaseRefunded;
        Unibiller.onTransactionsRestored -= onTransactionsRestored;
    }

    void onTransactionsRestored(bool obj)
    {
        RestoreComplete.Invoke(obj);
        Debugger.Print("Restore Transactions Completed");
    }

    void onPurchaseRefunded(PurchasableItem obj)
    {
    }

    void onPurchaseFailed(Unibill.PurchaseFailedEvent obj)
    {
        m_transactionLoading = false;
        if (TransactionResult != null)
        {
            // IndexOf returns -1 for an item missing from the cached list, and that -1 is passed
            // on cast to PRODUCT_ID.
            TransactionResult.Invoke(false, (MelriLio_Enums.PRODUCT_ID)m_products.IndexOf(obj.PurchasedItem));
        }
    }

    void onPurchaseDeferred(PurchasableItem obj)
    {
    }

    void onPurchaseCompleteEvent(Unibill.PurchaseEvent obj)
    {
        Debugger.Print("Purchase Successful");
        m_transactionLoading = false;
        int index = m_products.IndexOf(obj.PurchasedItem);
        if (TransactionResult != null)
        {
            TransactionResult.Invoke(true, (MelriLio_Enums.PRODUCT_ID)index);
        }

        // The flag is set and saved even when no callback was waiting, so HasPlayerMadePurchase
        // turns true after any success.
        m_playerPurchasedBefore = 1;
        PlayerPrefs.SetInt("HasMadePurchase", 1);
        PlayerPrefs.Save();
    }

    void onBillerReady(UnibillState obj)
    {
    }
}
