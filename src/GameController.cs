/*
 * Runs the tile-flipping puzzle loop. It builds the grid, turns clicks into light flips limited by
 * a per-level move allowance, and keeps the undo stack, hint count and on-screen counters in step.
 * A cleared grid or an exhausted allowance starts a coroutine that locks input, animates a banner,
 * may show a Chartboost interstitial or the rating panel, and then restarts the grid. The level is
 * also the saved best score, and it drives both the move allowance and the headstart rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so the last GameController to wake is the one other
    /// code reaches.
    /// </summary>
    public static GameController Instance;

    public Camera m_gameCamera;

    public int m_level = 1;
    public LightGrid m_lightGrid;
    private int m_moveAllowance;
    public Text m_movesText;
    public RateTheApp_Panel m_rateItPanel;
    public StorePanel m_store;
    public Button m_undoButton;
    public Button m_hsButton;
    public Text m_levelText;
    public Text m_undoCount;
    public Image m_wellDoneBanner;
    public Image m_levelFailedBanner;

    public bool m_gamePanelActive = false;

    /// <summary>
    /// A positive value means the rating prompt may still appear. It is loaded from PlayerPrefs in
    /// Start, and DontAskForRates sets it to 0 and saves that.
    /// </summary>
    private int m_askForRates = 1;

    public bool ShouldAskForRates() { if (m_askForRates > 0) { return true; } else { return false; } }

    public void DontAskForRates() {
        m_askForRates = 0;
        PlayerPrefs.SetInt("AskForRates", m_askForRates);
    }

    /// <summary>
    /// Undo stack of the coordinates flipped normally. Hint-assisted flips are never pushed, so
    /// Undo cannot reverse them.
    /// </summary>
    List<GridCoord> m_movesMade = new List<GridCoord>();
    public float m_wellDonePopDuration = 1.5f;
    public Tweener.Type m_wellDonePopType;

    /// <summary>
    /// Count of hinted flips bought with headstarts and not yet used. While it is positive, each
    /// successful click consumes one instead of being recorded for undo.
    /// </summary>
    int m_hintsActive;

    void Awake() {
        Instance = this;
        DeviceSpecificActions.InitialiseScoreService();
        Unibiller.Initialise(null);
    }

	// Use this for initialization
	void Start () {
        m_lightGrid.CreateGrid(5, 8);
        // The best score is used as the level to resume from, so progress persists through
        // ScoreManager.
        m_level = ScoreManager.Instance.GetBestScore();
        m_askForRates = PlayerPrefs.GetInt("AskForRates", 1);
        m_movesText.text = m_moveAllowance.ToString();
        m_levelText.text = m_level.ToString();
	}

    public void StartGame() {
        m_lightGrid.StartLevel(m_level);
        // Integer division gives two moves for levels 1 to 4 and three for 5 to 9. Level 45 would
        // give 11, which the cap cuts to 10.
        m_moveAllowance = m_level / 5 + 2;
        if (m_moveAllowance > 10) { m_moveAllowance = 10; }
        m_movesText.text = m_moveAllowance.ToString();
        m_undoButton.interactable = false;
        m_levelText.text = m_level.ToString();
        m_gamePanelActive = true;
    }

	// Update is called once per frame
	void Update () {
        // Clicks are ignored while input is locked (during banners and rewarded videos), before
        // StartGame has run, or while panel group 1 shows a panel.
        if (UIManager.Instance.InputLocked() || m_gamePanelActive == false || PanelManager.Instance.m_panelGroups[1].IsPanelActive()) { return; }
        if (Input.GetMouseButtonDown(0)) {
            GridCoord mouseCoord = m_lightGrid.GetGridCoord(m_gameCamera.ScreenToWorldPoint(Input.mousePosition));
            // SwitchLight reports whether a light actually flipped, so a click that misses costs
            // no move.
            if (m_lightGrid.SwitchLight(mouseCoord.x, mouseCoord.y, m_hintsActive > 0)) {
                SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.FLIP_TILE, false);
                if (m_hintsActive > 0) {
                    m_hintsActive -= 1;
                    m_hsButton.interactable = true;
                } else {
                    m_movesMade.Add(mouseCoord);
                    if (!m_undoButton.IsInteractable()) {
                        m_undoButton.interactable = true;
                        // Headstarts can only be bought before the first recorded move. The button
                        // returns when Undo empties the stack or a new level starts.
                        m_hsButton.interactable = false;
                    }
                }
                m_undoCount.text = m_movesMade.Count.ToString();
                // Every flip, hinted or not, uses a move.
                m_moveAllowance--;
                // A cleared board counts as a win even if the same click used the last move,
                // because this check runs first.
                if (LightBlock.GetLightsOn() == 0) {
                    m_undoButton.interactable = false;
                    m_hsButton.interactable = false;
                    StartCoroutine(LevelComplete());
                } else if (m_moveAllowance == 0) {
                    m_undoButton.interactable = false;
                    m_hsButton.interactable = false;
                    StartCoroutine(LevelFailed());
                }
                m_movesText.text = m_moveAllowance.ToString();
            }
        }
    }

    IEnumerator LevelComplete() {
        UIManager.Instance.LockInput();
        m_level += 1;
        ScoreManager.Instance.SetBestScore(m_level);
        ScoreManager.Instance.IncrementGameCount();
        // m_level is already incremented here. So this awards a headstart after clearing levels 3,
        // 6, 9 and so on, but only while the balance is below 5.
        if (((m_level - 1) % 3) == 0 && Unibiller.GetCurrencyBalance("Headstarts") < 5) {
            Unibiller.CreditBalance("Headstarts", 1);
        }
        yield return new WaitForSeconds(0.6f);

        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.LEVEL_COMPLETE, false);
        float time = 0;
        float progress = 0;
        // Picks a banner colour from the grid palette, offset by four levels. For example, with 6
        // colours, level 2 gives -2, which wraps to index 4.
        int colorIndex = m_level - 4;
        if (colorIndex < 0) { colorIndex += m_lightGrid.m_colors.Length; }
        m_wellDoneBanner.color = m_lightGrid.m_colors[(colorIndex) % m_lightGrid.m_colors.Length];
        Vector3 scale = Vector3.zero;

        while (time < m_wellDonePopDuration) {
            time += Time.deltaTime;
            progress = Tweener.Tween(m_wellDonePopType, time, 0, 1, m_wellDonePopDuration);
            scale.x = progress;
            scale.y = progress;
            scale.z = 1;
            m_wellDoneBanner.transform.localScale = scale;
            yield return null;
        }

        m_wellDoneBanner.transform.localScale = Vector3.one;

        //rate it
        bool shouldShowAd = true;
        // Asks once, at level 21, which is right after clearing level 20. Input is unlocked so the
        // panel can be used, and the coroutine waits for the panel to close; no ad is shown on
        // that pass.
        if (ShouldAskForRates() && m_level == 21) {
            UIManager.Instance.UnlockInput();
            m_rateItPanel.BringIn();
            shouldShowAd = false;
            while (m_rateItPanel.IsActive()) {
                yield return null;
            }
            UIManager.Instance.LockInput();
        }
        if (shouldShowAd) {
            // After showing an ad, the one-second wait gives the SDK time to put its view up
            // before isAnyViewVisible is polled. Otherwise a cache request is made so a later
            // level can show one.
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.LevelComplete)) {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.LevelComplete);
                yield return new WaitForSeconds(1);
            } else {
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.LevelComplete);
                yield return new WaitForSeconds(0.1f);
            }
            while (ChartboostSDK.Chartboost.isAnyViewVisible()) {
                yield return null;
            }
        }
        time = 0;
        progress = 0;
        scale = Vector3.one;
        // The tween is timed over 0.4 seconds but the loop stops at 0.25 seconds, so the banner is
        // then forced to zero scale.
        while (time < 0.25f) {
            time += Time.deltaTime;
            progress = Tweener.Tween(Tweener.Type.Exponential_EaseOut, time, 0, 1, 0.4f);
            scale.x = 1 - progress;
            scale.y = 1 - progress;
            scale.z = 1;
            m_wellDoneBanner.transform.localScale = scale;
            yield return null;
        }

        m_wellDoneBanner.transform.localScale = Vector3.zero;

        // Restarts at the new level with a fresh move allowance and an empty undo stack.
        m_lightGrid.StartLevel(m_level);
        m_movesMade.Clear();
        m_moveAllowance = m_level / 5 + 2;
        if (m_moveAllowance > 10) { m_moveAllowance = 10; }
        m_movesText.text = m_moveAllowance.ToString();
        m_levelText.text = m_level.ToString();
        m_undoButton.interactable = false;
        m_hsButton.interactable = true;
        m_undoCount.text = m_movesMade.Count.ToString();
    }

    IEnumerator LevelFailed() {
        // Plays the same banner and ad sequence as LevelComplete, but at the GameOver location and
        // without advancing the level, so the same level restarts.
        UIManager.Instance.LockInput();
        yield return new WaitForSeconds(0.6f);
        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.OUT_OF_MOVES, false);
        float time = 0;
        float progress = 0;
        Vector3 scale = Vector3.zero;

        while (time < m_wellDonePopDuration) {
            time += Time.deltaTime;
            progress = Tweener.Tween(m_wellDonePopType, time, 0, 1, m_wellDonePopDuration);
            scale.x = progress;
            scale.y = progress;
            scale.z = 1;
            m_levelFailedBanner.transform.localScale = scale;
            yield return null;
        }

        m_levelFailedBanner.transform.localScale = Vector3.one;

        {
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.GameOver)) {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.GameOver);
                yield return new WaitForSeconds(1);
            } else {
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.GameOver);
                yield return new WaitForSeconds(0.1f);
            }
            while (ChartboostSDK.Chartboost.isAnyViewVisible()) {
                yield return null;
            }
        }
        time = 0;
        progress = 0;
        scale = Vector3.one;
        while (time < 0.25f) {
            time += Time.deltaTime;
            progress = Tweener.Tween(Tweener.Type.Exponential_EaseOut, time, 0, 1, 0.4f);
            scale.x = 1 - progress;
            scale.y = 1 - progress;
            scale.z = 1;
            m_levelFailedBanner.transform.localScale = scale;
            yield return null;
        }

        m_levelFailedBanner.transform.localScale = Vector3.zero;

        m_lightGrid.StartLevel(m_level);
        m_movesMade.Clear();
        m_moveAllowance = m_level / 5 + 2;
        if (m_moveAllowance > 10) { m_moveAllowance = 10; }
        m_movesText.text = m_moveAllowance.ToString();
        m_levelText.text = m_level.ToString();
        m_undoButton.interactable = false;
        m_hsButton.interactable = true;
        m_undoCount.text = m_movesMade.Count.ToString();
    }

    public void Undo() {
        if (m_movesMade.Count > 0) {
            SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.UNDO_USED, false);
            // Flipping the same coordinate again reverses the last normal move, and the move is
            // refunded.
            m_lightGrid.SwitchLight(m_movesMade[m_movesMade.Count-1].x, m_movesMade[m_movesMade.Count - 1].y, false);
            m_moveAllowance += 1;
            m_movesText.text = m_moveAllowance.ToString();
            m_movesMade.RemoveAt(m_movesMade.Count - 1);
            if (m_movesMade.Count <= 0) {
                m_undoButton.interactable = false;
                m_hsButton.interactable = true;
            }
            m_undoCount.text = m_movesMade.Count.ToString();
        }
    }

    public void Hint() {
        if (Unibiller.GetCurrencyBalance("Headstarts") > 0) {
            SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.HEADSTART_USED, false);
            m_lightGrid.HighlightUsed();
            m_hintsActive += 1;
            // Turns off further headstarts once every remaining move is already hinted.
            if (m_hintsActive == m_moveAllowance) {
                m_hsButton.interactable = false;
            }
            Unibiller.DebitBalance("Headstarts", 1);
        } else {
            // With no headstarts left, the store opens instead.
            SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.BUTTON_PRESS, false);
            m_store.BringIn();
        }
    }

    public void ShowLeaderboards() {
        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.BUTTON_PRESS, false);
        DeviceSpecificActions.ShowLeaderboards();
    }

    public void PlayButtonSound() {
        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.BUTTON_PRESS, false);
    }
}
