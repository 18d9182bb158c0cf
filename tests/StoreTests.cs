/*
 * Checks buying, rewarded videos, the rate prompt, the billing manager and interstitial ads. In
 * the player runs Unibill answers every purchase unpaid. The in-scene tests run a frame after each
 * request because the stub answers on the next frame.
 */
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void BuyIsUnpaidAndTheSecondVideoCreditsTheReward()
    {
        // In order, buy 0 fails unpaid, restore is dropped and the first video press shows no
        // video. The second video press pays the reward, and the last hint spends one Headstart of
        // it.
        PlayerRun run = new PlayerRun("", "play", "hint", "buy 0", "restore", "close", "hint", "video", "close", "video", "close", "hint");
        Assert.Contains("Purchase of HEADSTARTS_10 failed", run.m_screens[3]);
        Assert.Contains("(the press is dropped)", run.m_screens[4]);
        Assert.Contains("open: store\n", run.m_screens[6]);
        Assert.Contains("open: store no video", run.m_screens[7]);
        Assert.Contains("open: store\n", run.m_screens[8]);
        Assert.Contains("PURCHASE_SUCCESSFUL", run.m_screens[9]);
        Assert.Contains("HEADSTART_USED", run.Last);
        Assert.Single(PlayerRun.HintedTaps(run.Last));
        Assert.Contains("Currency.Headstarts=" + (Chartboost.rewardedVideoReward - 1), run.m_prefs);
    }

    [Theory]
    [InlineData("rate", true)]
    [InlineData("close", false)]
    public void ReachingLevel21AsksForARatingInsteadOfTheAd(string press, bool rated)
    {
        List<string> commands = new List<string> { "play" };
        commands.AddRange(PlayerRun.Solution(20));
        commands.Add(press);
        PlayerRun run = new PlayerRun("BestScore=20", commands.ToArray());
        // The second-last screen follows the last solving tap, before the rate or close press.
        string asked = run.m_screens[run.m_screens.Count - 2];
        Assert.Contains("open: rate prompt\nbanner: WELL DONE", asked);
        Assert.DoesNotContain("Interstitial", asked);
        Assert.Equal(rated, run.Last.Contains("Opening market://"));
        Assert.Equal(rated, run.m_prefs.Contains("AskForRates=0"));
        Assert.Contains("level 21 | moves 6 | undo 0", run.Last);
        // Either press closes the prompt and leaves level 21 with six moves and no popup open.
        Assert.Contains("open:\n", run.Last);
    }

    [Fact]
    public void PaidPurchaseAnswersItsProductAndIsRememberedAndRestoreCompletes()
    {
        TestScene.Clear();
        IAPManager iap = TestScene.Make<IAPManager>("IAPManager");
        TestScene.Run(0.1f);
        int balance = Unibiller.GetCurrencyBalance("Headstarts");
        List<string> answers = new List<string>();
        // The billing stub is static, so paid answers are switched back off in finally for the
        // tests that run after this one.
        Unibiller.SetAnswerPaid(true);
        try {
            iap.Purchase(1, (success, product) => answers.Add(success + " " + product));
            TestScene.Run(0.1f);
        } finally {
            Unibiller.SetAnswerPaid(false);
        }
        // Product 1 is expected to be HEADSTARTS_30, crediting 30 Headstarts and saving that a
        // purchase was made.
        Assert.Equal(new List<string> { "True HEADSTARTS_30" }, answers);
        Assert.Equal(balance + 30, Unibiller.GetCurrencyBalance("Headstarts"));
        Assert.True(iap.HasPlayerMadePurchase());
        Assert.Equal(1, PlayerPrefs.GetInt("HasMadePurchase", 0));

        iap.RestorePurchases((success, product) => answers.Add("restored " + product), done => answers.Add("done " + done));
        TestScene.Run(0.1f);
        Assert.Equal("done True", answers[answers.Count - 1]);
    }

    [Fact]
    public void InterstitialIsCachedFirstAndActiveUntilItsAnswersCome()
    {
        TestScene.Clear();
        TestScene.Make<AdManager>("AdManager");
        TestScene.Run(0.1f);
        // The first request only caches the ad, and it stays inactive through a frame. The second
        // request makes it active until Engine.Step delivers the answers.
        AdManager.ShowInterstitial(CBLocation.GameOver);
        Assert.False(AdManager.IsAdActive());
        TestScene.Run(0.1f);
        Assert.False(AdManager.IsAdActive());
        AdManager.ShowInterstitial(CBLocation.GameOver);
        Assert.True(AdManager.IsAdActive());
        Engine.Step();
        Assert.False(AdManager.IsAdActive());
    }
}
