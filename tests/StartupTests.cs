/*
 * Drives the game without a screen through the Game harness, which runs scripted commands such as
 * "frames N", "click X", "tap", "drag" and "network off" and hands out live objects through
 * Game.Get. The tests check startup: tables, remote values and their defaults, the version check,
 * the no-network retry popup, saved progress and switches, language, data queries, fades and scene
 * loads. Each Game is disposed at the end of its using block before the next one starts. Restart
 * tests pass the first run's folder back in so saved data carries over. Database gives a test its
 * own database file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Resolved through Game.Get on every access, so it always refers to the current Game's manager
    /// and never to one held over from an earlier test.
    /// </summary>
    static FireBaseDatabaseManager Remote
    {
        get { return Game.Get<FireBaseDatabaseManager>(); }
    }

    static GameManager Manager
    {
        get { return Game.Get<GameManager>(); }
    }

    /// <summary>
    /// A folder of its own holding a copy of the shipped database with the Aos version set.
    /// </summary>
    static string Database(string version, out string folder)
    {
        // Each call gets a new temporary directory, so the version loop below never reads another
        // iteration's file.
        folder = Directory.CreateTempSubdirectory("game").FullName;
        JsonNode db = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Firebase", "database.json")));
        // GameInfo and Aos must both exist in the shipped file; indexing a missing node gives
        // null, and indexing that null throws.
        db["GameInfo"]["Aos"]["Version"] = version;
        db["GameInfo"]["MarketUrl"] = "market://details?id=update." + version;
        string path = Path.Combine(folder, "database.json");
        File.WriteAllText(path, db.ToJsonString());
        return path;
    }

    [Fact]
    public void FirstStartLoadsTablesDefaultsAndGameInfoThenOpensTheLobby()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300");
            // Carriage returns are stripped so the two-line match holds whatever line ending Show
            // uses.
            Assert.Contains("scene: InGame\nstatus: LOBBY", game.Show().Replace("\r", ""));
            Hashtable tables = Game.Get<GameData>().hashItemListData;
            // Table names and expected row counts pair up in order: 30 characters and 12 hurdles.
            Assert.Equal(new[] { 30, 12 }, new[] { "character", "hurdle" }.Select(t => ((List<Hashtable>)tables[t]).Count));
            Assert.Equal(LANGUAGE.ENG, Game.Get<MessageManager>()._language);
            Assert.Equal("en", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            Assert.Equal(3000, Game.Data._coin);
            Assert.Equal(new[] { 0 }, Game.Data._ownCharacterId.Keys);
            Assert.Equal(0, Game.Data._characterId);
            // These come from the shipped database. Compare the failed read below, where only the
            // data version code (1 rather than 2) and the gamble money (3000 rather than 1000)
            // differ.
            Assert.Equal(new[] { 2, 1000, 3300, 16000, 3, 5, 500 }, new[] { Remote._dataVersionCode, Remote._gambleMoneyCount, Remote._coin1Count, Remote._coin2Count, Remote._admobDelayCount, Remote._adsPopupCount, Remote._adsCoinCount });
            Assert.Equal("market://details?id=com.example.arcade", Manager._marketUrl);
            Assert.Equal(new[] { "stubs/Firebase/notice/notice_01.png" }, Manager._noticeUrl);
            Assert.Equal(new[] { "https://example.com/notice" }, Manager._noticeLink);
            Assert.Equal(new[] { 1 }, Manager._noticeIndex);
            Assert.False(Manager._isUpdate);
            Assert.Contains("AdColony Configure", game.Log);
            Assert.True(Game.Get<SoundManager>()._bgmSource.isPlaying);
            Assert.True(Manager._canAdmob);
        }
    }

    [Fact]
    public void NoNetworkOffersRetryUntilTheFifthCheckQuitsAndARetryOnlineGoesOn()
    {
        DateTime start = DateTime.UtcNow;
        using (Game game = new Game())
        {
            game.Run("network off", "frames 300");
            // Iterations 0 to 2 press retry while still offline. Iteration 3 only turns the
            // network on, so the popup still shows the fourth failure.
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(Game.Get<MessageManager>().GetMessage(3), Game.Get<MessagePopupManager>()._label.text);
                Assert.True(Game.Get<MessagePopupManager>()._retryButton.activeInHierarchy);
                Assert.DoesNotContain("Application.Quit", game.Log);
                game.Run(i < 3 ? "click PopupRetryButton" : "network on", "frames 10");
            }
            // This retry is the fifth check and the first one made online.
            game.Run("click PopupRetryButton");
            // The game info arrives one frame after the click, not during it.
            Assert.False(Remote._getGameInfo);
            game.Run("frames 1");
            Assert.True(Remote._getGameInfo);
            // The clock starts from the device's time at this read, not that plus the time since start.
            Assert.InRange(Manager._admobDelay, start.Ticks, DateTime.UtcNow.Ticks);
            game.Run("frames 300");
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
        }
        using (Game game = new Game())
        {
            game.Run("network off", "frames 300");
            // The first check plus four retries makes five failed checks. The fifth quits, closes
            // the popup and leaves the game on Title.
            game.Run(Enumerable.Repeat("click PopupRetryButton", 4).ToArray());
            Assert.Contains("Application.Quit", game.Log);
            Assert.False(Game.Get<MessagePopupManager>()._popup.activeSelf);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void NewerServerVersionAsksForTheUpdateAndOkOpensTheMarket()
    {
        string folder;
        string database = Database("1.0.10", out folder);
        using (Game game = new Game(folder: folder, database: database))
        {
            // Twice the usual frame count, to show that the update popup holds the game on Title
            // rather than merely delaying it.
            game.Run("frames 600");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal(Game.Get<MessageManager>().GetMessage(4), Game.Get<MessagePopupManager>()._label.text);
            game.Run("click PopupOkButton", "frames 10");
            Assert.Contains("Application.OpenURL market://details?id=update.1.0.10", game.Log);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void EqualOrOlderServerVersionsNeedNoUpdate()
    {
        // Every version but 1.0.1 must leave the game free to start. 1.0.1 is the counter-case
        // that must ask for the update and stay on Title.
        foreach (string version in new[] { "1.0.0", "0.9.9", "0.10.0", "0.10.10", "1.0.1" })
        {
            string folder;
            string database = Database(version, out folder);
            using (Game game = new Game(folder: folder, database: database))
            {
                game.Run("frames 300");
                Assert.Equal(version == "1.0.1", Manager._isUpdate);
                Assert.Equal(version == "1.0.1" ? "Title" : "InGame", SceneManager.GetActiveScene().name);
            }
        }
    }

    [Fact]
    public void FailedRemoteReadKeepsTheDefaultsAndStillOpensTheLobby()
    {
        // A file in a folder that does not exist makes the remote read fail.
        using (Game game = new Game(database: Path.Combine(Path.GetTempPath(), "no-such-folder", "database.json")))
        {
            game.Run("frames 300");
            Assert.Contains("Firebase.Database read failed", game.Log);
            // The failure is logged and handled; it never surfaces as an exception.
            Assert.DoesNotContain("[exception]", game.Log);
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.Equal(new[] { 1, 3000, 3300, 16000, 3, 5, 500 }, new[] { Remote._dataVersionCode, Remote._gambleMoneyCount, Remote._coin1Count, Remote._coin2Count, Remote._admobDelayCount, Remote._adsPopupCount, Remote._adsCoinCount });
            Assert.False(Manager._isUpdate);
            // Without remote data no notice is shown.
            Assert.Empty(Manager._noticeIndex);
            Assert.True(Manager._canAdmob);
        }
        // Data that lacks a value is a failed read too, not a wait that never ends.
        string folder;
        string database = Database("1.0.0", out folder);
        JsonNode db = JsonNode.Parse(File.ReadAllText(database));
        // Dropping a single key makes the whole read count as failed. The data version stays 1 and
        // there are no notices, the same as with a missing file.
        db["GameInfo"].AsObject().Remove("AdsCoin");
        File.WriteAllText(database, db.ToJsonString());
        using (Game game = new Game(folder: folder, database: database))
        {
            game.Run("frames 300");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.Equal(1, Remote._dataVersionCode);
            Assert.Empty(Manager._noticeIndex);
        }
    }

    [Fact]
    public void ProgressComesBackAfterARestartAndATamperedSaveFallsBackToDefaults()
    {
        string folder;
        long coin, best;
        using (Game game = new Game())
        {
            folder = game.Folder;
            // Buys a character from the capsule, then drags the list and selects it; the restart
            // shows it is id 23.
            game.Run("frames 300", "click CharacterButton", "frames 60", "click CharacterCapsuleButton", "frames 300", "click CapsuleGetButton", "frames 120");
            game.Run("click CharacterCloseButton", "frames 60", "click CharacterButton", "frames 60", "drag UICharacter -3200", "frames 200", "click SelectButton", "frames 60");
            // The run is left long enough to end on its own, so the coins and best distance get
            // saved.
            game.Run("click StartButton", "tap 100 640", "frames 3000");
            Assert.Equal(GAME_STATUS.END, Game.Stage._gameStatus);
            coin = Game.Data._coin;
            best = Game.Data._bestDistance;
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            Assert.Equal(coin, Game.Data._coin);
            // Guards against the equality below passing as 0 equals 0.
            Assert.True(best > 0);
            Assert.Equal(best, Game.Data._bestDistance);
            Assert.Equal(new[] { 0, 23 }, Game.Data._ownCharacterId.Keys);
            Assert.Equal(23, Game.Data._characterId);
            Assert.Equal("Raccoon", Game.Stage._player.PROPERTY._name);
            Assert.True(Game.Data._achieveData[0]);
        }
        string path = Path.Combine(folder, "prefs", "prefs.json");
        JsonObject prefs = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        // Picks the preference entry whose value is longest.
        JsonNode save = prefs.Select(p => p.Value).OrderByDescending(v => v["value"].ToString().Length).First();
        string text = save["value"].ToString();
        // Switches its first character between A and B, so the length stays the same and the
        // content changes.
        save["value"] = (text[0] == 'A' ? "B" : "A") + text.Substring(1);
        File.WriteAllText(path, prefs.ToJsonString());
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            // After the change, all progress is back to the first-start values.
            Assert.Equal(3000, Game.Data._coin);
            Assert.Equal(0, Game.Data._bestDistance);
            Assert.Equal(new[] { 0 }, Game.Data._ownCharacterId.Keys);
            Assert.Equal(0, Game.Data._characterId);
            Assert.False(Game.Data._achieveData[0]);
        }
    }

    [Fact]
    public void SoundAndNotificationSwitchesLastAcrossARestart()
    {
        string folder;
        using (Game game = new Game())
        {
            folder = game.Folder;
            game.Run("frames 300");
            Assert.Equal(new[] { true, true, true }, new[] { Manager.isBgm, Manager.isEffect, Manager.isNotification });
            // Only the setters are called before disposal; the restart shows that these alone
            // persist the switches.
            Manager.isBgm = false;
            Manager.isEffect = false;
            Manager.isNotification = false;
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.Equal(new[] { false, false, false }, new[] { Manager.isBgm, Manager.isEffect, Manager.isNotification });
            Assert.False(Game.Get<SoundManager>()._bgmSource.isPlaying);
            // With effects off the one-shot call returns 0.
            Assert.Equal(0f, Game.Get<SoundManager>().PlayOneShotDefaultSource(AUDIOMIXERGROUP.EFFECT_MASTER, AUDIOCLIP.CLICK));
        }
    }

    [Fact]
    public void KoreanSystemLanguageGivesKoreanTextsAndCulture()
    {
        // The argument sets the system language the game sees at startup.
        using (Game game = new Game(language: "Korean"))
        {
            game.Run("frames 300");
            Assert.Equal(LANGUAGE.KOR, Game.Get<MessageManager>()._language);
            Assert.Equal("새 버전이 나왔습니다. 업데이트해 주세요.", Game.Get<MessageManager>().GetMessage(4));
            Assert.Contains("StartButtonLabel: 터치해서 시작", game.Show());
            Assert.Equal("ko", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        }
    }

    static string[] Ids(string query)
    {
        // Hurdle rows have no id column, so their distance is used instead; both are read as
        // strings.
        return Game.Get<GameData>().GetGameData(query).Select(row => (string)(row["id"] ?? row["distance"])).ToArray();
    }

    [Fact]
    public void GameDataQueriesSelectColumnsFilterAndLimit()
    {
        using (Game game = new Game())
        {
            // Two frames are enough for the tables to be loaded.
            game.Run("frames 2");
            Hashtable fox = Game.Get<GameData>().GetGameData("select id,name from character where id = 5").Single();
            // Only the selected columns come back. Keys are sorted so the Hashtable's order does
            // not matter.
            Assert.Equal(new[] { "Fox", "id", "name" }, new[] { (string)fox["name"] }.Concat(fox.Keys.Cast<string>().OrderBy(k => k)));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "12", "13", "20", "21", "28" }, Ids("select * from character where grade = 1"));
            // 30 rows minus the 10 of grade 1 leaves 20.
            Assert.Equal(20, Ids("select id from character where grade != 1").Length);
            Assert.Equal(new[] { "15", "35", "55", "75", "95" }, Ids("select * from hurdle where distance < 100"));
            Assert.Equal(new[] { "4", "5", "13", "28" }, Ids("select id from character where grade = 1 AND efftype >= 4"));
            // The limit is offset 1, count 2: the first match is skipped and the next two are
            // returned.
            Assert.Equal(new[] { "6", "7" }, Ids("select id from character where grade = 0 limit 1,2"));
            // Only two rows lie past offset 28, so a count that runs past the end is cut short.
            Assert.Equal(new[] { "28", "29" }, Ids("select * from character limit 28,10"));
            // No row matches, and the result is empty rather than an error.
            Assert.Empty(Ids("select * from character where id = 30"));
        }
    }

    [Fact]
    public void FadesQueueTheFadeInAfterTheFadeOutAndLoadsDropASecondCall()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300");
            GameManager manager = Manager;
            UISprite fade = manager.transform.FindChild("SystemUIRoot/FadePanel/FadeSpr").GetComponent<UISprite>();
            UITexture circle = manager.transform.FindChild("SystemUIRoot/LoadFadePanel/LoadCircle").GetComponent<UITexture>();
            int calls = 0;
            // Starting a fade returns true. While it runs, FadeIn returns false but is queued; its
            // callback still runs later and brings calls to 11.
            Assert.True(manager.FadeOut(0.5f, Color.black, () => calls++));
            Assert.False(manager.FadeIn(0.5f, Color.black, () => calls += 10));
            // These two are rejected outright; they add nothing to calls.
            Assert.False(manager.FadeOut(0.5f));
            Assert.False(manager.FadeInCircle(0.5f));
            // The sprite's collider is on during the fade, so the fade blocks input.
            Assert.True(fade.enabled && fade.GetComponent<BoxCollider>().enabled);
            game.Run("frames 40");
            // Only the fade-out has finished, and the queued fade-in keeps _isFade set.
            Assert.Equal(1, calls);
            Assert.True(manager._isFade && fade.enabled);
            game.Run("frames 40");
            Assert.Equal(11, calls);
            // After the queued fade-in, the flag, sprite and collider are all off and the alpha is
            // 0.
            Assert.False(manager._isFade || fade.enabled || fade.GetComponent<BoxCollider>().enabled);
            Assert.Equal(0f, fade.alpha);

            // The circle fade-in ends with _Distance at 0.8 and the circle hidden again.
            Assert.True(manager.FadeInCircle(0.5f, () => calls++));
            Assert.True(circle.enabled);
            game.Run("frames 40");
            Assert.Equal(12, calls);
            Assert.False(circle.enabled);
            Assert.Equal(0.8f, circle.material.GetFloat("_Distance"));
            // Fading the circle out brings _Distance back to 0 and leaves the circle shown.
            Assert.True(manager.FadeOutCircle(0.5f, false));
            game.Run("frames 40");
            Assert.True(circle.enabled);
            Assert.Equal(0f, circle.material.GetFloat("_Distance"));

            // The loading overlay sets a static flag and shows a label; OffLoading removes both.
            manager.OnLoading();
            Assert.True(GameManager._isOnLoading);
            Assert.Contains("LoadingLabel: Loading...", game.Show());
            manager.OffLoading();
            Assert.False(GameManager._isOnLoading);
            Assert.DoesNotContain("LoadingLabel", game.Show());

            string loaded = null;
            // The first load wins. The second call in the same frame is dropped, and so is the
            // nested call made from the callback, so loaded stays "InGame" and the scene stays
            // InGame.
            manager.LoadLevel("InGame", () => { loaded = SceneManager.GetActiveScene().name; manager.LoadLevel("Title"); });
            manager.LoadLevel("Title", () => loaded = "second");
            game.Run("frames 10");
            Assert.Equal("InGame", loaded);
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
            // Once the load finishes the flag is cleared, which is why the later loads below are
            // accepted.
            Assert.False(manager._isLoading);

            // Through the loading scene the delegate runs once it is loaded and again with the target.
            List<string> scenes = new List<string>();
            // Passing true routes the load through the loading scene.
            manager.LoadLevel("InGame", () => scenes.Add(SceneManager.GetActiveScene().name), true);
            game.Run("frames 300");
            Assert.Equal(new[] { "loading", "InGame" }, scenes);
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            // A plain load after the routed one works, so the routed load cleared the loading
            // state as well.
            manager.LoadLevel("Title", () => loaded = SceneManager.GetActiveScene().name);
            game.Run("frames 10");
            Assert.Equal("Title", loaded);
        }
    }
}
