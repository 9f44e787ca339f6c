/*
 * Checks the shop, rewarded ad, banner and interstitial flows through the Game harness. FirstRun
 * and Retry are command scripts that play a short run to the result screen. Count and LastBanner
 * read what the ad and purchase layers wrote to the game log. Database copies the shipped
 * database.json into the test folder with one integer setting replaced, and Game is given that
 * path so the setting applies to the session. UnityPurchasing.answerPaid is set only around the
 * purchases meant to be paid and is reset in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    // From the lobby: start, steer left twice, and land beside the trampoline.
    static readonly string[] FirstRun = { "frames 300", "click StartButton", "tap 100 640", "frames 180", "tap 100 640", "frames 300" };
    static readonly string[] Retry = { "click RetryButton", "tap 100 640", "frames 180", "tap 100 640", "frames 300" };

    static int Count(string log, string what)
    {
        // Counts non-overlapping literal matches. Escape stops characters such as dots from acting
        // as a pattern.
        return Regex.Matches(log, Regex.Escape(what)).Count;
    }

    static string LastBanner(string log)
    {
        // Last throws if the log holds no banner line.
        return log.Split('\n').Last(l => l.Contains("GoogleMobileAds banner")).Trim();
    }

    static string Database(string folder, string name, int value)
    {
        string path = Path.Combine(folder, "database.json");
        string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Firebase", "database.json"));
        // Replaces every "name": number pair with the given value and writes the copy into folder,
        // leaving the shipped file as it is.
        File.WriteAllText(path, Regex.Replace(text, "\"" + name + "\": \\d+", "\"" + name + "\": " + value));
        return path;
    }

    [Fact]
    public void ShopAsksFirstGrantsOnlyPaidPurchasesAndReturnsToItsOpener()
    {
        string folder;
        using (Game game = new Game())
        {
            folder = game.Folder;
            game.Run(FirstRun);
            game.Run("click AdsCloseButton", "click ResultShopButton");
            string shop = game.Show();
            Assert.Contains("status: SHOP", shop);
            Assert.Contains("Coin1Label: 3,300\n  Coin1PriceLabel: $0.99\n  Coin2Label: 16,000\n  Coin2PriceLabel: $2.99\n  NoAdsPriceLabel: $1.99", shop);
            IngameUIController ui = Game.Get<IngameUIController>();
            // While the shop is open, the result's coin particle and best effect are hidden.
            Assert.False(ui._coinParticle.activeSelf || ui._bestEffect.activeSelf);
            long coins = Game.Data._coin;
            Assert.Contains("ShopCoinLabel: " + coins.ToString("#,##0"), shop);

            // With answerPaid false, the purchase is confirmed but grants nothing and logs no
            // payment.
            game.Run("click Coin2Button");
            Assert.Contains("PopupLabel: Buy 16000 coins?", game.Show());
            game.Run("click PopupYesButton");
            Assert.Equal(coins, Game.Data._coin);

            UnityPurchasing.answerPaid = true;
            try
            {
                // Two paid purchases, 3300 coins and ad removal, each log one payment event, and
                // the ad removal hides the banner.
                game.Run("click Coin1Button", "click PopupYesButton", "click NoAdsButton");
                Assert.Contains("PopupLabel: Buy ad removal?", game.Show());
                game.Run("click PopupYesButton");
            }
            finally
            {
                UnityPurchasing.answerPaid = false;
            }
            Assert.Equal(coins + 3300, Game.Data._coin);
            Assert.True(Game.Data._isNoBanner);
            Assert.Contains("NoAdsPriceLabel: PURCHASED", game.Show());
            Assert.Contains("ShopCoinLabel: " + (coins + 3300).ToString("#,##0"), game.Show());
            Assert.Equal(2, Count(game.Log, "LogEvent add_payment_info"));
            Assert.EndsWith("banner hidden", LastBanner(game.Log));

            // Closing returns to the END result that opened the shop and brings its effects back.
            game.Run("click ShopCloseButton");
            Assert.Equal(GAME_STATUS.END, Game.Stage._gameStatus);
            Assert.True(ui._coinParticle.activeSelf && ui._bestEffect.activeSelf);
            // No-ads: no interstitial on a focus return either.
            int shown = Count(game.Log, "interstitial shown");
            game.Run("focus off", "focus on", "frames 1");
            Assert.Equal(shown, Count(game.Log, "interstitial shown"));
        }
        using (Game game = new Game(folder: folder))
        {
            // A new session on the same folder keeps ad removal. The banner stays hidden, the
            // anchor is -44, and the no-ads button asks nothing. Closing returns to the character
            // screen that opened the shop.
            game.Run("frames 300", "click CharacterButton", "click CharacterShopButton");
            Assert.True(Game.Data._isNoBanner);
            Assert.EndsWith("banner hidden", LastBanner(game.Log));
            Assert.Equal(-44, Game.Get<PosManager>()._bestDistance.topAnchor.absolute);
            Assert.Contains("NoAdsPriceLabel: PURCHASED", game.Show());
            game.Run("click NoAdsButton");
            Assert.DoesNotContain("PopupLabel", game.Show());
            game.Run("click ShopCloseButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
        }
    }

    [Fact]
    public void RewardedAdGrantsCoinsUpToTheSessionCap()
    {
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        // AdsPopup set to 1 lets the result offer one rewarded ad. Once it is used, the offer is
        // gone for the session, retries included.
        using (Game game = new Game(folder: folder, database: Database(folder, "AdsPopup", 1)))
        {
            game.Run(FirstRun);
            Assert.Contains("AdsLabel: GET\\n500 COINS", game.Show());
            long coins = Game.Data._coin;
            game.Run("click ShowAdButton");
            Assert.Contains("PopupLabel: You got 500 coins!", game.Show());
            Assert.Contains(string.Format("ResultMyCoinLabel: {0:#,##0}", Game.Data._coin), game.Show());
            Assert.DoesNotContain("AdsLabel", game.Show());
            Assert.Equal(1, Game.Get<GameManager>()._adsPopupCount);
            // Reloading play info shows that the 500 coins were saved at once.
            Game.Get<GameManager>().LoadPlayInfo();
            Assert.Equal(coins + 500, Game.Data._coin);
            // The ad's own focus return opens no interstitial.
            int shown = Count(game.Log, "interstitial shown");
            game.Run("focus off", "focus on", "frames 1");
            Assert.Equal(shown, Count(game.Log, "interstitial shown"));

            game.Run("click PopupOkButton");
            game.Run(Retry);
            Assert.Equal(GAME_STATUS.END, Game.Stage._gameStatus);
            Assert.DoesNotContain("AdsLabel", game.Show());
        }
    }

    [Fact]
    public void BannerShowsAndInterstitialsComeOnFocusReturnAndReload()
    {
        using (Game game = new Game())
        {
            // Each focus return shows the loaded interstitial and loads the next one, so two
            // returns give two shown and three loaded, counting the load at start.
            game.Run("frames 300");
            Assert.EndsWith("banner shown", LastBanner(game.Log));
            Assert.Equal(-144, Game.Get<PosManager>()._bestDistance.topAnchor.absolute);
            game.Run("focus off", "focus on", "frames 1", "focus off", "focus on", "frames 1");
            Assert.Equal(2, Count(game.Log, "interstitial shown"));
            Assert.Equal(3, Count(game.Log, "interstitial loaded"));
        }
    }

    [Fact]
    public void InterstitialAfterAResultWaitsAdmobDelayMinutes()
    {
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        // With AdmobDelay 1 the first result shows no interstitial. After 3600 frames the next
        // result shows one, and the result right after it is held back again.
        using (Game game = new Game(folder: folder, database: Database(folder, "AdmobDelay", 1)))
        {
            game.Run(FirstRun);
            Assert.Equal(0, Count(game.Log, "interstitial shown"));
            game.Run("click AdsCloseButton", "frames 3600");
            game.Run(Retry);
            Assert.Equal(1, Count(game.Log, "interstitial shown"));
            game.Run("click AdsCloseButton");
            game.Run(Retry);
            Assert.Equal(1, Count(game.Log, "interstitial shown"));
        }
    }
}
