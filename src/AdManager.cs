/*
 * Connects the game to Chartboost ads through static entry points and SDK event handlers.
 * ShowInterstitial and ShowRewardedVideo start an ad and set two static flags. The handlers wired
 * up in OnEnable clear those flags as the SDK reports display, dismissal or failure, so IsAdActive
 * can tell other code that an ad is pending or on screen. A rewarded video also locks UI input
 * until it fails or is dismissed, and its completion credits the reward to the currency remembered
 * at request time. Most other handlers only log.
 */
using UnityEngine;
using ChartboostSDK;

public class AdManager : MonoBehaviour {

    /// <summary>
    /// Set when an interstitial has been asked to display but the SDK has not yet reported it shown
    /// or failed. didDisplayInterstitial and didFailToLoadInterstitial clear it.
    /// </summary>
    private static bool s_adLoading = false;

    /// <summary>
    /// Marks an ad on screen. It is set by didDisplayInterstitial, or as soon as a rewarded video
    /// is requested, and cleared by the dismiss handlers or the rewarded-video failure handler.
    /// </summary>
    private static bool s_adActive = false;

    /// <summary>
    /// Currency credited by didCompleteRewardedVideo. It holds whatever ID the latest
    /// ShowRewardedVideo call passed, because the SDK callback carries only a location and an
    /// amount.
    /// </summary>
    private static string s_rewardCurrencyID = string.Empty;

    public BasePanel m_noVidPopup;

    /// <summary>
    /// Returns true in both phases, so callers treat a requested but not yet displayed interstitial
    /// the same as one on screen.
    /// </summary>
    public static bool IsAdActive() { return s_adActive || s_adLoading; }

    /// <summary>
    /// Shows only an ad already cached for the location. Otherwise it asks the SDK to cache one and
    /// shows nothing now, so a later call at the same location can succeed.
    /// </summary>
    public static void ShowInterstitial(CBLocation location) {
        if (Chartboost.hasInterstitial(location)) {
            Chartboost.showInterstitial(location);
            s_adLoading = true;
        } else {
            Chartboost.cacheInterstitial(location);
        }
    }

    /// <summary>
    /// There is no cache check here. The flag and the input lock are set first, and the failure or
    /// dismiss handler undoes them, so those handlers must stay subscribed whenever a video is
    /// requested.
    /// </summary>
    public static void ShowRewardedVideo(CBLocation location, string currencyID) {
        s_adActive = true;
        s_rewardCurrencyID = currencyID;
        UIManager.Instance.LockInput();
        Chartboost.showRewardedVideo(location);
    }

    void Start() {
        // Lets the SDK refill its cache after an ad is used, so hasInterstitial is more likely to
        // be true next time.
        Chartboost.setAutoCacheAds(true);
    }

    /// <summary>
    /// Subscribes to the SDK's static events. Each one is removed again in OnDisable so a disabled
    /// or destroyed manager is not left attached and called.
    /// </summary>
    void OnEnable() {
        //Listen to all impression-related events
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
       //Listen to all more apps-related events
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps += didDismissMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didClickMoreApps += didClickMoreApps;
        Chartboost.didCacheMoreApps += didCacheMoreApps;
        Chartboost.didDisplayMoreApps += didDisplayMoreApps;
        // Video gets a few more events
        Chartboost.didFailToRecordClick += didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        // Chartboost InPlay Ad gets InPlay-specific events
        Chartboost.didCacheInPlay += didCacheInPlay;
        Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;

        Chartboost.willDisplayVideo += willDisplayVideo;
    }
    void OnDisable() {
        //Unregister impression-related events
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        // Unregister for all more apps-related events
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps -= didDismissMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didClickMoreApps -= didClickMoreApps;
        Chartboost.didCacheMoreApps -= didCacheMoreApps;
        Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
        // Video gets a few more events
        Chartboost.didFailToRecordClick -= didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        // Chartboost InPlay Ad gets InPlay-specific events
        Chartboost.didCacheInPlay -= didCacheInPlay;
        Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;

        Chartboost.willDisplayVideo -= willDisplayVideo;
    }

    /// <summary>
    /// Clears only the pending flag. s_adActive is left alone because nothing was displayed.
    /// </summary>
    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
        Debugger.Print(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
        if (s_adLoading) {
            s_adLoading = false;
        }
    }
    void didDismissInterstitial(CBLocation location) {
        Debugger.Print("didDismissInterstitial: " + location);
        s_adActive = false;
    }
    void didCloseInterstitial(CBLocation location) { Debugger.Print("didCloseInterstitial: " + location); }
    void didClickInterstitial(CBLocation location) { Debugger.Print("didClickInterstitial: " + location); }
    void didCacheInterstitial(CBLocation location) { Debugger.Print("didCacheInterstitial: " + location); }
    /// <summary>
    /// Moves the state from pending to active in one step, so IsAdActive stays true across the
    /// handover.
    /// </summary>
    void didDisplayInterstitial(CBLocation location) { Debugger.Print("didDisplayInterstitial: " + location); s_adActive = true; s_adLoading = false;}
   // Called when the more apps page fails to load
    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
        Debugger.Print(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
    }
    void didDismissMoreApps(CBLocation location) { Debugger.Print(string.Format("didDismissMoreApps at location: {0}", location)); }
    void didCloseMoreApps(CBLocation location) { Debugger.Print(string.Format("didCloseMoreApps at location: {0}", location)); }
    void didClickMoreApps(CBLocation location) { Debugger.Print(string.Format("didClickMoreApps at location: {0}", location)); }
    void didCacheMoreApps(CBLocation location) { Debugger.Print(string.Format("didCacheMoreApps at location: {0}", location)); }
    void didDisplayMoreApps(CBLocation location) { Debugger.Print("didDisplayMoreApps: " + location); }
    // Called when a user clicks on a chartboost view and we fail to record the click because of no connection
    void didFailToRecordClick(CBLocation location, CBClickError error) {
        Debugger.Print(string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
    }
    /// <summary>
    /// Acts only if a rewarded video was requested. It clears the flag, shows the no-video popup
    /// and releases the input lock taken in ShowRewardedVideo.
    /// </summary>
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
        if (s_adActive) {
            s_adActive = false;
            m_noVidPopup.BringIn();
            UIManager.Instance.UnlockInput();
        }
        Debugger.Print(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }
    /// <summary>
    /// The flag guard makes the unlock happen once, so a dismiss after an earlier failure does not
    /// unlock again.
    /// </summary>
    void didDismissRewardedVideo(CBLocation location) {
        Debugger.Print("didDismissRewardedVideo: " + location);
        if (s_adActive) {
            s_adActive = false;
            UIManager.Instance.UnlockInput();
        }
    }
    void didCacheRewardedVideo(CBLocation location) { Debugger.Print("didCacheRewardedVideo: " + location); }
    /// <summary>
    /// Credits the SDK-reported amount to the stored currency ID. It does not check s_adActive, so
    /// it runs for any completed rewarded video.
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward) {
        Debugger.Print(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        Unibiller.CreditBalance(s_rewardCurrencyID, reward);
        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.PURCHASE_SUCCESSFUL, false);
    }
    void didDisplayRewardedVideo(CBLocation location) { Debugger.Print("didDisplayRewardedVideo: " + location); }
    void didCacheInPlay(CBLocation location) { Debugger.Print("didCacheInPlay called: " + location); }
    void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
        Debugger.Print(string.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
    }

    void willDisplayVideo(CBLocation location) { Debugger.Print("willDisplayVideo: " + location); }
}
