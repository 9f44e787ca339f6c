/*
 * Covers rating, review prompts, notices, sign-in, achievements, sharing, the like reward and
 * analytics events by driving Game and reading its log and shown state. Active looks a GameObject
 * up by name, and Unity's Find returns only active objects, so it works as a visibility check.
 * Notices builds a database with real PNG notices of chosen widths, so NoticeWidth tells which
 * notice is shown. Until steps single frames up to 3000 times to allow for slow loads. Several
 * tests open a second Game on the first one's folder to check what was saved.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SocialTests
{
    static void Until(Game game, Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
            game.Run("frames 1");
        Assert.True(done());
    }

    static bool Active(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// The shipped database with its notices replaced: one PNG per width given (empty link for the
    /// second), written into folder.
    /// </summary>
    static string Notices(string folder, params int[] widths)
    {
        // Reads the shipped database and replaces GameInfo.Aos.Notice with a Count and numbered
        // Url_ and Link_ entries, numbered from 1.
        JsonNode db = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Firebase", "database.json")));
        JsonObject notice = new JsonObject { ["Count"] = widths.Length };
        for (int i = 1; i <= widths.Length; i++)
        {
            string png = Path.Combine(folder, "notice_0" + i + ".png");
            // Each PNG is 4 pixels high, and its width is the only thing that differs between
            // notices.
            File.WriteAllBytes(png, new Texture2D(widths[i - 1], 4).EncodeToPNG());
            notice["Url_" + i] = png;
            notice["Link_" + i] = i == 2 ? "" : "https://example.com/n" + i;
        }
        db["GameInfo"]["Aos"]["Notice"] = notice;
        string path = Path.Combine(folder, "db.json");
        File.WriteAllText(path, db.ToJsonString());
        return path;
    }

    static int NoticeWidth()
    {
        // Reads the width of the texture currently on the notice popup.
        return Game.Get<UINotice>()._texture.mainTexture.width;
    }

    [Fact]
    public void RateButtonAsksUntilRatedAndTheRatingIsKept()
    {
        string folder;
        using (Game game = new Game())
        {
            // Later closes the popup without rating. Rating opens the store page and sets the
            // flag.
            game.Run("frames 300", "click RateButton");
            Assert.True(Active("ReviewPopup"));
            game.Run("click ReviewLaterButton");
            Assert.False(Active("ReviewPopup"));
            Assert.False(Game.Data._isRating);
            game.Run("click RateButton", "click ReviewRateButton");
            Assert.Contains("Application.OpenURL market://details?id=com.example.arcade", game.Log);
            Assert.True(Game.Data._isRating);
            folder = game.Folder;
        }
        using (Game game = new Game(folder: folder))
        {
            // After a restart, the saved rating means the rate button opens no popup.
            game.Run("frames 300", "click RateButton");
            Assert.True(Game.Data._isRating);
            Assert.False(Active("ReviewPopup"));
        }
    }

    [Fact]
    public void ResultAfterThreeRetriesAsksForReviewInsteadOfTheAdAndNeverMarksRated()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300", "click StartButton");
            // Four runs, each steered left three times and waited to END. Each retry first closes
            // the ad popup.
            for (int run = 0; run < 4; run++)
            {
                Assert.False(Active("ReviewPopup"));
                if (run > 0)
                    game.Run("click AdsCloseButton", "click RetryButton");
                game.Run("tap 100 640", "frames 60", "tap 100 640", "frames 60", "tap 100 640");
                Until(game, () => Game.Stage._gameStatus == GAME_STATUS.END);
            }
            Assert.True(Active("ReviewPopup"));
            Assert.False(Active("AdsPopup"));
            // The never button also sets the rating flag, but it opens no URL.
            game.Run("click ReviewNeverButton");
            Assert.False(Active("ReviewPopup"));
            Assert.True(Game.Data._isRating);
            Assert.DoesNotContain("Application.OpenURL", game.Log);
        }
    }

    [Fact]
    public void NoticesShowInOrderWithLinksAndLoadFromTheCacheNextStart()
    {
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        string database = Notices(folder, 10, 20, 30);
        using (Game game = new Game(folder: folder, database: database))
        {
            // The close button stays hidden while the notice images load.
            Until(game, () => Active("LoadingPanel") && Active("NoticePopup"));
            Assert.False(Active("NoticeCloseButton"));
            Until(game, () => !Active("LoadingPanel"));
            Assert.Equal(10, NoticeWidth());
            // Notices appear in order, 10, 20 then 30 wide, and each close moves on to the next
            // within five frames.
            game.Run("click NoticeLinkButton", "click NoticeCloseButton", "frames 5");
            Assert.Equal(20, NoticeWidth());
            game.Run("click NoticeLinkButton", "click NoticeCloseButton", "frames 5");
            Assert.Equal(30, NoticeWidth());
            game.Run("click NoticeLinkButton", "click NoticeCloseButton", "frames 5");
            // Only two URLs open, because the second notice has an empty link.
            Assert.Equal(2, game.Log.Split("Application.OpenURL").Length - 1);
            Assert.Contains("Application.OpenURL https://example.com/n1", game.Log);
            Assert.Contains("Application.OpenURL https://example.com/n3", game.Log);
            Assert.False(Active("NoticePopup"));
            Assert.True(Active("StartButton"));
        }
        // The cached copy of the first notice still has its width of 10.
        Assert.Equal(10, new WWW(Path.Combine(folder, "cache", "ice_01.png.png")).texture.width);
        // With the source PNGs deleted, the next start shows the first notice from the cache.
        foreach (string png in Directory.GetFiles(folder, "notice_*.png"))
            File.Delete(png);
        using (Game game = new Game(folder: folder, database: database))
        {
            game.Run("frames 300");
            Assert.True(Active("NoticeCloseButton"));
            Assert.Equal(10, NoticeWidth());
        }
    }

    [Fact]
    public void NoticeCountZeroShowsNoneAndALaterLobbyShowsNoneButARandomIndexShowsOne()
    {
        string folder = Directory.CreateTempSubdirectory("game").FullName;
        // A Count of zero shows no popup.
        using (Game game = new Game(folder: folder, database: Notices(folder)))
        {
            game.Run("frames 300");
            Assert.False(Active("NoticePopup"));
        }
        using (Game game = new Game(folder: folder, database: Notices(folder, 10, 20, 30)))
        {
            game.Run("frames 300", "click NoticeCloseButton", "frames 5", "click NoticeCloseButton", "frames 5", "click NoticeCloseButton", "frames 5");
            Assert.False(Active("NoticePopup"));
            GameManager manager = Game.Get<GameManager>();
            // After all three are closed, reloading the InGame scene shows no notices again in
            // that session.
            manager.LoadLevel("InGame");
            game.Run("frames 120");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.False(Active("NoticePopup"));
            // Setting _noticeIndex to { -1 } and calling SetNoticeView(false) makes the next lobby
            // show one notice.
            manager._noticeIndex = new int[] { -1 };
            manager.SetNoticeView(false);
            manager.LoadLevel("InGame");
            game.Run("frames 120");
            Assert.True(Active("NoticeCloseButton"));
            game.Run("click NoticeCloseButton", "frames 5");
            Assert.False(Active("NoticePopup"));
        }
    }

    [Fact]
    public void LobbySignsInAndOpensTheBoardsAndAnUnlockReportsOnceAndSaves()
    {
        string folder;
        using (Game game = new Game())
        {
            // The lobby signs in. The rank button logs the jump-higher board with a score of 0,
            // and the achieve button opens the achievement UI.
            game.Run("frames 300", "click RankButton", "click AchieveButton");
            Assert.True(Social.localUser.authenticated);
            Assert.Contains("Social.ShowLeaderboardUI", game.Log);
            Assert.Contains("  LEADERBOARD_JUMP_HIGHER_ID 0", game.Log);
            Assert.Contains("Social.ShowAchievementsUI", game.Log);
            game.Run("click CharacterButton", "frames 30");
            // Two capsule draws each get a character, yet the first-purchase achievement is
            // reported only once, at 100.
            for (int i = 0; i < 2; i++)
                game.Run("click CharacterCapsuleButton", "frames 400", "click CapsuleGetButton", "frames 60");
            Assert.Single(game.Log.Split("Social.ReportProgress"), part => part.StartsWith(" " + GPGSIds.achievement_first_character_purchase));
            Assert.Equal(100.0, Social.reportedProgress[GPGSIds.achievement_first_character_purchase]);
            folder = game.Folder;
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            // After a restart, achievement 0 is loaded as unlocked.
            Assert.True(Game.Data._achieveData[0]);
        }
    }

    [Fact]
    public void LoadingSavedCoinsUnlocksNoCoinAchievementNotEarned()
    {
        string folder;
        using (Game game = new Game())
        {
            game.Run("frames 300");
            // Coins set and saved directly count as added coins on reload, but they unlock no coin
            // achievement and report nothing.
            Game.Data.SetCoin(7000);
            Game.Get<GameManager>().SavePlayInfo();
            folder = game.Folder;
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.Equal(7000, Game.Data._addCoin);
            Assert.False(Game.Data._achieveData[5]);
            Assert.DoesNotContain("Social.ReportProgress", game.Log);
        }
    }

    [Fact]
    public void ShareHandsOverTheTextOfTheLanguageWithTheMarketUrl()
    {
        using (Game game = new Game())
        {
            // The shared body is the localized text, then the store address, then a hash tag
            // start, with newlines escaped as logged.
            game.Run("frames 300", "click ShareButton");
            Assert.Matches("NativeShare subject=.+ body=" + Regex.Escape("Have you been this high?\\nmarket://details?id=com.example.arcade\\n#"), game.Log);
        }
        // The Korean language setting switches the body to the Korean text.
        using (Game game = new Game(language: "Korean"))
        {
            game.Run("frames 300", "click ShareButton");
            Assert.Matches("NativeShare subject=.+ body=" + Regex.Escape("\uB10C \uC5B4\uB514\uAE4C\uC9C0 \uB6F0\uC5B4\uBD24\uB2C8?\\nmarket://details?id=com.example.arcade\\n#"), game.Log);
        }
    }

    [Fact]
    public void FacebookLikeGrantsCoinsOnceOnTheFocusReturn()
    {
        string folder;
        using (Game game = new Game())
        {
            game.Run("frames 300");
            Assert.Contains("Facebook Init", game.Log);
            Assert.Contains("Facebook ActivateApp\n", game.Log.Replace("\r", ""));
            // The like opens the page and pays 1000 on the focus return, taking coins from 3000 to
            // 4000, with message 12 formatted with 1000.
            game.Run("click LikeButton", "focus off", "focus on", "frames 2");
            Assert.Contains("Application.OpenURL https://www.facebook.com/example.arcade", game.Log);
            Assert.Equal(4000, Game.Data._coin);
            Assert.Contains("MyCoinLabel: 4,000", game.Show());
            Assert.Contains(string.Format(Game.Get<MessageManager>().GetMessage(12), 1000), game.Show());
            folder = game.Folder;
        }
        using (Game game = new Game(folder: folder))
        {
            // The saved like flag stops a second payment in a new session.
            game.Run("frames 300", "click LikeButton", "focus off", "focus on", "frames 2");
            Assert.Equal(4000, Game.Data._coin);
            Assert.True(Game.Data._isFaceBookLike);
        }
    }

    [Fact]
    public void StartLogsTheLoginAndAPaidPurchaseLogsItsPayment()
    {
        // Paid answers are on for this whole test and reset in finally so that other tests keep
        // refused purchases.
        UnityEngine.Purchasing.UnityPurchasing.answerPaid = true;
        try
        {
            using (Game game = new Game())
            {
                game.Run("frames 300");
                // Login is logged at start, and buying coin1 at 0.99 USD logs a payment with
                // transaction T1.
                Assert.Contains("Firebase.Analytics LogEvent login", game.Log);
                game.Run("click CharacterButton", "frames 30", "click CharacterShopButton", "frames 30", "click Coin1Button", "click PopupYesButton");
                Assert.Contains("Firebase.Analytics LogEvent add_payment_info inapp_item=coin1 transaction_id=T1 currency=USD value=0.99", game.Log);
            }
        }
        finally
        {
            UnityEngine.Purchasing.UnityPurchasing.answerPaid = false;
        }
    }
}
