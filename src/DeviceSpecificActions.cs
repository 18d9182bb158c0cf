/*
 * Wraps Google Play Games sign-in, leaderboards and the store rating page behind static calls.
 * InitialiseScoreService must run first so the Social API is routed to Play Games.
 */
using UnityEngine;
using GooglePlayGames;


public class DeviceSpecificActions {

    public static void InitialiseScoreService() {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool result) => {
            Debug.Log("Google services authentication successful = " + result);
        });
    }

    public static void RateApp() {
        Application.OpenURL("market://details?id=com.MelriLio.FlipIt");
    }

    public static void ShowLeaderboards() {
        // When signed out, this call only starts sign-in. The leaderboard UI needs a second call
        // after authentication succeeds.
        if (!Social.localUser.authenticated) {
            Social.localUser.Authenticate((bool result) => {
                Debug.Log("Social authentication successful: " + result);
            });
        } else {
            Social.ShowLeaderboardUI();
        }
    }

    public static void SubmitScore(int score) {
        // Scores are dropped, with no retry, while the user is not authenticated.
        if (Social.localUser.authenticated) {
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool result) => {
                Debug.Log("Score submission successful = " + result);
            });
        }
    }
}
