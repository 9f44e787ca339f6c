using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    static UICharacter Screen
    {
        get { return Game.Get<UICharacter>(); }
    }

    static LobbyCharacter[] Strip
    {
        get { return Screen._objectParent.GetComponentsInChildren<LobbyCharacter>(true); }
    }

    static float StripX
    {
        get { return Screen._objectParent.localPosition.x; }
    }

    /// <summary>
    /// The id of the character the capsule shows last, by its prefab's name on the strip.
    /// </summary>
    static int Drawn
    {
        get
        {
            string name = Game.Get<UICapsule>()._characterPos.GetComponentsInChildren<LobbyCharacter>(true).Last().name;
            return Array.Find(Strip, c => c.name == name)._id;
        }
    }

    [Fact]
    public void CharacterScreenShowsTheStripSelectsAndCloses()
    {
        string folder;
        using (Game game = new Game())
        {
            folder = game.Folder;
            game.Run("frames 300");
            // Id 0 is owned from the start, as the last test shows, so owning 4 makes the count 2
            // of 30. Slots 0 and 4 are then drawn white and the unowned slot 1 gray.
            Game.Data.SetOwnCharacter(4);
            game.Run("click CharacterButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
            string shown = game.Show();
            Assert.Contains("CharacterCountLabel: [A1D4FF]2[-][3D7FB6]/30[-]", shown);
            Assert.Contains("CharacterCoinLabel: 3,000", shown);
            Assert.Contains("GradeLabel: [A1D4FF]NORMAL[-]", shown);
            // In index order: Tiger (index 6) comes before Bear (index 7).
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 7, 6 }, Strip.Take(8).Select(c => c._id));
            Assert.Equal(new[] { 200f, 100f }, Strip.Take(2).Select(c => c.transform.localScale.x));
            Assert.Equal(new[] { Color.white, Color.gray, Color.white }, new[] { 0, 1, 4 }.Select(i => Strip[i].GetComponent<UISprite>().color));

            // A release with the finger still snaps to the nearest slot.
            game.Run("drag UICharacter -700", "drag UICharacter 0", "frames 60");
            // Released at -700, the strip snaps to the nearest slot. 700 / 180 ≈ 3.89 rounds to
            // slot 4, which rests at -180 × 4 = -720 and is scaled up to 200.
            Assert.Equal(-720f, StripX);
            Assert.Equal(200f, Strip[4].transform.localScale.x);
            Assert.Contains("EffectLabel: Coin\\n+20%", game.Show());
            Assert.True(Screen._selectBtnSpr.activeSelf);

            // A flick glides on and snaps.
            game.Run("drag UICharacter 200", "frames 150");
            // A plain snap from -720 + 200 = -520 would round to slot 3 at -540. The flick instead
            // carries the strip on to slot 0 within the 150 frames.
            Assert.Equal(0f, StripX);
            game.Run("drag UICharacter -700", "drag UICharacter 0", "frames 60", "click SelectButton");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.Equal(4, Game.Data._characterId);
            Assert.Equal("Panda", Game.Stage._player.PROPERTY._name);
            // Panda's Coin +20% effect reaches the player as the multiplier 1.2, compared to three
            // decimal places.
            Assert.Equal(1.2f, Game.Stage._player._coinPercent, 3);

            // Reopened on the chosen one; a character not owned has no select button.
            game.Run("click CharacterButton", "drag UICharacter -180", "drag UICharacter 0", "frames 60");
            Assert.False(Screen._selectBtnSpr.activeSelf);
            game.Run("click CharacterShopButton");
            Assert.Equal(GAME_STATUS.SHOP, Game.Stage._gameStatus);
            game.Run("click ShopCloseButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
            // Before the shop opened, the strip had been dragged to slot 5. Coming back from the
            // shop recenters it on the chosen character at slot 4, which is why the same drag is
            // repeated below.
            Assert.Equal(-720f, StripX);
            Assert.True(Screen._selectBtnSpr.activeSelf);
            game.Run("drag UICharacter -180", "drag UICharacter 0", "frames 60");
            Assert.Contains("EffectLabel: TRAMPOLINE\\n+1.3 size", game.Show());
            Assert.False(Screen._selectBtnSpr.activeSelf);
            game.Run("back");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);
            Assert.False(Screen._popup.activeSelf);
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            Assert.Equal("Panda", Game.Stage._player.PROPERTY._name);
        }
    }

    [Fact]
    public void CapsuleDrawSpendsDrawsOwnsAndReturnsToTheScreen()
    {
        string folder;
        using (Game game = new Game())
        {
            folder = game.Folder;
            game.Run("frames 300");
            foreach (int id in new[] { 1, 2, 3 })
                Game.Data.SetOwnCharacter(id);
            game.Run("click CharacterButton", "click CharacterCapsuleButton");
            // Starting from 3,000, one capsule costs 1,000. The 2,000 left shows at once in the
            // in-game coin label.
            Assert.Equal(2000, Game.Data._coin);
            Assert.Equal("2,000", Game.Get<IngameUIController>()._myCoinLabel.text);
        }
        using (Game game = new Game(folder: folder))
        {
            // The price was saved at once.
            game.Run("frames 300");
            // The coins were saved as soon as the first Game was clicked, but the owned count is
            // still 4 (ids 0 to 3). No frames ran there, so the drawn character had not yet been
            // added.
            Assert.Equal(2000, Game.Data._coin);
            Assert.Equal(4, Game.Data._ownCharacterId.Count);
            game.Run("click CharacterButton", "click CharacterCapsuleButton");
            UICapsule capsule = Game.Get<UICapsule>();
            game.Run("frames 200");
            Assert.True(capsule._capsuleAni.isPlaying);
            Assert.False(capsule._newSpr.enabled);
            game.Run("frames 150");
            int drawn = Drawn;
            Assert.NotEqual(0, drawn);
            Assert.True(Game.Data.IsOwnCharacter(drawn));
            Assert.True(capsule._newSpr.enabled);
            Assert.True(Game.Data._achieveData[0]);
            Assert.True(Game.Data._achieveData[7]);
            Assert.Contains("ACHIEVEMENT_FIRST_CHARACTER_PURCHASE_ID", game.Log);

            game.Run("click CapsuleGetButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
            int slot = Array.FindIndex(Strip, c => c._id == drawn);
            Assert.Equal(-180f * slot, StripX);
            Assert.Equal(200f, Strip[slot].transform.localScale.x);
            Assert.Contains("CharacterCountLabel: [A1D4FF]5[-][3D7FB6]/30[-]", game.Show());
            // The new badge shows once.
            Assert.True(Screen._newSpr.enabled);
            game.Run("drag UICharacter 180", "drag UICharacter -180", "drag UICharacter 0");
            Assert.False(Screen._newSpr.enabled);
        }
        using (Game game = new Game(folder: folder))
        {
            game.Run("frames 300");
            Assert.Equal(5, Game.Data._ownCharacterId.Count);
        }
    }

    [Fact]
    public void CapsuleShortfallShopAndResultRoutes()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300", "click CharacterButton", "click CharacterShopButton", "click ShopCapsuleButton", "frames 350", "click CapsuleGetButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
            Assert.False(Game.Get<UIShop>()._popup.activeSelf);
            Assert.True(Screen._popup.activeSelf);

            // SetCoin adds its argument, so passing 400 minus the balance leaves exactly 400.
            // Against a price of 1,000 that is 600 short, and nothing is charged.
            Game.Data.SetCoin(400 - Game.Data._coin);
            game.Run("click CharacterCapsuleButton");
            Assert.Contains("PopupLabel: You need 600 more coins. Go to the shop?", game.Show());
            Assert.Equal(400, Game.Data._coin);
            game.Run("click PopupYesButton");
            Assert.Equal(GAME_STATUS.SHOP, Game.Stage._gameStatus);
            game.Run("click ShopCloseButton", "back");
            Assert.Equal(GAME_STATUS.LOBBY, Game.Stage._gameStatus);

            game.Run("click StartButton", "tap 100 640", "frames 30", "tap 700 640", "frames 900", "click AdsCloseButton");
            Assert.Equal(GAME_STATUS.END, Game.Stage._gameStatus);
            // From the result screen the shortfall popup still leads to the shop. Closing the shop
            // then returns to the result screen, not to the character screen.
            game.Run("click ResultCapsuleButton", "click PopupYesButton");
            Assert.Equal(GAME_STATUS.SHOP, Game.Stage._gameStatus);
            game.Run("click ShopCloseButton");
            Assert.Equal(GAME_STATUS.END, Game.Stage._gameStatus);

            // Adds 1,000 to whatever the round left, which is enough for one capsule. Three owned
            // at the end means id 0 plus two draws that each gave a new character.
            Game.Data.SetCoin(1000);
            game.Run("click ResultCapsuleButton", "frames 350", "click CapsuleGetButton");
            Assert.Equal(GAME_STATUS.CHARACTER, Game.Stage._gameStatus);
            Assert.False(Game.Get<IngameUIController>()._resultPopup.activeSelf);
            Assert.Equal(DIRECTION.PREPARE, Game.Stage._player._direction);
            Assert.Equal(3, Game.Data._ownCharacterId.Count);
        }
    }

    [Fact]
    public void WeightedDrawPicksEachRowOverItsRollRangeAndNeverIdZero()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300", "click CharacterButton");
            Game.Data.SetCoin(100000);
            // Each weight is the rate times 10, truncated, and id 0 is dropped so it can never be
            // drawn. The ranges below follow the query's row order: for example, rates 1.5 and 2.0
            // give weights 15 and 20, whole 35, and rolls 0–14 and 15–34.
            var rows = Game.Get<GameData>().GetGameData("select * from character").Cast<Hashtable>()
                .Select(r => new { Id = Convert.ToInt32(r["id"]), Weight = (int)(Convert.ToSingle(r["rate"]) * 10) })
                .Where(r => r.Id != 0).ToList();
            int whole = rows.Sum(r => r.Weight);
            int start = 0;
            foreach (var row in rows)
            {
                foreach (int roll in new[] { start, start + row.Weight - 1 })
                {
                    // Finds the first seed whose first System.Random draw in [0, whole) equals the
                    // target roll, then hands that seed to UnityEngine.Random.InitState. The
                    // capsule's roll must come from that very draw for the assertion to hold.
                    int seed = 0;
                    while (new System.Random(seed).Next(0, whole) != roll)
                        seed++;
                    UnityEngine.Random.InitState(seed);
                    game.Run("click CharacterCapsuleButton");
                    Assert.Equal(row.Id, Drawn);
                }
                start += row.Weight;
            }
        }
    }

    [Fact]
    public void StripRoundsToTheNearestSlotAndClampsToTheEnds()
    {
        using (Game game = new Game())
        {
            // Drags add up: a total of -89 stays on slot 0 (89 / 180 < 0.5), and -91 reaches slot
            // 1. A total of -268 is still slot 1 (1.49), while -272 reaches slot 2 (1.51).
            game.Run("frames 300", "click CharacterButton", "drag UICharacter -89");
            Assert.Contains("GradeLabel: [A1D4FF]NORMAL[-]", game.Show());
            game.Run("drag UICharacter -2");
            Assert.Contains("EffectLabel: Magnetic\\n+2 sec", game.Show());
            game.Run("drag UICharacter -177");
            Assert.Contains("EffectLabel: Magnetic\\n+2 sec", game.Show());
            game.Run("drag UICharacter -4");
            Assert.Contains("EffectLabel: Magnetic\\n+3 range", game.Show());
            // An overshoot clamps to the last slot, 29, which is unowned and has no select button,
            // and on release it rests at -180 × 29 = -5220. The overshoot the other way clamps to
            // slot 0, which is owned.
            game.Run("drag UICharacter -100000");
            Assert.Contains("GradeLabel: [A1D4FF]NORMAL[-]", game.Show());
            Assert.False(Screen._selectBtnSpr.activeSelf);
            game.Run("drag UICharacter 0", "frames 60");
            Assert.Equal(-180f * 29, StripX);
            game.Run("drag UICharacter 200000");
            Assert.True(Screen._selectBtnSpr.activeSelf);
            game.Run("drag UICharacter 0", "frames 60");
            Assert.Equal(0f, StripX);
        }
    }

    [Fact]
    public void SetOwnCharacterRefusesOneAlreadyOwned()
    {
        using (Game game = new Game())
        {
            game.Run("frames 300");
            // Id 0 and a second 9 are refused, the repeat logging its message, so only 9 is added
            // and the count ends at 2.
            Assert.False(Game.Data.SetOwnCharacter(0));
            Assert.True(Game.Data.SetOwnCharacter(9));
            Assert.False(Game.Data.SetOwnCharacter(9));
            Assert.Equal(2, Game.Data._ownCharacterId.Count);
            Assert.Contains("Already exsit Character!! id = 9", game.Log);
        }
    }
}
