/*
 * This popup's buttons pass purchases, restores and a rewarded-video request to the IAP and ad
 * managers, while Update shows the restore button only after a purchase. IAPManager reports
 * results back through TransactionResult.
 */
using UnityEngine;
using ChartboostSDK;

public class StorePanel : BasePanel {

    public GameObject m_restoreButton;

    void Update() {
        // Restore is offered only once a purchase has been made.
        m_restoreButton.SetActive(IAPManager.Instance.HasPlayerMadePurchase());
    }

    public void Buy(int index) {
        IAPManager.Instance.Purchase(index, TransactionResult);
    }

    public void Restore() {
        IAPManager.Instance.RestorePurchases(TransactionResult, RestoreComplete);
    }

    public void WatchVideo() {
        AdManager.ShowRewardedVideo(CBLocation.IAPStore, "Headstarts");
    }

    /// <summary>
    /// IAPManager gets this for both purchases and restores; only a success plays the sound, and a
    /// failure is only logged.
    /// </summary>
    void TransactionResult(bool success, MelriLio_Enums.PRODUCT_ID product) {
        if (success) {
            SoundManager.Get().PlaySoundEffect(IAPManager.Instance.m_purchaseSuccessSFX, false);
        }
        Debugger.Print("Purchase of " + product + (success ? " succeeded" : " failed"));
    }

    void RestoreComplete(bool success) {
        Debugger.Print("Restore finished: " + success);
    }
}
